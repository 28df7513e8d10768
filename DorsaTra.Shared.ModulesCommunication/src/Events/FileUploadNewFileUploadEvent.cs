/*
 * Event for a new file upload, carrying FileUploadNewFileUploadEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class FileUploadNewFileUploadEvent : CommunicationEventBase<FileUploadNewFileUploadEventArgs>
    { }
}
