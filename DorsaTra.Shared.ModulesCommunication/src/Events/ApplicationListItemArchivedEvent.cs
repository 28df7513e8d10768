/*
 * Event for an application list item that was archived; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListItemArchivedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
