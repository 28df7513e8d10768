/*
 * Event for a change in an application folder's contents, with folder-specific arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationFolderContentChangedEvent : CommunicationEventBase<ApplicationFolderContentChangedEventArgs>
    { }
}
