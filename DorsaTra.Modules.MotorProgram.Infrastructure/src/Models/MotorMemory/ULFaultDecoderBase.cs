/*
 * Turns a 32-bit self-test word into the texts of the failed tests: bit i maps to Fault i, and a
 * bit that is 0 counts as a failure. Bits 0 to 4 have fixed texts; bits 5 to 31 are virtual and
 * empty here, so a subclass such as ULFaultDecoderBlakBox1 gives them meaning and DecodeFaults
 * skips any that stay empty.
 */
using System.Linq;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class ULFaultDecoderBase
    {
        /// <summary>
        /// Not virtual, so DecodeFaults uses these five texts for every decoder.
        /// </summary>
        protected string Fault0 { get { return "RAM pattern test fail"; } }
        protected string Fault1 { get { return "CPU register pattern test fail"; } }
        protected string Fault2 { get { return "Firmware CRC check fail"; } }
        protected string Fault3 { get { return "Memory Map checksum fail"; } }
        protected string Fault4 { get { return "A/D check fail"; } }
        /// <summary>
        /// Empty text marks an unused bit that is never reported whatever its value; overrides must
        /// not return null, because DecodeFaults reads Length.
        /// </summary>
        protected virtual string Fault5 { get { return string.Empty; } }
        protected virtual string Fault6 { get { return string.Empty; } }
        protected virtual string Fault7 { get { return string.Empty; } }
        protected virtual string Fault8 { get { return string.Empty; } }
        protected virtual string Fault9 { get { return string.Empty; } }
        protected virtual string Fault10 { get { return string.Empty; } }
        protected virtual string Fault11 { get { return string.Empty; } }
        protected virtual string Fault12 { get { return string.Empty; } }
        protected virtual string Fault13 { get { return string.Empty; } }
        protected virtual string Fault14 { get { return string.Empty; } }
        protected virtual string Fault15 { get { return string.Empty; } }
        protected virtual string Fault16 { get { return string.Empty; } }
        protected virtual string Fault17 { get { return string.Empty; } }
        protected virtual string Fault18 { get { return string.Empty; } }
        protected virtual string Fault19 { get { return string.Empty; } }
        protected virtual string Fault20 { get { return string.Empty; } }
        protected virtual string Fault21 { get { return string.Empty; } }
        protected virtual string Fault22 { get { return string.Empty; } }
        protected virtual string Fault23 { get { return string.Empty; } }
        protected virtual string Fault24 { get { return string.Empty; } }
        protected virtual string Fault25 { get { return string.Empty; } }
        protected virtual string Fault26 { get { return string.Empty; } }
        protected virtual string Fault27 { get { return string.Empty; } }
        protected virtual string Fault28 { get { return string.Empty; } }
        protected virtual string Fault29 { get { return string.Empty; } }
        protected virtual string Fault30 { get { return string.Empty; } }
        protected virtual string Fault31 { get { return string.Empty; } }
        
        public string[] DecodeFaults(uint faultsData)
        {
            // Position in this array equals the bit number, so the order here must match the bit
            // layout.
            var allFaults = new[]
                {
                    Fault0, Fault1, Fault2, Fault3, Fault4, 
                    Fault5, Fault6, Fault7, Fault8, Fault9, 
                    Fault10, Fault11, Fault12, Fault13, Fault14, 
                    Fault15, Fault16, Fault17, Fault18, Fault19, 
                    Fault20, Fault21, Fault22, Fault23, Fault24, 
                    Fault25, Fault26, Fault27, Fault28, Fault29, 
                    Fault30, Fault31
                };
            // Sized for all 32 bits failing; j advances only on a match, so found texts are packed
            // at the front in bit order.
            var faultsFound = new string[32];

            for (int i = 0, j = 0; i < allFaults.Length; i++)
            {
                // Shift binds tighter than &, so this tests bit i; 0xFFFFFFFE reports only "RAM
                // pattern test fail", 0xFFFFFFFF reports nothing and 0 reports every non-empty
                // text.
                if ((faultsData >> i & 1) == 0 && allFaults[i].Length > 0)
                {
                    faultsFound[j++] = allFaults[i];
                }
            }
            // Dropping the unused trailing slots leaves one entry per failure found, possibly
            // none.
            return faultsFound.Where(x => x != null).ToArray();
        }
    }
}
