/*
 * Event for uploading local application files; its payload type is
 * FileUploadRemoteApplicationFilesEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class FileUploadLocalApplicationFilesEvent : CommunicationEventBase<FileUploadRemoteApplicationFilesEventArgs>
    { }
}
