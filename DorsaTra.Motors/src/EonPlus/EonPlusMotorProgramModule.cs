/*
 * Plugs the EON+ motor into the shared motor program module base, as the Bootstrapper adds it
 * (ConfigureModuleCatalogPerLicense). The base registers the motor type only when the licence
 * supports application and program functions for EON+. DependenciesSetup registers the EON+
 * program service, configuration logic (EON+ metadata), development-unit descriptor and the
 * development-unit view models by the product type's name, as the EonC module does. The handlers
 * act only on events about this motor type.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.DataAccess;
using DorsaTra.Motors.EonPlus.Infrastructure;
using DorsaTra.Motors.EonPlus.Infrastructure.Interfaces;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels.DevUnit;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using Constants = DorsaTra.Motors.EonPlus.Infrastructure.Constants;

namespace DorsaTra.Motors.EonPlus
{
    /// <summary>
    /// The same Constants.ModuleName goes to the Prism Module attribute and to the base
    /// constructor, so the catalog entry and the name the base works with match.
    /// </summary>
    [Module(ModuleName = Constants.ModuleName)]
    public class EonPlusMotorProgramModule : MotorProgramModuleBase<EonPlusConfigurationModel, CrossProgrammingConverterBase,
        EonPlusMotorProgramViewModel, UserMemoryEonPlus, EonPlusConfigurationViewModel, SecondaryUserMemory5P0>
    {
        /// <summary>
        /// Every service is handed straight to the base. The motor type identifier and black box
        /// type are cast to int here, and the same constants are reused below for MotorType.
        /// </summary>
        public EonPlusMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService,
            IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
            : base(Constants.ModuleName, (int)Constants.MotorTypeIdentifier, navigationService, communicationService, moduleTracker, commManager,
                interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, (int)Constants.BlakBoxType)
        {
            // Describes this motor to the base using the identifier, definition files and black
            // box type passed above. BlaKBoxType is cast to byte rather than int.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)Constants.MotorTypeIdentifier,
                Title = "EON+",
                DefinitionFile = Constants.DefinitionFile,
                SecondaryMemoryDefinitionFile = Constants.SecondaryDefinitionFile,
                BlaKBoxType = (byte)Constants.BlakBoxType
            };
            // Resolves by _productTypeName, the key DependenciesSetup uses for
            // EonPlusConfigurationBusinessLogic. It relies on a registration under that name
            // existing when this constructor runs.
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
            // Resolves the unnamed registration from DependenciesSetup. The loading handlers below
            // call this instance to validate programs and applications.
            MotorProgramService = ServiceLocator.Current.GetInstance<IEonPlusMotorProgramService>();
        }

        /// <summary>
        /// Registers the EON+ implementations after the base setup, named by the product type so
        /// that code resolving by that name (view models, development unit) gets the EON+ ones.
        /// </summary>
        protected override void DependenciesSetup()
        {
            // The base registrations come first, so these EON+ registrations are made after them.
            base.DependenciesSetup();
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // Without a lifetime manager Unity creates a new instance on each resolve. The
            // module's MotorProgramService and the instances captured for the view models below
            // are therefore separate objects.
            container.RegisterType<IEonPlusMotorProgramService, EonPlusMotorProgramService>();
            // The same class is registered by name under two more interfaces, so code resolving by
            // the product type name gets EON+ behaviour.
            container.RegisterType<IMotorProgramService, EonPlusMotorProgramService>(_productTypeName);
            container.RegisterType<IMotorPWMSupport, EonPlusMotorProgramService>(_productTypeName);
            container.RegisterType<IDevUnitDescriptor, EonPlusDevUnitBusinessLogic>(_productTypeName);
            container.RegisterType<IMetadataRepository, EonPlusMetadataRepository>(_productTypeName);
            // Chooses the three-argument constructor. The ResolvedParameter builds the concrete
            // EonPlusMetadataRepository on each resolve, while the licence provider and logger are
            // resolved once, here, and reused for every instance.
            container.RegisterType<IConfigurationBusinessLogic, EonPlusConfigurationBusinessLogic>(_productTypeName, new InjectionConstructor(
                new ResolvedParameter<EonPlusMetadataRepository>(), container.Resolve<ILicenseProvider>(), container.Resolve<IAppLogger>()));

            // One shared model for the development-unit, summary and graph view models.
            container.RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());
            // Every container.Resolve argument runs now, at registration, not when the view model
            // is created. This line must follow the shared model and the named descriptor,
            // configuration and PWM registrations above. Every later resolve of
            // DevUnitContentViewModelBase by this name receives these same captured instances.
            container.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>(_productTypeName, new InjectionConstructor(
                container.Resolve<IAppLogger>(),
                container.Resolve<ICommunicationService>(),
                container.Resolve<IConfigurationBusinessLogic>(_productTypeName),
                container.Resolve<INavigationService>(),
                container.Resolve<IInteractivityService>(),
                container.Resolve<ICommManager>(),
                container.Resolve<ISharedVariablesService>(),
                container.Resolve<IApplicationSettingsServiceBase>(),
                container.Resolve<IDevUnitDescriptor>(_productTypeName),
                container.Resolve<IMiscellaneous>(),
                container.Resolve<IHelpService>(),
                container.Resolve<IEonPlusMotorProgramService>(),
                container.Resolve<DevelopmentUnitAndAnalyzerSharedModel>(),
                container.Resolve<IMotorPWMSupport>(_productTypeName)));
            // Uses the same capture-at-registration pattern. Because the shared model is
            // registered with ContainerControlledLifetimeManager, this view model and the
            // development-unit one receive the same instance.
            container.RegisterType<ProgramSummaryViewModelBase, EonPlusProgramSummaryViewModel>(_productTypeName, new InjectionConstructor(
                container.Resolve<IConfigurationBusinessLogic>(_productTypeName),
                container.Resolve<IApplicationSettingsServiceBase>(),
                container.Resolve<IEonPlusMotorProgramService>(),
                container.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));
            // The graph needs only the shared model, which is the same container-wide instance
            // given to the two view models above.
            container.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(_productTypeName, new InjectionConstructor(
                container.Resolve<DevelopmentUnitAndAnalyzerSharedModel>()));
        }

        /// <summary>
        /// Wraps the memory in an EON+ configuration model; model and configuration share it.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryEonPlus userMemory)
        {
            return new MotorProgramModel(userMemory, new EonPlusConfigurationModel(userMemory));
        }

        /// <summary>
        /// The base handles the event first. If it marks the args as handled, nothing more happens
        /// here.
        /// </summary>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);
            if (args.Handled) return;
            EonPlusConfigurationModel model = null;
            // Otherwise ExtractProgramData from the base is called with a null model passed by
            // ref, and the model is not used afterwards in this method.
            ExtractProgramData(args, ref model);
        }

        /// <summary>
        /// Only programs of this motor type go to a connected EON+ motor.
        /// </summary>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // Both the connected motor and the program file must carry this motor's identifier. A
            // file of this type bound for a different motor type is left to another module.
            return args.MotorTypeIdentifier == MotorTypeIdentifier && args.FileMotorTypeIdentifier == MotorTypeIdentifier;
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            // Events for other motor types return at once, so each motor module validates only its
            // own programs.
            if (args.MotorTypeId != MotorTypeIdentifier) return;
            // This only ever sets Cancel to true. A cancel already set by another handler is never
            // cleared here.
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName)) args.Cancel = true;
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            // The same filter as program loading is applied. Only the application file path is
            // checked by the service.
            if (args.MotorTypeId != MotorTypeIdentifier) return;
            if (!MotorProgramService.ApplicationIsValid(args.Application.FilePath)) args.Cancel = true;
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            // With a null MotorType the conditional access yields null, which never equals the
            // identifier, so the event is ignored.
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) return;
            // The default template key is applied only when no region manager is supplied.
            // Otherwise the key is left as the event carried it.
            if (args.RegionManager == null) args.ItemTemplateKey = Constants.DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY;
        }
    }
}
