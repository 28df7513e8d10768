/*
 * Code-behind for the interface picker view. Both constructors load the markup; the second one
 * first hands the given CommInterfaceViewModel to the base class.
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
            InitializeComponent();
        }
    }
}
