/*
 * Development unit descriptor of the Ensite family: the input-line masks of the five taps and
 * their decoding into per-tap failed/detected flags (a driven tap fails unless every bit of its
 * mask is present; an idle tap whose mask is present is reported as detected; tap 5's mask holds tap 4's bit). The EnsiteAir,
 * EnduraProII and MPT51 descriptors replace the masks and, where masks overlap, the decoding.
 */
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class DevUnitBusinessLogic : DevelopmentUnitDescriptorBase
    {
        public override uint Tap1SignalInput => 0x440000;

        public override uint Tap2SignalInput => 0x000001;

        public override uint Tap3SignalInput => 0x220000;

        public override uint Tap4SignalInput => 0x080000;

        public override uint Tap5SignalInput => 0x880000;

        public override TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On)
        {
            TapSignalStatus status = 0;
            status |= Decode(inputLinesSignal, Tap1SignalInput, isTap1On, TapSignalStatus.T1Failed, TapSignalStatus.T1Detected);
            status |= Decode(inputLinesSignal, Tap2SignalInput, isTap2On, TapSignalStatus.T2Failed, TapSignalStatus.T2Detected);
            status |= Decode(inputLinesSignal, Tap3SignalInput, isTap3On, TapSignalStatus.T3Failed, TapSignalStatus.T3Detected);
            // A live tap 5 also raises tap 4's bit, so that bit is then not reported as tap 4.
            if (!(isTap5On && (inputLinesSignal & Tap5SignalInput) == Tap5SignalInput))
            {
                status |= Decode(inputLinesSignal, Tap4SignalInput, isTap4On, TapSignalStatus.T4Failed, TapSignalStatus.T4Detected);
            }
            else if (isTap4On && (inputLinesSignal & Tap4SignalInput) != Tap4SignalInput)
            {
                status |= TapSignalStatus.T4Failed;
            }
            status |= Decode(inputLinesSignal, Tap5SignalInput, isTap5On, TapSignalStatus.T5Failed, TapSignalStatus.T5Detected);
            return status;
        }

        private static TapSignalStatus Decode(uint inputLinesSignal, uint mask, bool isTapOn, TapSignalStatus failed, TapSignalStatus detected)
        {
            var present = (inputLinesSignal & mask) == mask;
            if (isTapOn)
            {
                return present ? 0 : failed;
            }

            return present ? detected : 0;
        }
    }
}
