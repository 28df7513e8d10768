/*
 * Event for an application folder rename; its payload is just the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationFolderNameChangedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
