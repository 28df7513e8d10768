/*
 * The "New" ribbon button of the application list toolbar for the Ensite-based families (Ensite,
 * Outdoor460, EnduraProII460); its behaviour comes from the NewButtonsBaseViewModel passed to its
 * constructor, which becomes the DataContext for its bindings.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Views;

namespace DorsaTra.Motors.Ensite.Views.ApplicationListToolBarButtons
{
    public partial class NewButtonsView : NewButtonBaseView
    {
        public NewButtonsView(NewButtonsBaseViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
