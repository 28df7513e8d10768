/*
 * Ribbon button view whose behaviour comes entirely from the NewButtonsBaseViewModel passed to its
 * constructor, which becomes the DataContext for its bindings.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using Telerik.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Interaction logic for NewButtonsDefault.xaml
    /// </summary>
    public partial class NewButtonsDefault : NewButtonBaseView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NewButtonsDefault(NewButtonsBaseViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
