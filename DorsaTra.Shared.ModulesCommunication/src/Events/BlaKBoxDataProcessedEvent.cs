/*
 * Event announcing processed BlaKBox data, with its payload type named in fully qualified form.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class BlaKBoxDataProcessedEvent : CommunicationEventBase<DorsaTra.Shared.ModulesCommunication.Events.Args.BlaKBoxDataProcessedEventArgs>
    { }
}
