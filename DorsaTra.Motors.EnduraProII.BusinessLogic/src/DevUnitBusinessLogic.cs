/*
 * Decodes the development unit's input-line word into per-tap faults for this motor. Each speed
 * tap has a bit mask, and DecodeReceivedSignals compares that mask with whether the tap was
 * switched on. A tap that is on but lacks any of its mask bits is reported as broken. A tap that
 * is off but shows all of its mask bits is reported as shorted. The decode reads the masks through
 * the overridden properties, so changing a mask changes the decode.
 */
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.EnduraProII.BusinessLogic
{
    public class DevUnitBusinessLogic : Ensite.BusinessLogic.DevUnitBusinessLogic
    {
        public DevUnitBusinessLogic()
        { }       

        /// <summary>
        /// A tap's signal counts as present only when every bit of its mask is set in the input
        /// word; a partial match counts as absent.
        /// </summary>
        public override uint Tap1SignalInput
        {
            //--------------------------------
            get { return 0x440000; }
            //--------------------------------
        }

        public override uint Tap2SignalInput
        {
            //--------------------------------
            get { return 0x000001; }
            //--------------------------------
        }

        public override uint Tap3SignalInput
        {
            //--------------------------------
            get { return 0x220000; }
            //--------------------------------
        }

        public override uint Tap4SignalInput
        {
            //--------------------------------
            get { return 0x080000; }
            //--------------------------------
        }

        /// <summary>
        /// The tap 5 mask contains every bit of the tap 4 mask, and the tap 4 shorted check below
        /// relies on that overlap.
        /// </summary>
        public override uint Tap5SignalInput
        {
            //--------------------------------
            get { return 0x880000; }
            //--------------------------------
        }

        /// <summary>
        /// Each tap is checked on its own and faults are OR-ed into the result, so several taps can
        /// be flagged at once; TapsNone means every tap matched its on/off state.
        /// </summary>
        public override TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On,
            bool isTap3On, bool isTap4On, bool isTap5On)
        {
            //--------------------------------
            var result = TapSignalStatus.TapsNone;
            //--------------------------------
            if (isTap5On)
            {
                // Example: with tap 5 on and input 0x800000, the masked value is 0x800000 rather
                // than 0x880000, so Tap5Broken is set.
                if ((inputLinesSignal & Tap5SignalInput) != Tap5SignalInput)
                    result |= TapSignalStatus.Tap5Broken;
            }
            else if ((inputLinesSignal & Tap5SignalInput) == Tap5SignalInput)
            {
                result |= TapSignalStatus.Tap5Shorted;
            }

            //--------------------------------
            if (isTap4On)
            {
                if ((inputLinesSignal & Tap4SignalInput) != Tap4SignalInput)
                    result |= TapSignalStatus.Tap4Broken;
            }
            else if ((inputLinesSignal & Tap4SignalInput) == Tap4SignalInput)
            {
                // When tap 5 is on and its full mask is present, the shared bit already sets the
                // tap 4 mask, so tap 4 is reported shorted only when that overlap cannot explain
                // the bit.
                if (!isTap5On || (inputLinesSignal & Tap5SignalInput) != Tap5SignalInput)
                    result |= TapSignalStatus.Tap4Shorted;
            }

            //--------------------------------
            if (isTap3On)
            {
                if ((inputLinesSignal & Tap3SignalInput) != Tap3SignalInput)
                    result |= TapSignalStatus.Tap3Broken;
            }
            else if ((inputLinesSignal & Tap3SignalInput) == Tap3SignalInput)
            {
                result |= TapSignalStatus.Tap3Shorted;
            }

            //--------------------------------
            if (isTap2On)
            {
                if ((inputLinesSignal & Tap2SignalInput) != Tap2SignalInput)
                    result |= TapSignalStatus.Tap2Broken;
            }
            else if ((inputLinesSignal & Tap2SignalInput) == Tap2SignalInput)
            {
                result |= TapSignalStatus.Tap2Shorted;
            }

            //--------------------------------
            if (isTap1On)
            {
                if ((inputLinesSignal & Tap1SignalInput) != Tap1SignalInput)
                    result |= TapSignalStatus.Tap1Broken;
            }
            else if ((inputLinesSignal & Tap1SignalInput) == Tap1SignalInput)
            {
                result |= TapSignalStatus.Tap1Shorted;
            }
            //--------------------------------
            return result;
        }
    }
}
