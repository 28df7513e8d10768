/*
 * Builds the program-editing view model for this motor on top of the shared 460-volt outdoor one.
 * The constructor first passes the model, services and motor type to the base class. It then
 * replaces the configuration view model with one built from the model's program configuration,
 * clears the dirty flag, loads the metadata and fetches this motor's program service from the
 * service locator.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.ViewModels;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Motors.MELVAVEL142RII460.ViewModels
{
    public class MELVAVEL142RII460MotorProgramViewModel : Outdoor460MotorProgramViewModel
    {
        #region Constructor

        public MELVAVEL142RII460MotorProgramViewModel()
        {
        }

        public MELVAVEL142RII460MotorProgramViewModel(MotorProgramModel model,
                                                 IConfigurationBusinessLogic configurationBusinessLogic,
                                                 IInteractivityService interactivityService,
                                                 ISharedVariablesService sharedVariablesService,
                                                 IAppLogger logger,
                                                 MotorType motorType,
                                                 bool isEditMode = false,
                                                 bool loadFromModel = false)
            : base(model, 
                  configurationBusinessLogic,
                  interactivityService,
                  sharedVariablesService,
                  logger,
                  motorType,
                  isEditMode,
                  loadFromModel)
        {
            // The as cast yields null when ProgramConfiguration is not an
            // Outdoor460ConfigurationModel. The other services come from the service locator
            // rather than from the constructor arguments, and both mode flags are passed on
            // unchanged.
            ConfigurationViewModel = new Outdoor460ConfigurationViewModel(
                                               configurationBusinessLogic,
                                               model.ProgramConfiguration as Outdoor460ConfigurationModel,
                                               ServiceLocator.Current.GetInstance<IInteractivityService>(),
                                               ServiceLocator.Current.GetInstance<DorsaTra.Shared.ModulesCommunication.Interfaces.ICommunicationService>(),
                                               ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                                               ServiceLocator.Current.GetInstance<DorsaTra.Shared.Licensing.Interfaces.ILicenseProvider>(),
                                               isEditMode,
                                               loadFromModel);

            // Set only after the configuration view model exists, so the program opens counted as
            // unchanged.
            IsDirty = false;

            // This is a direct cast, so metadata of any other type throws InvalidCastException
            // here.
            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Resolved from the locator as the motor-specific interface, while the interactivity
            // service below is the one passed into the constructor.
            _motorProgramService = ServiceLocator.Current.GetInstance<IECM142RII460MotorProgramService>();
            _interactivityService = interactivityService;
        }

        #endregion
    }
}
