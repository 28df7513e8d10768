/*
 * Program-editing view model for the EnduraProII motor: the Ensite view model with the Ensite
 * configuration child over the EnduraProII configuration, and the EnduraProII program service in
 * place of the Ensite one (as EnsiteAirMotorProgramViewModel does for EnsiteAir).
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.ViewModels;
using DorsaTra.Motors.EnduraProII.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors.EnduraProII.ViewModels
{
    /// <summary>
    /// The base constructor runs in full first, and then this constructor replaces its
    /// configuration child, its metadata and its program service.
    /// </summary>
    public class EnduraProIIMotorProgramViewModel : EnsiteMotorProgramViewModel
    {
        public EnduraProIIMotorProgramViewModel(MotorProgramModel model,
            IConfigurationBusinessLogic configurationBusinessLogic, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, MotorType motorType,
            bool isEditMode = false, bool loadFromModel = false) : base(model, configurationBusinessLogic,
            interactivityService, sharedVariablesService, logger, motorType, isEditMode, loadFromModel)
        {
            // The as cast passes null when the program configuration is not Ensite-based. The
            // services come from the locator and are not injected.
            ConfigurationViewModel = new ConfigurationViewModel(
                configurationBusinessLogic, model.ProgramConfiguration as EnsiteConfigurationModel,
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                isEditMode, loadFromModel);

            // Clears the dirty flag once the child is replaced, so a freshly opened program starts
            // unmodified whatever the steps above left.
            IsDirty = false;

            // This is a direct cast, so metadata of any other type throws InvalidCastException.
            MetadataConfigurations = (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Resolves the service registered in the module's DependenciesSetup, so that setup
            // must already have run.
            _motorProgramService = ServiceLocator.Current.GetInstance<IEnduraProIIMotorProgramService>();
        }
    }
}
