/*
 * Connects the shared motor-program framework to the MELVAVEL 142R II 460 motor type, in the shape
 * of the Outdoor460 module whose screens, memory and service it builds on. It registers this type's
 * services and view models in the Unity container under the product-type name and answers the
 * application-wide events for this motor type: new programs (five or nine speeds, as the licence
 * and the application allow), loading programs and applications, the motor-type tree node and the
 * factory-programmer check (the shared parts from EnsiteFamilyMotorProgramModuleBase). Each program
 * opens in the Outdoor460 configuration screen through the MELVAVEL142RII460MotorProgramViewModel.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Motors.Ensite;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic;
using DorsaTra.Motors.MELVAVEL142RII460.CrossProgramming;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.ViewModels;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.CrossProgramming;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Models.DevUnit;
using DorsaTra.Motors.Outdoor460.ViewModels;
using DorsaTra.Motors.Outdoor460.ViewModels.DevUnit;
using DorsaTra.Motors.Outdoor460.Views;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using DevUnitContentViewModel = DorsaTra.Motors.MELVAVEL142RII460.ViewModels.DevUnit.DevUnitContentViewModel;
using Resource = DorsaTra.Modules.MotorProgram.Resource;

namespace DorsaTra.Motors.MELVAVEL142RII460
{
    /// <summary>
    /// Closes the base module's generic slots with this motor's configuration model,
    /// cross-programming converter, program view model, user memory types and the Outdoor460
    /// configuration view model it shares.
    /// </summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class MELVAVEL142RII460MotorProgramModule
       : EnsiteFamilyMotorProgramModuleBase<MELVAVEL142RII460ConfigurationModel, MELVAVEL142RII460CrossProgrammingConverter,
            MELVAVEL142RII460MotorProgramViewModel, UserMemoryMELVAVEL142RII460, Outdoor460ConfigurationViewModel, SecondaryUserMemoryOutdoor460>
    {
        /// <summary>
        /// Used as the module name in the error log entries written by LogProgramViewError.
        /// </summary>
        private const string LOGGING_MODULE_NAME = "MELVAVEL142RII460 Motor Program";
        /// <summary>
        /// Handed to the base constructor as the motor-type title, next to the identifier and
        /// definition file names taken from Constants.
        /// </summary>
        private const string MOTOR_TYPE_TITLE = "142R II 460";

        /// <summary>
        /// Passes this type's fixed identity to the base along with a factory delegate for the
        /// program service. The delegate looks up IECM142RII460MotorProgramService in the service
        /// locator only when it is called. At that point it returns the type that DependenciesSetup
        /// registers for that interface.
        /// </summary>
        public MELVAVEL142RII460MotorProgramModule(INavigationService navigationService,
            ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager,
            IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
            : base(Constants.MODULE_NAME, Constants.MOTOR_TYPE_IDENTIFIER, MOTOR_TYPE_TITLE, Constants.MOTOR_TYPE_DEFINITION_FILE,
                  Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE, Constants.BLAK_BOX_TYPE, false,
                  () => ServiceLocator.Current.GetInstance<IECM142RII460MotorProgramService>(),
                  navigationService, communicationService, moduleTracker, commManager, interactivityService,
                  sharedVariablesService, logger, applicationSettingsService, licenseProvider)
        {
        }

        /// <summary>
        /// Casts the base's MotorProgramService to this type's interface. The cast throws
        /// InvalidCastException if the base holds a service of another type, so every member that
        /// uses Service depends on the factory delegate given to the base.
        /// </summary>
        private IECM142RII460MotorProgramService Service => (IECM142RII460MotorProgramService)MotorProgramService;

        protected override string MultipleSpeedsItemTemplateKey => Constants.MOTOR_TYPE_MULTIPLE_SPEEDS_ITEM_TEMPLATE_KEY;

        /// <summary>
        /// Forwards to the program service, which reads the application's speed count. The nullable
        /// result is passed back unchanged.
        /// </summary>
        protected override MaxDiscreteSpeeds? GetApplicationSpeed(MotorApplicationInformation application) => Service.GetApplicationSpeed(application);

        protected override void HandleOnApplicationListContextMenuItemClicked(ApplicationListContextMenuItemClickedEventArgs args)
        {
            // The base handler runs for every click, including clicks for other motor types. Only
            // the code after the type check below belongs to this module.
            base.HandleOnApplicationListContextMenuItemClicked(args);

            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
            {
                return;
            }

            // This is the default speed count: 9 when the licence allows nine-speed mode for this
            // product type, otherwise 5. Example: with nine-speed support the plain
            // new-application item opens a 9-speed program, and without it a 5-speed one.
            int maxDiscreteSpeedCount = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.MELVAVEL142RII460) ? 9 : 5;

            // A menu item id that matches none of the four cases does nothing here beyond the base
            // handling.
            switch (args.ContextMenuItemId)
            {
                // The generic item follows the licence-derived count. The two explicit items below
                // fix 5 or 9 speeds no matter what the licence allows.
                case Constants.NEW_APPLICATION:
                    OpenNewProgram(args.MotorType, args.MotorApplication, maxDiscreteSpeedCount);
                    break;
                case Constants.NEW_APPLICATION_5_SPEEDS:
                    OpenNewProgram(args.MotorType, args.MotorApplication, 5);
                    break;
                case Constants.NEW_APPLICATION_9_SPEEDS:
                    OpenNewProgram(args.MotorType, args.MotorApplication, 9);
                    break;
                case Constants.NEW_PROGRAM:
                    // A new program under an existing application takes the speed count the
                    // service reads from the application's file. If the service returns null, the
                    // licence default from above is kept. Otherwise the enum's numeric value
                    // becomes the count passed on.
                    MaxDiscreteSpeeds? maxDiscreteSpeeds = Service.GetApplicationSpeed(args.MotorApplication.FilePath);
                    if (maxDiscreteSpeeds.HasValue)
                    {
                        maxDiscreteSpeedCount = (int)maxDiscreteSpeeds.Value;
                    }

                    OpenNewProgram(args.MotorType, args.MotorApplication, maxDiscreteSpeedCount);
                    break;
            }
        }

        protected override void HandleOnProgramCanMoveValidation(ProgramCanMoveValidationEventArgs args)
        {
            // The base handler runs first. For this motor type its answer is then overwritten
            // below.
            base.HandleOnProgramCanMoveValidation(args);
            // A program of another motor type keeps the base handler's answer.
            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
                return;

            // For this type the service's verdict replaces whatever the base handler set, whether
            // it was true or false.
            args.CanMove = Service.ProgramCanMoveValidation(args.ProgramInformation, args.ApplicationName);
        }

        /// <summary>
        /// Builds an empty configuration for a brand-new program with the chosen speed count.
        /// </summary>
        protected override ProgramConfigurationModel NewProgramConfiguration(MaxDiscreteSpeeds maxDiscreteSpeeds) => new MELVAVEL142RII460ConfigurationModel(maxDiscreteSpeeds);

        /// <summary>
        /// A program read from a motor takes the motor's discrete-speed count.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryMELVAVEL142RII460 userMemory)
        {
            // The same userMemory object is given both to the program model and to its
            // configuration.
            return new MotorProgramModel(userMemory, new MELVAVEL142RII460ConfigurationModel(userMemory, userMemory.MaxDiscreteSpeeds));
        }

        /// <summary>
        /// With a Bluetooth box or a direct link the file's motor type decides; otherwise the
        /// connected motor must be of this type and the file of this type or a cross-programming
        /// type.
        /// </summary>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // Both interface checks read the currently selected interface. Example: with a
            // Bluetooth box, a connected motor of another type and a file of this type, the method
            // returns true here. A file of an unsupported type falls through to the motor-type
            // rules below.
            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.BlueToothBox ||
                ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.PcToMotor)
            {
                if (args.FileMotorTypeIdentifier == MotorTypeIdentifier ||
                    MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))
                {
                    return true;
                }
            }

            // With any other interface, or for a file rejected above, the connected motor must be
            // of this type.
            if (args.MotorTypeIdentifier != MotorTypeIdentifier)
            {
                return false;
            }

            // The file check repeats the one above. So under the Bluetooth box or the direct link,
            // reaching this line always gives false.
            return args.MotorTypeIdentifier == args.FileMotorTypeIdentifier ||
                   MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier);
        }

        protected override MELVAVEL142RII460MotorProgramViewModel NewProgramViewModel(MotorProgramModel programModel, bool isEditMode, bool loadFromMotor)
        {
            // The interactivity service is fetched from the locator here, while the module's other
            // services come from its own properties. The edit-mode and load-from-motor flags pass
            // through unchanged.
            return new MELVAVEL142RII460MotorProgramViewModel(programModel, _configurationBusinessLogic, ServiceLocator.Current.GetInstance<IInteractivityService>(),
                SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// The lab editor reuses the Outdoor460 view model with the module's logger and
        /// interactivity service.
        /// </summary>
        protected override LabEditorViewModel NewLabEditorViewModel() => new Outdoor460LabEditorViewModel(Logger, InteractivityService);

        /// <summary>
        /// The configuration view binds to the program view model's ConfigurationViewModel and
        /// receives the product type.
        /// </summary>
        protected override object NewConfigurationView(MELVAVEL142RII460MotorProgramViewModel viewModel) => new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.MELVAVEL142RII460);

        /// <summary>
        /// As on the Outdoor460 screens: a program that is not edited gets a generated name (no dirty
        /// flag is set here), and each kind of failure is logged with its own message.
        /// </summary>
        protected override void SetHeaderOrDirty(MotorProgramViewModel viewModel, bool isEditMode, bool? isDirty)
        {
            if (!isEditMode)
            {
                viewModel.Header = GetNewApplicationName();
            }
        }

        protected override void LogProgramViewError(Exception exception)
        {
            // Chooses the message by type test, checking CorruptedMetadataException first, then
            // CorruptedFileException. Any other exception gets the general load-failure message. A
            // subclass of either matched type gets that type's message, because "is" also matches
            // derived types.
            var message = exception is CorruptedMetadataException ? Resource.Msg_InvalidMetadataXml
                : exception is CorruptedFileException ? Resource.Msg_InvalidProgramXml : Resource.Msg_UnableToLoadProgramData;
            // Logs the exception together with the chosen message under the motor-program log
            // type.
            Logger.Error(LogTypes.MotorProgram, LOGGING_MODULE_NAME, message, exception, "");
        }

        /// <summary>
        /// Registers this motor's services and view models under its product-type name: its program
        /// service, configuration logic over the Outdoor460 metadata, the Outdoor460 converter its
        /// service resolves, and its development-unit screen with the Outdoor460 dev-unit pieces.
        /// </summary>
        protected override void DependenciesSetup()
        {
            // The base registrations come first. A registration below for the same type and name
            // therefore replaces the base's mapping in the container.
            base.DependenciesSetup();

            IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // The label editor, user memory service and Outdoor460 converter are registered
            // without a name, so they become the default mappings for those interfaces. The
            // descriptor on the next line is keyed by _productTypeName.
            container.RegisterType(typeof(ILabelEditorService), typeof(LabelEditorService));
            container.RegisterType(typeof(IDevUnitDescriptor), typeof(DevUnitBusinessLogic), _productTypeName);
            container.RegisterType(typeof(IUserMemoryService), typeof(UserMemoryService));
            // Closes the program service over this motor's user memory and the Outdoor460
            // secondary memory. The factory delegate passed to the base resolves this mapping.
            container.RegisterType<IECM142RII460MotorProgramService, MELVAVEL142RII460MotorProgramService<UserMemoryMELVAVEL142RII460, SecondaryUserMemoryOutdoor460>>();
            container.RegisterType(typeof(IOutdoor460CrossProgrammingConverter), typeof(Outdoor460CrossProgrammingConverter));
            RegisterConfigurationBusinessLogic<Outdoor460MetadataRepository, MELVAVEL142RII460ConfigurationBusinessLogic>(container);

            // Container-controlled lifetime makes the shared model a singleton. The three
            // view-model registrations below, and any later resolves, receive the same instance.
            container.RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());

            // This resolve comes after the registrations above, so whichever of them the service
            // depends on are already in place. The cast throws if the registered service does not
            // implement the Outdoor460 interface. This single instance is injected into both
            // view-model registrations below.
            var service = (IOutdoor460MotorProgramService)ServiceLocator.Current.GetInstance<IECM142RII460MotorProgramService>();

            // InjectionConstructor captures values resolved now, during setup. Every
            // DevUnitContentViewModel built for this product type therefore receives these same
            // objects rather than freshly resolved ones. The configuration logic and the
            // descriptor are fetched by _productTypeName, so both must be registered under that
            // name; the descriptor is registered above.
            container.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>(_productTypeName,
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IAppLogger>(),
                    ServiceLocator.Current.GetInstance<ICommunicationService>(),
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName),
                    ServiceLocator.Current.GetInstance<INavigationService>(),
                    ServiceLocator.Current.GetInstance<IInteractivityService>(),
                    ServiceLocator.Current.GetInstance<ICommManager>(),
                    ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IDevUnitDescriptor>(_productTypeName),
                    ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                    ServiceLocator.Current.GetInstance<IUserMemoryService>(),
                    ServiceLocator.Current.GetInstance<IHelpService>(),
                    service,
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // The summary view model uses the Outdoor460 implementation, given the same
            // configuration logic, settings, service instance and shared model as the
            // development-unit screen.
            container.RegisterType<ProgramSummaryViewModelBase, Outdoor460ProgramSummaryViewModel>(_productTypeName,
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    service,
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // The analysis graph takes only the shared model, so it works on the same instance as
            // the two view models above.
            container.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(_productTypeName,
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));
        }
    }
}
