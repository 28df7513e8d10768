/*
 * Turns the input lines read back from a development unit into per-tap pass, fail or unexpected
 * flags. The five Tap properties override the base class's bit masks, and DecodeReceivedSignals
 * checks each mask against whether that tap was driven on. A tap counts as present only when every
 * bit of its mask is set. Tap 5's mask 0x880000 contains tap 4's mask 0x080000, which is why tap 4
 * needs the extra check.
 */
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.EnsiteAir.BusinessLogic
{
    public class DevUnitBusinessLogic : DorsaTra.Motors.Ensite.BusinessLogic.DevUnitBusinessLogic
    {
        public DevUnitBusinessLogic()
        {
        }

        public override uint Tap1SignalInput
        {
            get { return 0x440000; }
        }

        public override uint Tap2SignalInput
        {
            get { return 0x000001; }
        }

        public override uint Tap3SignalInput
        {
            get { return 0x220000; }
        }

        public override uint Tap4SignalInput
        {
            get { return 0x080000; }
        }

        public override uint Tap5SignalInput
        {
            get { return 0x880000; }
        }

        public override TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On)
        {
            // Zero is the empty flag set: with each tap in its expected state, nothing is added.
            TapSignalStatus status = 0;

            if (isTap5On)
            {
                // A driven tap fails when any bit of its mask is missing, not only when all are
                // missing; for example 0x800000 alone fails tap 5.
                if ((inputLinesSignal & Tap5SignalInput) != Tap5SignalInput)
                    status |= TapSignalStatus.T5Failed;
            }
            else
            {
                if ((inputLinesSignal & Tap5SignalInput) == Tap5SignalInput)
                    status |= TapSignalStatus.T5Detected;
            }

            if (isTap4On)
            {
                if ((inputLinesSignal & Tap4SignalInput) != Tap4SignalInput)
                    status |= TapSignalStatus.T4Failed;
            }
            else
            {
                if ((inputLinesSignal & Tap4SignalInput) == Tap4SignalInput)
                {
                    // A live tap 5 also raises tap 4's bit, so that bit is not reported as tap 4.
                    // Example: signal 0x880000 with tap 5 on and tap 4 off gives no T5Failed, and
                    // T4Detected is suppressed. With tap 5 off, the same signal yields both
                    // T5Detected and T4Detected.
                    if (!(isTap5On && (inputLinesSignal & Tap5SignalInput) == Tap5SignalInput))   // 5 is not detected or tap 5 is not suppose to be on
                    {
                        status |= TapSignalStatus.T4Detected;
                    }
                }
            }

            if (isTap3On)
            {
                if ((inputLinesSignal & Tap3SignalInput) != Tap3SignalInput)
                    status |= TapSignalStatus.T3Failed;
            }
            else
            {
                // Masks 0x220000, 0x440000 and 0x000001 share no bits with each other or with taps
                // 4 and 5, so taps 1 to 3 need no such suppression.
                if ((inputLinesSignal & Tap3SignalInput) == Tap3SignalInput)
                    status |= TapSignalStatus.T3Detected;
            }

            if (isTap2On)
            {
                if ((inputLinesSignal & Tap2SignalInput) != Tap2SignalInput)
                    status |= TapSignalStatus.T2Failed;
            }
            else
            {
                if ((inputLinesSignal & Tap2SignalInput) == Tap2SignalInput)
                    status |= TapSignalStatus.T2Detected;
            }

            if (isTap1On)
            {
                if ((inputLinesSignal & Tap1SignalInput) != Tap1SignalInput)
                    status |= TapSignalStatus.T1Failed;
            }
            else
            {
                if ((inputLinesSignal & Tap1SignalInput) == Tap1SignalInput)
                    status |= TapSignalStatus.T1Detected;
            }

            return status;
        }
    }
}
