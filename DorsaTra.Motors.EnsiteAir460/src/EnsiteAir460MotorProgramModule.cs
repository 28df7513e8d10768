/*
 * Plugs the EnsiteAir460 motor family into the motor-programming host (the module the Bootstrapper
 * adds for ProductTypes.EnsiteAir460). It describes the motor type, registers the EnsiteAir460
 * program service and configuration logic (metadata from the EnsiteAir460 repository), and opens
 * EnsiteAir460 programs in EnsiteAir460MotorProgramViewModel with the EnsiteAir460 configuration
 * view. The rest is EnsiteFamilyMotorProgramModuleBase's. No cross-programming into this family.
 */
namespace DorsaTra.Motors.EnsiteAir460
{
    using BusinessLogic;
    using Common;
    using DataAccess;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Models;
    using MaxDiscreteSpeeds = Ensite.Infrastructure.Models.MaxDiscreteSpeeds;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;
    using Modules.MotorProgram.BusinessLogic;
    using Modules.MotorProgram.CrossProgramming;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.ViewModels;
    using Prism.Modularity;
    using Shared.Communication.SerialBox.Interfaces;
    using Shared.Interactivity.Interfaces;
    using Shared.Licensing.Interfaces;
    using Shared.Modularity.Interfaces;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.Navigation.Interfaces;
    using Utilities.Logging.Interfaces;
    using ViewModels;
    using Views;

    /// <summary>
    /// The name registered with Prism's module catalog is MODULE_NAME, which is also passed to the
    /// base constructor below.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class EnsiteAir460MotorProgramModule : Ensite.EnsiteFamilyMotorProgramModuleBase<EnsiteAir460ConfigurationModel, CrossProgrammingConverterBase, EnsiteAir460MotorProgramViewModel, UserMemoryEnsiteAir460, EnsiteAir460ConfigurationViewModel, SecondaryUserMemoryEnsiteAir460>
    {
        /// <summary>
        /// The service goes in as a factory, so it is resolved only when the base calls the
        /// factory, not while the module is being constructed. The IEnsiteAir460MotorProgramService
        /// registration made in DependenciesSetup has to exist by then, because Unity cannot build
        /// an unregistered interface.
        /// </summary>
        public EnsiteAir460MotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, (int)ProductTypes.EnsiteAir460, Resources.MotorTypeTitle1, Constants.MOTOR_TYPE_DEFINITION_FILE, Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, Constants.BLAK_BOX_TYPE, false,
                  () => ServiceLocator.Current.GetInstance<IEnsiteAir460MotorProgramService>(),
                  navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider)
        {
        }

        protected override void DependenciesSetup()
        {
            // The base registrations come first, so the EnsiteAir460 ones below are added after
            // them.
            base.DependenciesSetup();

            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // RegisterType without a lifetime manager is transient in Unity: each resolve,
            // including each call of the factory above, builds a new service.
            unityContainer.RegisterType<IEnsiteAir460MotorProgramService, EnsiteAir460MotorProgramService<UserMemoryEnsiteAir460, SecondaryUserMemoryEnsiteAir460>>();
            // The metadata lists are read through EnsiteAir460MetadataRepository, and the
            // configuration logic itself is the shared ConfigurationBusinessLogicBase.
            RegisterConfigurationBusinessLogic<EnsiteAir460MetadataRepository, ConfigurationBusinessLogicBase>(unityContainer);
        }

        /// <summary>
        /// A new, empty program takes the speed layout the user chose.
        /// </summary>
        protected override ProgramConfigurationModel NewProgramConfiguration(MaxDiscreteSpeeds maxDiscreteSpeeds) => new EnsiteAir460ConfigurationModel(maxDiscreteSpeeds);

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnsiteAir460 userMemory)
        {
            // Pairs the memory image with a configuration model decoded from it, using the image's
            // own speed layout.
            return new MotorProgramModel(userMemory, new EnsiteAir460ConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        protected override EnsiteAir460MotorProgramViewModel NewProgramViewModel(MotorProgramModel programModel, bool isEditMode, bool loadFromMotor)
        {
            return new EnsiteAir460MotorProgramViewModel(programModel, _configurationBusinessLogic, InteractivityService, SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// The product type is passed to the shared ConfigurationView, so it can show this motor's
        /// settings.
        /// </summary>
        protected override object NewConfigurationView(EnsiteAir460MotorProgramViewModel viewModel) => new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.EnsiteAir460);

        protected override LabEditorViewModel NewLabEditorViewModel() => new LabEditorViewModel(Logger, InteractivityService);

        /// <summary>
        /// The cast succeeds only if MotorProgramService implements
        /// IEnsiteAir460MotorProgramService; otherwise it throws InvalidCastException. A null
        /// application yields null without any file being read.
        /// </summary>
        protected override MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => ((IEnsiteAir460MotorProgramService)MotorProgramService).GetApplicationSpeed(application);
    }
}
