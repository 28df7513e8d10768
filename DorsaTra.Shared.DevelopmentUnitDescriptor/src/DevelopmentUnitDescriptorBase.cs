/*
 * Gives a default device description for IDevUnitDescriptor that derived descriptors refine by
 * overriding its virtual members. The constructor sets the signal frequency to 60 and creates two
 * opto groups and three input lines, all zero. The command lists hold the plain box sequences
 * (the family descriptors that give their own override them), and the tap inputs, duty cycle and
 * amplitude stay zero until they are overridden or set. Code that receives readings
 * calls the Trigger methods, which raise the matching events of this descriptor for any
 * subscribers.
 */
using System.Collections.Generic;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.DevelopmentUnitDescriptor
{
    public class DevelopmentUnitDescriptorBase : IDevUnitDescriptor
    {
        public DevelopmentUnitDescriptorBase()
        {
            SignalFrequency = 60;

            // Two zero entries mean that callers indexing the first two opto groups, or the first
            // three input lines below, find values before anything is assigned.
            OptoGroups = new List<byte>() { 0, 0 };
            InputLines = new List<byte>() { 0, 0, 0 };
        }

        /// <summary>
        /// Without an override, a test starts from a box reset and a stop is a box reset. Discrete
        /// speeds: signal frequency, 24V, then the input lines; variable speed: tach polarity and
        /// drive volts, opto groups, 24V, then the duty cycle. A change resends the changed value.
        /// </summary>
        public virtual IList<PDIMCommandEntry> DiscreteSpeedsTestStartCommandsRequired { get; } = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.RESET_SERIAL_BOX, 0),
            new PDIMCommandEntry(PDIMCommands.SET_FREQUENCY_AND_AMPLITUDE, 200),
            new PDIMCommandEntry(PDIMCommands.SET_24V_ON, 200),
            new PDIMCommandEntry(PDIMCommands.SET_FREQ_AND_DUTY_CYCLE, 200)
        };

        public virtual IList<PDIMCommandEntry> DiscreteSpeedsTestStopCommandsRequired { get; } = new List<PDIMCommandEntry> { new PDIMCommandEntry(PDIMCommands.RESET_SERIAL_BOX, 0) };

        public virtual IList<PDIMCommandEntry> VariableSpeedTestStartCommandsRequired { get; } = new List<PDIMCommandEntry>
        {
            new PDIMCommandEntry(PDIMCommands.RESET_SERIAL_BOX, 0),
            new PDIMCommandEntry(PDIMCommands.PDIM_SET_POLARITY_AND_AMPLITUDE, 200),
            new PDIMCommandEntry(PDIMCommands.SET_OPTO_GROUPS, 200),
            new PDIMCommandEntry(PDIMCommands.SET_24V_ON, 200),
            new PDIMCommandEntry(PDIMCommands.SET_AUTO_PWM, 200)
        };

        public virtual IList<PDIMCommandEntry> VariableSpeedTestStopCommandsRequired { get; } = new List<PDIMCommandEntry> { new PDIMCommandEntry(PDIMCommands.RESET_SERIAL_BOX, 0) };

        public virtual IList<PDIMCommandEntry> InputLinesChangedCommandsRequired { get; } = new List<PDIMCommandEntry> { new PDIMCommandEntry(PDIMCommands.SET_FREQ_AND_DUTY_CYCLE, 200) };

        public virtual IList<PDIMCommandEntry> DutyCycleChangedCommandsRequired { get; } = new List<PDIMCommandEntry> { new PDIMCommandEntry(PDIMCommands.SET_AUTO_PWM, 200) };

        public virtual IList<byte> InputLines { get; set; }

        public virtual IList<byte> OptoGroups { get; set; }

        public virtual byte SignalFrequency { get; set; }

        public virtual byte DutyCycle { get; set; }

        public virtual uint Tap1SignalInput { get; }

        public virtual uint Tap2SignalInput { get; }

        public virtual uint Tap3SignalInput { get; }

        public virtual uint Tap4SignalInput { get; }

        public virtual uint Tap5SignalInput { get; }

        public virtual byte Amplitude { get; set; }

        /// <summary>
        /// Reports no tap activity whatever the inputs are, so a descriptor that decodes taps must
        /// override this method.
        /// </summary>
        public virtual TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On)
        {
            return TapSignalStatus.NONE;
        }

        public virtual event System.EventHandler<DevUnitCurrentInputsReadEventArgs> CurrentValuesRead;

        public virtual event System.EventHandler<DevUnitRpmAndCfmEventArgs> RPMAndCFMValuesRead;

        public virtual event System.EventHandler<DevUnitTestAbortedEventArgs> DevUnitTestAborted;

        public virtual event System.EventHandler InputLinesChanged;

        public virtual event System.EventHandler DutyCycleChanged;

        public void TriggerCurrentValuesReadChanged(object sender, DevUnitCurrentInputsReadEventArgs e)
        {
            // Raised with this descriptor as the sender rather than the sender passed in, and
            // nothing happens when no handler is subscribed.
            CurrentValuesRead?.Invoke(this, e);
        }

        public void TriggerRPMAndCFMValuesReadChanged(object sender, DevUnitRpmAndCfmEventArgs e)
        {
            RPMAndCFMValuesRead?.Invoke(this, e);
        }

        public void TriggerDevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e)
        {
            // Unlike the two reading events above, the caller's sender is forwarded unchanged to
            // the handlers.
            DevUnitTestAborted?.Invoke(sender, e);
        }

        public void TriggerInputLinesChanged(object sender, System.EventArgs e)
        {
            InputLinesChanged?.Invoke(sender, e);
        }

        public void TriggerDutyCycleChanged(object sender, System.EventArgs e)
        {
            DutyCycleChanged?.Invoke(sender, e);
        }
    }
}
