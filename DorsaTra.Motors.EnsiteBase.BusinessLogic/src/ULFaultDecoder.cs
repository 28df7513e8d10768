/*
 * Supplies this motor family's display names for safety-check fault codes 5 through 20 by
 * overriding the base decoder's name properties. The class only provides names and holds no
 * decoding logic or state of its own.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

// ReSharper disable InconsistentNaming
namespace DorsaTra.Motors.EnsiteBase.BusinessLogic
{
    internal class ULFaultDecoder : ULFaultDecoderBase
    {
        /// <summary>
        /// Each expression-bodied property returns the same constant text on every read.
        /// </summary>
        protected override string Fault5 => "Runtime Control Flow Fault";
        protected override string Fault6 => "Run Clock Check Fault";
        protected override string Fault7 => "Stack Fault";
        protected override string Fault8 => "HSI Switch Back Fault";
        protected override string Fault9 => "PLL Switch Fault";
        protected override string Fault10 => "No Load Trip Fault";
        /// <summary>
        /// Check Point2 sits on code 11 and Point1 on code 12, so keep this pairing when editing.
        /// </summary>
        protected override string Fault11 => "Startup Control Flow Check Point2";
        protected override string Fault12 => "Startup Control Flow Check Point1";
        protected override string Fault13 => "LSI Start Fault";
        protected override string Fault14 => "HSI Fault";
        protected override string Fault15 => "Start Clock Check Fault";
        protected override string Fault16 => "Startup Program CRC Fault";
        /// <summary>
        /// This entry and code 20 name a check in progress rather than a failure.
        /// </summary>
        protected override string Fault17 => "Start CPU Check in Progress";
        protected override string Fault18 => "CRC32 Fault for Sine Table";
        protected override string Fault19 => "CRC32 for Critical RAM Coeff";
        protected override string Fault20 => "UL Checks in Process";
    }
}
