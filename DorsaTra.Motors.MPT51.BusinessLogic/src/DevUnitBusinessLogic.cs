/*
 * Decodes the input-line word a motor reports during tap-line learning into TapSignalStatus flags,
 * giving each of five lines a short or open verdict. Five overridden properties supply this motor
 * type's bit mask for each line. DecodeReceivedSignals tests the word against each mask and
 * compares what it finds with whether the caller switched that tap on. It reads the masks through
 * the properties, so a derived class that overrides a mask changes the decoding without further
 * edits.
 */
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    /// <summary>
    /// Business logic for MPT5.1 motor type
    /// </summary>
    public class DevUnitBusinessLogic : DorsaTra.Motors.Ensite.BusinessLogic.DevUnitBusinessLogic
    {
        public DevUnitBusinessLogic()
        { }

        /// <summary>
        /// Retrieves signal of Input line 1 used in U8-U2 learning
        /// </summary>
        public override uint Tap1SignalInput
        {
            // A line counts as present only when every bit of its mask is set in the input word; a
            // partial match is treated as absent.
            get { return 4456448u; }
        }

        /// <summary>
        /// Retrieves signal of Input line 2 used in U8-U2 learning
        /// </summary>
        public override uint Tap2SignalInput
        {
            // Worked example: with mask 1, tap 2 switched on and an input word of 0 gives
            // ShortLine2, while tap 2 left off and an input word of 1 gives OpenLine2.
            get { return 1u; }
        }

        
        /// <summary>
        /// Retrieves signal of Input line 3 used in U8-U2 learning
        /// </summary>
        public override uint Tap3SignalInput
        {
            get { return 2228224u; }
        }

        /// <summary>
        /// Retrieves signal of Input line 4 used in U8-U2 learning
        /// </summary>
        public override uint Tap4SignalInput
        {
            get { return 4352u; }
        }

        /// <summary>
        /// Retrieves signal of Input line 5 used in U8-U2 learning
        /// </summary>
        public override uint Tap5SignalInput
        {
            get { return 8912896u; }
        }

        /// <summary>
        /// Takes the input word and the on or off state each tap was given, and checks the lines in
        /// order from 5 down to 1.
        /// </summary>
        public override TapSignalStatus DecodeReceivedSignals(
            uint inputLinesSignal, 
            bool isTap1On, 
            bool isTap2On, 
            bool isTap3On, 
            bool isTap4On, 
            bool isTap5On)
        {
            // Starts at the enum's zero value, so a reading that matches every expected state
            // returns zero.
            TapSignalStatus tapSignal = new TapSignalStatus();

            //open/short: direction
            if (isTap5On)
            {
                // A tap that was switched on but whose mask is not fully present in the word is
                // flagged as shorted.
                if ((inputLinesSignal & Tap5SignalInput) != Tap5SignalInput)
                {
                    tapSignal |= TapSignalStatus.ShortLine5;
                }
            }
            else
            {
                // A tap that was left off but whose mask still reads fully present is flagged as
                // open.
                if ((inputLinesSignal & Tap5SignalInput) == Tap5SignalInput)
                {
                    tapSignal |= TapSignalStatus.OpenLine5;
                }
            }

            //open/short: direction
            if (isTap4On)
            {
                if ((inputLinesSignal & Tap4SignalInput) != Tap4SignalInput)
                {
                    tapSignal |= TapSignalStatus.ShortLine4;
                }
            }
            else
            {
                if ((inputLinesSignal & Tap4SignalInput) == Tap4SignalInput)
                {
                    //open: not flagged while tap 5 is on and its line reads present
                    if (!isTap5On || (inputLinesSignal & Tap5SignalInput) != Tap5SignalInput)
                    {
                        tapSignal |= TapSignalStatus.OpenLine4;
                    }
                }
            }

            //open/short: direction
            if (isTap3On)
            {
                if ((inputLinesSignal & Tap3SignalInput) != Tap3SignalInput)
                {
                    tapSignal |= TapSignalStatus.ShortLine3;
                }
            }
            else
            {
                if ((inputLinesSignal & Tap3SignalInput) == Tap3SignalInput)
                {
                    tapSignal |= TapSignalStatus.OpenLine3;
                }
            }
            
            //open/short: direction
            if (isTap2On)
            {
                if ((inputLinesSignal & Tap2SignalInput) != Tap2SignalInput)
                {
                    tapSignal |= TapSignalStatus.ShortLine2;
                }
            }
            else
            {
                //problem might be due to bad shield connection to module 
                if ((inputLinesSignal & Tap2SignalInput) == Tap2SignalInput)
                {
                    tapSignal |= TapSignalStatus.OpenLine2;
                }
            }

            //open/short: direction
            if (isTap1On)
            {
                if ((inputLinesSignal & Tap1SignalInput) != Tap1SignalInput)
                {
                    tapSignal |= TapSignalStatus.ShortLine1;
                }
            }
            else
            {
                if ((inputLinesSignal & Tap1SignalInput) == Tap1SignalInput)
                {
                    tapSignal |= TapSignalStatus.OpenLine1;
                }
            }

            // Flags are combined with bitwise OR, so the result can hold short and open faults for
            // several lines at once.
            return tapSignal;
        }
    }
}
