/*
 * The configuration screen of the families that name no view of their own (ConfigurationViewType):
 * MotorProgramModuleBase creates it with the program's configuration view model (Activator, one
 * argument) and puts it into the program's ConfigurationRegion.
 */
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
    public partial class ProgramConfigurationView : UserControlViewBase
    {
        public ProgramConfigurationView(ConfigurationViewModelBase viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
