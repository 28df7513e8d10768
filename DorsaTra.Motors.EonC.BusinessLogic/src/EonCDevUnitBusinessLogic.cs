/*
 * Describes the EonC development test unit. It holds fixed command sequences for starting and
 * stopping the discrete-speed and variable-speed tests and for reacting when input lines or the
 * duty cycle change. It also holds the input-line mask for each tap and the check of received
 * input lines against the taps a test expects. The sequences are static lists shared by every
 * instance, and the properties hand out those same list objects, so changing a returned list
 * changes it for every user.
 */
using System.Collections.Generic;
using DorsaTra.Shared.DevelopmentUnitDescriptor;

namespace DorsaTra.Motors.EonC.BusinessLogic
{
    public class EonCDevUnitBusinessLogic : DevelopmentUnitDescriptorBase
    {
        public EonCDevUnitBusinessLogic()
        {
        }

        /// <summary>
        /// Transmission is disabled first, then discrete mode is chosen before the main loop starts
        /// and the speed is set.
        /// </summary>
        private static IList<PDIMCommandEntry> _discreteSpeedsTestStartCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.DisableTransmission, 0),
            new PDIMCommandEntry(PDIMCommands.SetDiscreteMode, 200),
            new PDIMCommandEntry(PDIMCommands.StartMainLoop, 200),
            new PDIMCommandEntry(PDIMCommands.SetSpeed, 200)
        };

        /// <summary>
        /// Both stop sequences only disable transmission.
        /// </summary>
        private static IList<PDIMCommandEntry> _discreteSpeedsTestStopCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.DisableTransmission, 0)
        };

        /// <summary>
        /// Variable speed chooses PWM mode and starts duty cycle sampling before the main loop
        /// starts, then sets the duty cycle.
        /// </summary>
        private static IList<PDIMCommandEntry> _variableSpeedTestStartCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.DisableTransmission, 0),
            new PDIMCommandEntry(PDIMCommands.SetPWMMode, 200),
            new PDIMCommandEntry(PDIMCommands.StartDutyCycleSampling, 200),
            new PDIMCommandEntry(PDIMCommands.StartMainLoop, 200),
            new PDIMCommandEntry(PDIMCommands.SetDutyCycle, 200)
        };

        private static IList<PDIMCommandEntry> _variableSpeedTestStopCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.DisableTransmission, 0)
        };

        private static IList<PDIMCommandEntry> _dutyCycleChangedCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.SetDutyCycle, 200)
        };

        private static IList<PDIMCommandEntry> _inputLinesChangedCommandsRequired = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.SetSpeed, 200)
        };

        public override IList<PDIMCommandEntry> DiscreteSpeedsTestStartCommandsRequired => _discreteSpeedsTestStartCommandsRequired;
        public override IList<PDIMCommandEntry> DiscreteSpeedsTestStopCommandsRequired => _discreteSpeedsTestStopCommandsRequired;

        public override IList<PDIMCommandEntry> VariableSpeedTestStartCommandsRequired => _variableSpeedTestStartCommandsRequired;
        public override IList<PDIMCommandEntry> VariableSpeedTestStopCommandsRequired => _variableSpeedTestStopCommandsRequired;

        public override IList<PDIMCommandEntry> InputLinesChangedCommandsRequired => _inputLinesChangedCommandsRequired;
        public override IList<PDIMCommandEntry> DutyCycleChangedCommandsRequired => _dutyCycleChangedCommandsRequired;

        public override IList<byte> InputLines { get; set; }

        public override uint Tap1SignalInput { get => 0x440000; }
        public override uint Tap2SignalInput { get => 0x220000; }
        /// <summary>
        /// The Tap3 mask is the union of the other two (0x44 | 0x22 = 0x66 in the third byte), so
        /// Tap3 appears as both the Tap1 and Tap2 lines active at once.
        /// </summary>
        public override uint Tap3SignalInput { get => 0x660000; }

        // Tap 3 has precedence on this device 
        public override TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On)
        {
            TapSignalStatus result = 0;

            if (isTap3On)
            {
                if ((inputLinesSignal & Tap3SignalInput) != Tap3SignalInput)
                    result |= TapSignalStatus.Tap3Off;
            }
            else
            {
                if ((inputLinesSignal & Tap3SignalInput) == Tap3SignalInput)
                    result |= TapSignalStatus.Tap3On;
            }

            // Tap3's lines include those of Tap1 and Tap2, so the unexpected-on checks for those
            // two taps run only while Tap3 is not expected on.
            if (isTap2On)
            {
                if ((inputLinesSignal & Tap2SignalInput) != Tap2SignalInput)
                    result |= TapSignalStatus.Tap2Off;
            }
            else if (!isTap3On)
            {
                if ((inputLinesSignal & Tap3SignalInput) == Tap2SignalInput)
                    result |= TapSignalStatus.Tap2On;
            }

            if (isTap1On)
            {
                if ((inputLinesSignal & Tap1SignalInput) != Tap1SignalInput)
                    result |= TapSignalStatus.Tap1Off;
            }
            else if (!isTap3On)
            {
                if ((inputLinesSignal & Tap1SignalInput) == Tap1SignalInput)
                    result |= TapSignalStatus.Tap1On;
            }

            return result;
        }
    }
}
