/*
 * Event for a change of the last speed; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class LastSpeedChangedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
