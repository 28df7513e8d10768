/*
 * The Help piece of the airflow characterization view model (HelpCommand runs it): opens the
 * program's help through the help service the container holds.
 */
using DorsaTra.Shared.HelpService.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels
{
    public partial class AirflowCharacterizationViewModel
    {
        private void HelpCommandExecute()
        {
            ServiceLocator.Current.GetInstance<IHelpService>().OpenHelp();
        }
    }
}
