/*
 * Declares the Prism publish/subscribe events that modules use to exchange messages without
 * referencing each other. The messages cover new, opened and saved programs, motor reads,
 * development unit analyzer data, software updates, torque control, connected-motor changes, user
 * profiles and value units. Each event is an empty subclass of CommunicationEventBase, and its
 * closed generic type fixes the payload. A module gets the event by its class from the event
 * aggregator, so the class itself is the channel, and publishers and subscribers must use the same
 * class.
 */
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    /// <summary>
    /// Uses NewApplicationOrProgramBaseEventArgs as the payload, so subscribers get a motor type
    /// and, when an application was given, that application as well.
    /// </summary>
    public class NewProgramEvent : CommunicationEventBase<NewApplicationOrProgramBaseEventArgs>
    {
    }

    public class OpenProgramEvent : CommunicationEventBase<OpenProgramEventArgs>
    {
    }

    public class ProgramSavedEvent : CommunicationEventBase<ProgramSavedEventArgs>
    {
    }

    public class ReadFromMotorEvent : CommunicationEventBase<ReadFromMotorEventArgs>
    {
    }

    public class DevUnitAnalyzerDataLoadedEvent : CommunicationEventBase<DevUnitAnalyzerDataLoadedEventArgs>
    {
    }

    /// <summary>
    /// The payload is the plain base args type, so the event carries no data; the event type alone
    /// tells subscribers what happened.
    /// </summary>
    public class DevelopmentUnitAndAnalyzerClosedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    {
    }

    public class SoftwareUpdaterEvent : CommunicationEventBase<SoftwareUpdaterEventArgs>
    {
    }

    public class TorqueControllerStartEvent : CommunicationEventBase<TorqueControllerStartEventArgs>
    {
    }

    public class TorqueEmulationChangeEvent : CommunicationEventBase<TorqueEmulationChangeEventArgs>
    {
    }

    public class UpdateConnectedMotorsAfterMotorChangeEvent : CommunicationEventBase<ConnectedMotorChangedArgs>
    {
    }

    public class UserProfileChangedEvent : CommunicationEventBase<UserProfileChangedEventArgs>
    {
    }

    public class ValuesAndStatisticsChangedEvent : CommunicationEventBase<ValuesAndStatisticsChangedEventArgs>
    {
    }
}
