/*
 * Describes the 142RR test unit to the shared development-unit logic. It gives the ordered command
 * lists to send for each test start, stop or change, and the input-line bits that each speed tap
 * drives. Each list entry pairs a PDIMCommands value with a number: 0 for the leading
 * PrepareModeForProgramming and 200 for every other entry. DecodeReceivedSignals compares the
 * input-line word the device reports against the tap states the tool set, and ORs a short flag
 * into the result for each mismatch. The tap 3 mask is the union of the tap 1 and tap 2 masks, so
 * the three checks depend on one another.
 */
using System.Collections.Generic;
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors._142RR.BusinessLogic
{
    /// <summary>
    /// Translates the command codes between the PDIM and the service tool according to a description file; 
    /// keeps boilerplate applicable to all development units in the base class, and here specializes 
    /// to the specific board.  This is a typed description of its command translation.
    /// </summary>
    public class MELVAVEL142RRDevUnitBusinessLogic : DevelopmentUnitDescriptorBase
    {
        #region Structures

        // 142RR command codes
        private static IList<PDIMCommandEntry> _discreteSpeedsTestStartCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PrepareModeForProgramming,0),
            new PDIMCommandEntry(PDIMCommands.DiscreteSpeedsTestStart,200),
            new PDIMCommandEntry(PDIMCommands.SpeedTapsChanged,200),
            new PDIMCommandEntry(PDIMCommands.InputLinesChanged,200)
        };

        /// <summary>
        /// The lists are static and the properties return them directly, so every instance shares
        /// them and a change made through one property reaches all instances.
        /// </summary>
        private static IList<PDIMCommandEntry> _discreteSpeedsTestStopCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PrepareModeForProgramming,0)
        };

        /// <summary>
        /// Entries run in list order: after PrepareModeForProgramming, the variable speed start
        /// comes first, then the mask, tap and duty cycle updates, and DiscreteSpeedsTestStart
        /// last.
        /// </summary>
        private static IList<PDIMCommandEntry> _variableSpeedTestStartCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PrepareModeForProgramming,0),
            new PDIMCommandEntry(PDIMCommands.VariableSpeedStart,200),
            new PDIMCommandEntry(PDIMCommands.InputLinesMaskChanged,200),
            new PDIMCommandEntry(PDIMCommands.SpeedTapsChanged,200),
            new PDIMCommandEntry(PDIMCommands.DutyCycleChanged,200),
            new PDIMCommandEntry(PDIMCommands.DiscreteSpeedsTestStart,200),
        };

        private static IList<PDIMCommandEntry> _variableSpeedTestStopCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.PrepareModeForProgramming,0)
        };

        /// <summary>
        /// Single-command lists, used when only the duty cycle or only the input lines change
        /// during a test.
        /// </summary>
        private static IList<PDIMCommandEntry> _dutyCycleChangedCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.DutyCycleChanged,200)
        };

        private static IList<PDIMCommandEntry> _inputLinesChangedCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.InputLinesChanged,200)
        };

        #endregion

        #region Construction

       /// <summary>
        /// Default constructor
        /// </summary>
        public MELVAVEL142RRDevUnitBusinessLogic() 
        {
        }

        #endregion

        // These are accessible as properties to any daughter classes
        #region Properties

        /// <summary>
        /// The command mapping for a discrete speed test start
        /// </summary>
        public override IList<PDIMCommandEntry> DiscreteSpeedsTestStartCommandsRequired
        {
            get { return _discreteSpeedsTestStartCommandsRequired; }
        }

        /// <summary>
        /// The command mapping for a discrete speed test stop
        /// </summary>
        public override IList<PDIMCommandEntry> DiscreteSpeedsTestStopCommandsRequired
        {
            get { return _discreteSpeedsTestStopCommandsRequired; }
        }

        /// <summary>
        /// The command mapping for the variable speed start
        /// </summary>
        public override IList<PDIMCommandEntry> VariableSpeedTestStartCommandsRequired
        {
            get { return _variableSpeedTestStartCommandsRequired; }
        }

        /// <summary>
        /// The command mapping for a variable speed stop
        /// </summary>
        public override IList<PDIMCommandEntry> VariableSpeedTestStopCommandsRequired
        {
            get { return _variableSpeedTestStopCommandsRequired; }
        }

        /// <summary>
        /// Commands required when the PDIM sees that the input line selections have changed
        /// </summary>
        public override IList<PDIMCommandEntry> InputLinesChangedCommandsRequired
        {
            get { return _inputLinesChangedCommandsRequired; }
        }

        /// <summary>
        /// Commands required when the PDIM sees a duty cycle change
        /// </summary>
        public override IList<PDIMCommandEntry> DutyCycleChangedCommandsRequired
        {
            get { return _dutyCycleChangedCommandsRequired; }
        }

        /// <summary>
        /// The input lines to wait for
        /// </summary>
        public override IList<byte> InputLines { get; set; }

        /// <summary>
        /// Tap 1 signal input mask - byte mask
        /// </summary>
        public override uint Tap1SignalInput
        {
            // Tap 1 owns bits 0x400000 and 0x040000 together; both must be seen for the tap to
            // read as on.
            get { return 0x440000; }
        }

        /// <summary>
        /// Tap 2 signal input mask - byte mask
        /// </summary>
        public override uint Tap2SignalInput
        {
            // Tap 2 owns bits 0x200000 and 0x020000 together.
            get { return 0x220000; }
        }

        /// <summary>
        /// Tap 3 signal input - byte mask
        /// </summary>
        public override uint Tap3SignalInput
        {
            // 0x660000 is 0x440000 | 0x220000, so tap 3 reads as on only when the bits of taps 1
            // and 2 are all present.
            get { return 0x660000; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dev unit sends and signals, the logic has masks for each tap; check for 
        /// possible shorts involving that tap.
        /// </summary>
        /// <param name="inputLinesSignal">The signal received from the device</param>
        /// <param name="isTap1On">Is tap 1 on</param>
        /// <param name="isTap2On">Is tap 2 on</param>
        /// <param name="isTap3On">Is tap 3 on</param>
        /// <param name="isTap4On">Is tap 4 on</param>
        /// <param name="isTap5On">Is tap 5 on</param>
        /// <returns>Each tap's status</returns>
        public override TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On)
        {
            // Flags are ORed onto this starting value, so several shorts can be reported at once;
            // with no mismatch found it comes back unchanged.
            TapSignalStatus tsr = TapSignalStatus.Pending;
            if (isTap3On)
            {
                // With tap 3 on, all four bits must be present; e.g. 0x640000 & 0x660000 is
                // 0x640000, which is not the full mask, so it is flagged.
                if ((inputLinesSignal & Tap3SignalInput) != Tap3SignalInput)
                    tsr |= TapSignalStatus.Tap3OnShortsToTaps2and4;
            }
            else
            {
                // With tap 3 off, seeing all four bits means something is driving it anyway.
                if ((inputLinesSignal & Tap3SignalInput) == Tap3SignalInput)
                    tsr |= TapSignalStatus.Tap3OffShortsToTaps2and4;
            }
            
            if (isTap2On)
            {
                // Both tap 2 bits must be set; e.g. a signal of 0x200000 alone is flagged.
                if ((inputLinesSignal & Tap2SignalInput) != Tap2SignalInput)
                    tsr |= TapSignalStatus.Tap2OnShortsToTaps3and5;
            }
            else
            {
                // Skipped while tap 3 is on, since tap 3 also raises tap 2's bits. It is flagged
                // when the tap 3 bits equal exactly 0x220000, that is tap 2's bits without tap
                // 1's. For example, 0x660000 with every tap off is not flagged here, but it is
                // flagged by the tap 3 check above.
                if (!isTap3On && (inputLinesSignal & Tap3SignalInput) == Tap2SignalInput)
                    tsr |= TapSignalStatus.Tap2OffShortsToTaps3and5;
            }

            if (isTap1On)
            {
                if ((inputLinesSignal & Tap1SignalInput) != Tap1SignalInput)
                    tsr |= TapSignalStatus.Tap1OnShortsToTaps4and5;
            }
            else
            {
                // Also skipped while tap 3 is on. It is flagged when both tap 1 bits are present,
                // whatever tap 2's bits show, so 0x660000 with every tap off raises both this flag
                // and the tap 3 off flag.
                if (!isTap3On && (inputLinesSignal & Tap1SignalInput) == Tap1SignalInput)
                    tsr |= TapSignalStatus.Tap1OffShortsToTap4and5;
            }

            return tsr;
        }

        #endregion
    }
}
