/*
 * Builds the program-editing view model for this motor by reusing the Ensite Air 460 base view
 * model and then replacing its configuration view model, metadata and motor program service with
 * ones resolved for this motor. Most services come from the global service locator, so they must
 * be registered in the container before the constructor runs.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.ViewModels;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Common;

namespace DorsaTra.Motors.EnduraProII460.ViewModels
{
    public class EnduraProII460MotorProgramViewModel : EnsiteAir460MotorProgramViewModel
    {
        public EnduraProII460MotorProgramViewModel(
            MotorProgramModel model,
            IConfigurationBusinessLogic configurationBusinessLogic,
            IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService,
            IAppLogger logger,
            MotorType motorType,
            bool isEditMode = false,
            bool loadFromModel = false)
            : base(
                model,
                configurationBusinessLogic,
                interactivityService,
                sharedVariablesService,
                logger,
                motorType,
                isEditMode,
                loadFromModel)
        {
            // The model's configuration is cast with as, so a configuration of any other type
            // reaches the configuration view model as null; the remaining services are fetched
            // from the locator rather than taken from the constructor arguments.
            this.ConfigurationViewModel = new EnsiteAir460ConfigurationViewModel(
                                          configurationBusinessLogic,
                                          model.ProgramConfiguration as EnsiteAir460ConfigurationModel,
                                          ServiceLocator.Current.GetInstance<ICommunicationService>(),
                                          ServiceLocator.Current.GetInstance<IInteractivityService>(),
                                          ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                                          ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                                          isEditMode,
                                          loadFromModel);

            // Cleared after the configuration view model is built, so the view model starts out
            // unmodified whatever the setup above did to the flag.
            this.IsDirty = false;
            // A direct cast: metadata of another type throws InvalidCastException here rather than
            // leaving a null.
            this.MetadataConfigurations = (EnsiteAir460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            this._motorProgramService = ServiceLocator.Current.GetInstance<IEnduraProII460MotorProgramService>();
            this._interactivityService = interactivityService;
        }
    }
}
