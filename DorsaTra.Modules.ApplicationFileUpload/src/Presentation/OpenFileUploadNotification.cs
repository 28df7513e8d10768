/*
 * Prism Confirmation subtype that is raised to open the file upload dialog.
 */
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation
{
    public class OpenFileUploadNotification : Confirmation
    {
        public OpenFileUploadNotification()
        {
        }
    }
}
