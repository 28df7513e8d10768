/*
 * Contract that every development unit descriptor fulfils. It covers command lists for starting
 * and stopping tests and for reacting to input line or duty cycle changes, the signal settings,
 * five tap input values, tap decoding and five notifications. The Trigger methods let code outside
 * the implementer raise those events, because C# lets only the declaring type invoke an event
 * directly.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces
{
    public interface IDevUnitDescriptor
    {
        IList<PDIMCommandEntry> DiscreteSpeedsTestStartCommandsRequired { get; }

        IList<PDIMCommandEntry> DiscreteSpeedsTestStopCommandsRequired { get; }

        IList<PDIMCommandEntry> VariableSpeedTestStartCommandsRequired { get; }

        IList<PDIMCommandEntry> VariableSpeedTestStopCommandsRequired { get; }

        IList<PDIMCommandEntry> InputLinesChangedCommandsRequired { get; }

        IList<PDIMCommandEntry> DutyCycleChangedCommandsRequired { get; }

        IList<byte> InputLines { get; set; }

        IList<byte> OptoGroups { get; set; }

        byte SignalFrequency { get; set; }

        byte DutyCycle { get; set; }

        byte Amplitude { get; set; }

        uint Tap1SignalInput { get; }

        uint Tap2SignalInput { get; }

        uint Tap3SignalInput { get; }

        uint Tap4SignalInput { get; }

        uint Tap5SignalInput { get; }

        /// <summary>
        /// Turns the raw input line value and the on state of each tap into a combination of
        /// TapSignalStatus flags.
        /// </summary>
        TapSignalStatus DecodeReceivedSignals(uint inputLinesSignal, bool isTap1On, bool isTap2On, bool isTap3On, bool isTap4On, bool isTap5On);

        event System.EventHandler<DevUnitCurrentInputsReadEventArgs> CurrentValuesRead;

        event System.EventHandler<DevUnitRpmAndCfmEventArgs> RPMAndCFMValuesRead;

        event System.EventHandler<DevUnitTestAbortedEventArgs> DevUnitTestAborted;

        event System.EventHandler InputLinesChanged;

        event System.EventHandler DutyCycleChanged;

        /// <summary>
        /// Each Trigger method raises the matching event above, and in the base class the two
        /// reading events use the descriptor itself as the sender.
        /// </summary>
        void TriggerCurrentValuesReadChanged(object sender, DevUnitCurrentInputsReadEventArgs e);

        void TriggerRPMAndCFMValuesReadChanged(object sender, DevUnitRpmAndCfmEventArgs e);

        void TriggerDevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e);

        void TriggerInputLinesChanged(object sender, EventArgs e);

        void TriggerDutyCycleChanged(object sender, EventArgs e);
    }
}
