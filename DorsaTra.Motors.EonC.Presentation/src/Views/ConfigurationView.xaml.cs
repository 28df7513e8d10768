/*
 * The EonC configuration screen, which MotorProgramModuleBase creates with the program's
 * configuration view model (Activator, one argument) and puts into the program's ConfigurationRegion.
 */
using DorsaTra.Motors.EonC.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Motors.EonC.Presentation.Views
{
    public partial class ConfigurationView : UserControlViewBase
    {
        public ConfigurationView(EonCConfigurationViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
