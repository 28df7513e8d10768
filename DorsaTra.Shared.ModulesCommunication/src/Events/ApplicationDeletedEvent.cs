/*
 * Event for an application deletion, carrying only the shared base event arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationDeletedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
