/*
 * Event for a connection change, carrying ConnectedFeigChangeEventArgs to its subscribers.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ConnectedFeigChangeEvent : CommunicationEventBase<ConnectedFeigChangeEventArgs>
    { }
}
