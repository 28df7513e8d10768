/*
 * Event for a change in the connected aldaza, carried in ConnectedAldazaChangeEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ConnectedAldazaChangeEvent : CommunicationEventBase<ConnectedAldazaChangeEventArgs>
    { }
}
