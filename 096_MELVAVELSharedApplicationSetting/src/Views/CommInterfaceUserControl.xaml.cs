/*
 * Code-behind for the interface picker view. The parameterless constructor loads the markup, and
 * the other constructor hands the given CommInterfaceViewModel to the base class.
 */
using System.Windows.Controls;
using MELVAVEL.Shared.ApplicationSettings.Base.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Presentation.Views
{
    /// <summary>
    /// Interaction logic for CommInterfaceUserControl.xaml
    /// </summary>
    public partial class CommInterfaceUserControl : UserControlViewBase
    {
        public CommInterfaceUserControl()
        {
            InitializeComponent();
        }

        public CommInterfaceUserControl(CommInterfaceViewModel viewModel) : base(viewModel)
        {
        }
    }
}
