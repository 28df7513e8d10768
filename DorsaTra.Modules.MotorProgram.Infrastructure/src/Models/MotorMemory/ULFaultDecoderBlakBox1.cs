/*
 * Gives bits 5 to 14 of the self-test word their failure texts for this decoder, on top of the
 * five fixed texts from ULFaultDecoderBase. Bits 15 to 31 keep the empty base texts, so
 * DecodeFaults never reports them; for example, a cleared bit 6 yields "Clock check fail".
 */
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public class ULFaultDecoderBlakBox1 : ULFaultDecoderBase
    {
        protected override string Fault5 { get { return "Runtime Control flow fault"; } }
        protected override string Fault6 { get { return "Clock check fail"; } }
        protected override string Fault7 { get { return "Stack fault"; } }
        protected override string Fault8 { get { return "No load trip fault"; } }
        protected override string Fault9 { get { return "Sine Table CRC check fault"; } }
        protected override string Fault10 { get { return "Internal Vref check fault"; } }
        protected override string Fault11 { get { return "Interrupt rate check fail"; } }
        protected override string Fault12 { get { return "Init table CRC check fault"; } }
        protected override string Fault13 { get { return "Phase lead open fault"; } }
        protected override string Fault14 { get { return "A/D check timeout fault"; } }
    }
}
