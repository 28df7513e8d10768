/*
 * Plugs the EnsiteAir motor family into the motor-programming host (the module the Bootstrapper
 * adds for ProductTypes.EnsiteAir). It describes the motor type, registers the EnsiteAir program
 * service, cross-programming converter and configuration logic, and opens EnsiteAir programs in
 * the Ensite program screens (EnsiteAirMotorProgramViewModel with the Ensite configuration view).
 * The rest is EnsiteFamilyMotorProgramModuleBase's; reading, writing, BlaKBox and the other motor
 * events come from MotorProgramModuleBase, filtered by this module's motor type identifier.
 */
namespace DorsaTra.Motors.EnsiteAir
{
    using BusinessLogic;
    using Common;
    using CrossProgramming;
    using DataAccess;
    using Ensite.Infrastructure.Models;
    using Ensite.ViewModels;
    using Ensite.Views;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Models;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;
    using Modules.MotorProgram.Infrastructure.Models;
    using Prism.Modularity;
    using Shared.Communication.SerialBox.Interfaces;
    using Shared.Interactivity.Interfaces;
    using Shared.Licensing.Interfaces;
    using Shared.Modularity.Interfaces;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.Navigation.Interfaces;
    using Utilities.Logging.Interfaces;
    using ViewModels;

    /// <summary>
    /// The attribute and the base constructor both use Constants.MODULE_NAME, so Prism and the base
    /// class know the module by the same name.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class EnsiteAirMotorProgramModule : Ensite.EnsiteFamilyMotorProgramModuleBase<EnsiteAirConfigurationModel, EnsiteAirCrossProgrammingConverter, EnsiteMotorProgramViewModel, UserMemoryEnsiteAir, ConfigurationViewModel, SecondaryUserMemoryEnsite>
    {
        /// <summary>
        /// The lambda resolves the program service only when the base calls it. It finds the
        /// mapping from DependenciesSetup only if that setup has already run.
        /// </summary>
        public EnsiteAirMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, Constants.MOTOR_TYPE_IDENTIFIER, Resources.MotorTypeTitle, Constants.MOTOR_TYPE_DEFINITION_FILE, Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, Constants.BLAK_BOX_TYPE, true,
                  () => ServiceLocator.Current.GetInstance<IEnsiteAirMotorProgramService>(),
                  navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider)
        {
        }

        protected override string LoggingModuleName => Resources.LOGGING_MODULE_NAME;

        protected override void DependenciesSetup()
        {
            // Base registrations run first. Unity keeps the last mapping for a type, so the lines
            // below replace any base mapping of the same interface.
            base.DependenciesSetup();

            // The container comes from the service locator rather than the constructor, so
            // ServiceLocator.Current must be set before setup.
            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // Registered with no lifetime manager, so Unity builds a new service for each resolve.
            // The service is closed over the EnsiteAir image and the shared Ensite secondary
            // memory.
            unityContainer.RegisterType<IEnsiteAirMotorProgramService, EnsiteAirMotorProgramService<UserMemoryEnsiteAir, SecondaryUserMemoryEnsite>>();
            unityContainer.RegisterType<IEnsiteAirCrossProgrammingConverter, EnsiteAirCrossProgrammingConverter>();
            // Pairs the EnsiteAir metadata repository with the logic that removes unlicensed
            // options from the metadata.
            RegisterConfigurationBusinessLogic<EnsiteAirMetadataRepository, EnsiteAirConfigurationBusinessLogic>(unityContainer);
        }

        /// <summary>
        /// The model is built without memory, so it creates a fresh EnsiteAir image for the
        /// requested speed count.
        /// </summary>
        protected override ProgramConfigurationModel NewProgramConfiguration(MaxDiscreteSpeeds maxDiscreteSpeeds) => new EnsiteAirConfigurationModel(maxDiscreteSpeeds);

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnsiteAir userMemory)
        {
            // The configuration gets the same image and that image's own speed count. Because the
            // image is not null, the configuration model keeps it instead of creating a new one.
            return new MotorProgramModel(userMemory, new EnsiteAirConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        protected override EnsiteMotorProgramViewModel NewProgramViewModel(MotorProgramModel programModel, bool isEditMode, bool loadFromMotor)
        {
            // The EnsiteAir subclass is returned through the Ensite view-model type, using the
            // business logic field held by the base.
            return new EnsiteAirMotorProgramViewModel(programModel, _configurationBusinessLogic, InteractivityService, SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Passing ProductTypes.EnsiteAir makes the view's on-delay licence check apply to this
        /// product. If that check fails, the grid's second row is removed.
        /// </summary>
        protected override object NewConfigurationView(EnsiteMotorProgramViewModel viewModel) => new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.EnsiteAir);
    }
}
