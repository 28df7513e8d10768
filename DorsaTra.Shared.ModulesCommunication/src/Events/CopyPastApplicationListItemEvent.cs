/*
 * Event for copying and pasting an application list item, with base arguments only.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class CopyPastApplicationListItemEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
