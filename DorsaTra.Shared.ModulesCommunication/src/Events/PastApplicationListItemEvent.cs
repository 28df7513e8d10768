/*
 * Event for pasting an application list item, carrying PastApplicationListItemEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PastApplicationListItemEvent : CommunicationEventBase<PastApplicationListItemEventArgs>
    { }
}
