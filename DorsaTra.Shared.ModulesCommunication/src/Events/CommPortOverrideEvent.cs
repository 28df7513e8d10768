/*
 * Event overriding the communication port, with its details in CommPortOverrideEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class CommPortOverrideEvent : CommunicationEventBase<CommPortOverrideEventArgs>
    { }
}
