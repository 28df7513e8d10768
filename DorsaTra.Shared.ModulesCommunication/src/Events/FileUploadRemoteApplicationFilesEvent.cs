/*
 * Event for uploading remote application files, with FileUploadRemoteApplicationFilesEventArgs as
 * payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class FileUploadRemoteApplicationFilesEvent : CommunicationEventBase<FileUploadRemoteApplicationFilesEventArgs>
    { }
}
