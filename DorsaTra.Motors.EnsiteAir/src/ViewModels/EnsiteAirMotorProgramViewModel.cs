/*
 * Builds the program-editing view model for the Ensite Air motor. The base Ensite view model is
 * constructed first. Its configuration child view model, metadata and motor program service are
 * then replaced with Ensite Air ones, mostly resolved from the global service locator, and the
 * dirty flag is cleared.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.ViewModels;
using DorsaTra.Motors.EnsiteAir.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors.EnsiteAir.ViewModels
{
    /// <summary>
    /// View Model for Ensite Air Motor Program View and Behaviors
    /// </summary>
    public class EnsiteAirMotorProgramViewModel : EnsiteMotorProgramViewModel
    {
        public EnsiteAirMotorProgramViewModel(MotorProgramModel model,
            IConfigurationBusinessLogic configurationBusinessLogic, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, MotorType motorType,
            bool isEditMode = false, bool loadFromModel = false) : base(model, configurationBusinessLogic,
            interactivityService, sharedVariablesService, logger, motorType, isEditMode, loadFromModel)
        {
            // The program configuration is passed with an as-cast, so a configuration that is not
            // an EnsiteConfigurationModel reaches the child as null. The other three services come
            // from the service locator, not from the constructor parameters.
            ConfigurationViewModel = new ConfigurationViewModel(
                configurationBusinessLogic, model.ProgramConfiguration as EnsiteConfigurationModel,
                ServiceLocator.Current.GetInstance<ICommunicationService>(), 
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                isEditMode, loadFromModel);

            // Cleared after the configuration view model is created, so the program starts out
            // unchanged whatever state construction left behind.
            IsDirty = false;

            // The cast throws if the business logic does not return Ensite metadata.
            MetadataConfigurations =
                (EnsiteMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Replaces the inherited motor program service with the IEnsiteAirMotorProgramService
            // registration. The service locator throws if no such registration exists.
            _motorProgramService = ServiceLocator.Current.GetInstance<IEnsiteAirMotorProgramService>();
        }
    }
}
