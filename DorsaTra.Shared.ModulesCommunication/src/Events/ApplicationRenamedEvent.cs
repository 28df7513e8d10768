/*
 * Event for a renamed application, carried in ApplicationRenamedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationRenamedEvent : CommunicationEventBase<ApplicationRenamedEventArgs>
    { }
}
