/*
 * Plugs the EnduraProII motor family into the motor-programming host (the module the Bootstrapper
 * adds for ProductTypes.EnduraProII; same shape as the EnsiteAir module). It describes the motor
 * type, registers the EnduraProII program service, the Ensite cross-programming converter the
 * Ensite-based service resolves, and the configuration logic, and opens EnduraProII programs in the
 * Ensite program screens (EnduraProIIMotorProgramViewModel with the Ensite configuration view).
 * The rest is EnsiteFamilyMotorProgramModuleBase's.
 */
namespace DorsaTra.Motors.EnduraProII
{
    using BusinessLogic;
    using Common;
    using DataAccess;
    using Ensite.BusinessLogic;
    using Ensite.CrossProgramming;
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
    /// The generic arguments fix the types the Ensite family base works with: the EnduraProII
    /// configuration and memory image, the Ensite converter, program and configuration view models,
    /// and the Ensite secondary memory. The module name in the attribute is the same constant the
    /// constructor passes on.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class EnduraProIIMotorProgramModule : Ensite.EnsiteFamilyMotorProgramModuleBase<EnduraProIIConfigurationModel, EnsiteCrossProgrammingConverter, EnsiteMotorProgramViewModel, UserMemoryEnduraProII, ConfigurationViewModel, SecondaryUserMemoryEnsite>
    {
        /// <summary>
        /// The program service is handed over as a factory, so it is only resolved when the base
        /// calls it, after DependenciesSetup has registered IEnduraProIIMotorProgramService.
        /// </summary>
        public EnduraProIIMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, Constants.MOTOR_TYPE_IDENTIFIER, Constants.MOTOR_TYPE_TITLE, Constants.MOTOR_TYPE_DEFINITION_FILE, Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, Constants.BLAK_BOX_TYPE, true,
                  () => ServiceLocator.Current.GetInstance<IEnduraProIIMotorProgramService>(),
                  navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider)
        {
        }

        protected override void DependenciesSetup()
        {
            // The base setup runs first, and the registrations below are added after whatever it
            // registers.
            base.DependenciesSetup();

            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // Registering with no lifetime manager gives Unity's transient default, so each
            // resolve, including each call of the constructor's factory, builds a new service.
            unityContainer.RegisterType<IEnduraProIIMotorProgramService, EnduraProIIMotorProgramService<UserMemoryEnduraProII, SecondaryUserMemoryEnsite>>();
            // The Ensite service's CrossProgramingConverter property resolves this interface on
            // every access, so this mapping must be in place before a conversion runs.
            unityContainer.RegisterType<IEnsiteCrossProgrammingConverter, EnsiteCrossProgrammingConverter>();
            // Pairs the EnduraProII metadata source with its configuration logic in one call
            // through the base helper.
            RegisterConfigurationBusinessLogic<EnduraProIIMetadataRepository, EnduraProIIConfigurationBusinessLogic>(unityContainer);
        }

        /// <summary>
        /// With no memory image, the configuration model builds its own image for the requested
        /// speed count and stamps it with the model's Guid.
        /// </summary>
        protected override ProgramConfigurationModel NewProgramConfiguration(MaxDiscreteSpeeds maxDiscreteSpeeds) => new EnduraProIIConfigurationModel(maxDiscreteSpeeds);

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnduraProII userMemory)
        {
            // The speed count is read from the loaded image, so the configuration keeps that
            // image's layout. Because the image is not null, the model does not build a new one,
            // and a null image would throw here.
            return new MotorProgramModel(userMemory, new EnduraProIIConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        protected override EnsiteMotorProgramViewModel NewProgramViewModel(MotorProgramModel programModel, bool isEditMode, bool loadFromMotor)
        {
            // The declared return type is the Ensite view model, but the EnduraProII subclass is
            // returned so that its constructor swaps in the EnduraProII configuration child and
            // service. loadFromMotor goes to the view model's last parameter.
            return new EnduraProIIMotorProgramViewModel(programModel, _configurationBusinessLogic, InteractivityService, SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Builds the view from the child the EnduraProII view model set in its constructor, not
        /// the one the Ensite base created, and tags it with the EnduraProII product type.
        /// </summary>
        protected override object NewConfigurationView(EnsiteMotorProgramViewModel viewModel) => new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.EnduraProII);
    }
}
