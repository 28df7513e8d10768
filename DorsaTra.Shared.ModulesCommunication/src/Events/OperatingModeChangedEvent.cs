/*
 * Event for a change in operating mode, with OperatingModeChangedEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class OperatingModeChangedEvent : CommunicationEventBase<OperatingModeChangedEventArgs>
    {}
}
