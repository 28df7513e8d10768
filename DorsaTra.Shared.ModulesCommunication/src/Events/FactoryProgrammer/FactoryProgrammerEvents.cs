/*
 * Declares the events for factory batch programming. They cover batch-mode configuration, audit
 * data, password checks, link-mode and file-path settings, NFC file loads, cable tests,
 * programming logs, progress and start notices, label printing, selected-program changes and
 * program-list refreshes. They sit in a nested FactoryProgrammer namespace, and each pairs one
 * channel on the event aggregator with one payload type from the matching Args.FactoryProgrammer
 * namespace.
 */
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Shared.ModulesCommunication.Events.FactoryProgrammer
{
    public class BatchModeConfigureCompleteEvent : CommunicationEventBase<BatchModeConfigureCompleteArgs>
    {
    }

    /// <summary>
    /// Args.CommunicationEventArgsBase resolves to the Events.Args namespace because this namespace
    /// is nested under Events; the request carries no data beyond the base args.
    /// </summary>
    public class BatchModeConfigureRequestEvent : CommunicationEventBase<Args.CommunicationEventArgsBase>
    {
    }

    public class FactoryProgrammerGetAuditDataEvent : CommunicationEventBase<FactoryProgrammerGetAuditDataEventsArgs>
    {
    }

    public class PasswordProtectedRequestEvent : CommunicationEventBase<PasswordProtectedRequestArgs>
    {
    }

    public class LinkModeSettingsChangedEvent : CommunicationEventBase<Args.CommunicationEventArgsBase>
    {
    }

    public class NfcDeviceFileLoadEvent : CommunicationEventBase<NfcDeviceFileLoadEventArgs>
    {
    }

    public class ProgrammingLogRequestEvent : CommunicationEventBase<Args.CommunicationEventArgsBase>
    {
    }

    /// <summary>
    /// RunCableTestEvent and RunExpressCableTestEvent share RunCableTestEventArgs but are separate
    /// classes, so a subscriber to one never receives publications of the other.
    /// </summary>
    public class RunCableTestEvent : CommunicationEventBase<RunCableTestEventArgs>
    {
    }

    public class RunExpressCableTestEvent : CommunicationEventBase<RunCableTestEventArgs>
    {
    }

    public class ViewProgrammingLogEvent : CommunicationEventBase<Args.CommunicationEventArgsBase>
    {
    }

    public class ProgrammingMotorProgressUpdatedEvent : CommunicationEventBase<ProgrammingMotorProgressUpdatedArgs>
    {
    }

    public class ProgrammingMotorStartingEvent : CommunicationEventBase<ProgrammingMotorStartingArgs>
    {
    }

    public class FactoryProgrammerPrintLabelEvent : CommunicationEventBase<FactoryProgrammerPrintLabelEventArgs>
    {
    }

    public class FilePathSettingsChangedEvent : CommunicationEventBase<FilePathSettingsChangedEventArgs>
    {
    }

    /// <summary>
    /// Unlike its siblings, the class name has no Event suffix, and subscribers must request
    /// exactly this name from the aggregator.
    /// </summary>
    public class FactoryProgrammerSelectedProgramChanged : CommunicationEventBase<FactoryProgrammerSelectedProgramChangedArgs>
    {
    }

    /// <summary>
    /// Its payload type has no members, so publishing it works as a bare signal.
    /// </summary>
    public class UpdateProgramsListEvent : CommunicationEventBase<UpdateProgramsListEventArgs>
    {
    }
}
