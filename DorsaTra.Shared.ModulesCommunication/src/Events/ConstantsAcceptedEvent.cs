/*
 * Event for accepted constants, with ConstantsAcceptedEventArgs as its payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ConstantsAcceptedEvent : CommunicationEventBase<ConstantsAcceptedEventArgs>
    { }
}
