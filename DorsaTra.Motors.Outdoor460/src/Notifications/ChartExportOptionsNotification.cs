/*
 * A Prism confirmation that also carries a chart export options model with the request.
 */
using Prism.Interactivity.InteractionRequest;
using DorsaTra.Motors.Outdoor460.ViewModels.DevUnit;

namespace DorsaTra.Motors.Outdoor460.Notifications
{
    public class ChartExportOptionsNotification : Confirmation
    {
        public ChartExportOptionsModel ChartExportOptions { get; set; }
    }
}
