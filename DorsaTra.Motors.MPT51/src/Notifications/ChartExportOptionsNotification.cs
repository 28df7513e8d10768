/*
 * Extends a Prism confirmation with chart export options, so an interaction request can carry
 * those options along with the confirm result.
 */
using DorsaTra.Motors.MPT51.ViewModels.DevUnit;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Motors.MPT51.Notifications
{
   public class ChartExportOptionsNotification : Confirmation
   {
      /// <summary>
      /// The export options for the chart
      /// </summary>
      public ChartExportOptionsModel ChartExportOptions { get; set; }
   }
}
