/*
 * A Prism confirmation request that also carries installer version strings for its dialog.
 */
using Prism.Interactivity.InteractionRequest;
using System.Collections.Generic;

namespace DorsaTra.Modules.MiscModules.Presentation.Notifications
{
    public class OpenArchiveNotification : Confirmation
    {
        public IList<string> InstallerVersions { get; set; }
    }
}
