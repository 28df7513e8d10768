/*
 * Code-behind for the export options dialog; its view model receives the notification from the
 * interaction request (IInteractionRequestAware).
 */
using System.Windows.Controls;
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Views
{
    public partial class ExportBlaKBoxOptionsView : UserControl
    {
        public ExportBlaKBoxOptionsView()
        {
            InitializeComponent();
            DataContext = new ExportBlaKBoxOptionsViewModel();
        }
    }
}
