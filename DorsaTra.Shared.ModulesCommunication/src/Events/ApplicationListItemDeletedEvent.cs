/*
 * Event for a deleted application list item, carried in ApplicationListItemDeletedEventArgs.
 */
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListItemDeletedEvent : CommunicationEventBase<ApplicationListItemDeletedEventArgs>
    {}
}
