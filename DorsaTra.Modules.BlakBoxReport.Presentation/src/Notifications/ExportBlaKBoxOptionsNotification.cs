/*
 * Notification of the append/overwrite/cancel dialog shown when the day's BlaKBox CSV file already
 * exists: Confirmed is false on cancel, Append tells append (true) from overwrite (false).
 */
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Notifications
{
    public class ExportBlaKBoxOptionsNotification : Confirmation
    {
        public bool Append { get; set; }
    }
}
