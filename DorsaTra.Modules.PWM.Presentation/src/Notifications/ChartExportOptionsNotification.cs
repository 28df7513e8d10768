/*
 * Carries chart export choices through a Prism confirmation interaction, together with the
 * confirmation's accept result.
 */
using DorsaTra.Modules.PWM.Presentation.Models;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.PWM.Presentation.Notifications
{
    public class ChartExportOptionsNotification : Confirmation
    {
        public ChartExportOptionsModel ChartExportOptions { get; set; }
    }
}
