/*
 * Connects the 142R motor type, identified by the number 10, to the shared motor-program module
 * base. The constructor fills in the motor type descriptor and resolves the 142R program service.
 * DependenciesSetup and OnInitialization register that service and the business-logic classes in
 * the Unity container. Most event handlers first let the base class act, then stop if the event is
 * already handled or concerns another motor type. The handlers cover memory output, filtering the
 * program list, validating programs and applications, and tree templates. Reading program data
 * back from the motor is refused with a user-facing error.
 */
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors._142R.BusinessLogic;
using DorsaTra.Motors._142R.Infrastructure;
using DorsaTra.Motors._142R.Infrastructure.Business_Logic;
using DorsaTra.Motors._142R.Infrastructure.Helpers;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors._142R
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class MELVAVEL142RMotorProgramModule : MotorProgramModuleBase<
        MELVAVEL142RConfigurationModel, 
        CrossProgrammingConverterBase, 
        MotorProgramViewModel,
        UserMemory142R,
        ConfigurationViewModelBase,
        SecondaryUserMemory142R>
    {
        /// <summary>
        /// Result of the last FilterPrograms call, passed back in on the next call; null until the
        /// first list update for this motor type.
        /// </summary>
        private MELVAVEL142RConfigurationModel _configurationModel;

        /// <summary>
        /// The service locator call below needs I142RMotorProgramService to be registered already
        /// when this constructor runs.
        /// </summary>
        public MELVAVEL142RMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService,
            IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
			: base(Constants.MODULE_NAME, 10, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, 0)
        {
            // TypeIdentifier 10 must agree with the literal 10 used in HandleOnUpdateProgramsList
            // and CanIHandleThisProgram, or this module stops recognising its own motors.
            MotorType = new MotorType()
            {
                TypeIdentifier = 10,
                Title = "142R",
                DefinitionFile = Infrastructure.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Infrastructure.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            MotorProgramService = ServiceLocator.Current.GetInstance<I142RMotorProgramService>();
        }

        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            base.HandleOnOutputMotorMemoryService(args);

            if (args.Handled)
            {
                return;
            }

            Logger.Info(LogTypes.Trace, nameof(MELVAVEL142RMotorProgramModule), $"{nameof(MELVAVEL142RMotorProgramModule)}::{nameof(HandleOnOutputMotorMemoryService)}", string.Empty);

            // Other product types are left unhandled.
            if (args.MotorProductType != ProductTypes.PRIMARY_142R)
            {
                return;
            }

            // Handled is set before the memory is built, so later handlers that check it skip this
            // event.
            args.Handled = true;
            var userMemory = new UserMemory142R();

            // -1 means no memory map type was requested, so the default from UserMemory142R is
            // kept.
            if (args.PrimaryMemoryType != -1)
            {
                userMemory.MemoryMapType = args.PrimaryMemoryType;
            }

            // The secondary memory is built in Raw read mode from the same secondary map passed
            // alongside it, so the map and its contents line up.
            string memoryContent = GenerateMemoryOutput(
                MemoryMapHelper.GetUserMemoryMap(),
                userMemory,
                MemoryMapHelper.GetSecondaryMemoryMap(),
                new SecondaryUserMemory142R(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Raw));

            // The notification is closed, and its id on the args is cleared to -1, before the
            // memory content is sent on.
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;
            TriggerMemoryDataSending(args, memoryContent);
        }

        protected override void OnInitialization()
        {
            // Registers the 142R service as IMotorProgramService under the _productTypeName name
            // before base initialization runs, so anything the base resolves by that name during
            // initialization finds it.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType<IMotorProgramService, MELVAVEL142RMotorProgramService>(_productTypeName);

            base.OnInitialization();
        }

        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);

            if (args.Handled)
            {
                return;
            }

            // Reading motor data for this type passes GetDataRecoveryInfo to FilterPrograms.
            // Otherwise, if the connected motor is type 10, FilterPrograms gets null instead. If
            // neither holds, _configurationModel keeps its previous value.
            if (args.ReadMotorData && args.MotorTypeId == MotorType.TypeIdentifier)
            {
                _configurationModel = ((I142RMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);
            }
            else if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier == 10)
            {
                _configurationModel = ((I142RMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, null);
            }
        }

        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);

            if (args.Handled)
            {
                return;
            }

            // Starts as null and is passed by ref; whatever ExtractProgramData puts in it is not
            // kept.
            MELVAVEL142RConfigurationModel configurationModel = null;
            ExtractProgramData(args, ref configurationModel);
        }

        protected override MotorProgramModel InitializeProgramModel(UserMemory142R userMemory)
        {
            // The configuration model and the program model wrap the same user memory instance.
            var configurationModel = new MELVAVEL142RConfigurationModel(userMemory);
            return new MotorProgramModel(userMemory, configurationModel);
        }

        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();

            var unity = ServiceLocator.Current.GetInstance<IUnityContainer>();
            unity.RegisterType<I142RMotorProgramService, MELVAVEL142RMotorProgramService>();
            // Maps every class in the BusinessLogicBase assembly to its matching interface,
            // unnamed, with one shared instance per container.
            unity.RegisterTypes(
                AllClasses.FromAssemblies(typeof(BusinessLogicBase).Assembly),
                WithMappings.FromMatchingInterface,
                WithName.Default,
                WithLifetime.ContainerControlled);
        }

        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Handled is set so the read request goes no further. The error text gets the product
            // name by casting TypeIdentifier 10 to ProductTypes.
            args.Handled = true;

            Logger.Error(
                LogTypes.FriendlyError,
                ModuleName,
                $"Reading program data from '{EnumUtils<ProductTypes>.GetDescription((ProductTypes)MotorType.TypeIdentifier)}' is not supported at this time.",
                string.Empty);
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // Both the motor and the program file must be type 10. For example, motor 10 with file
            // 7 returns false.
            return args.MotorTypeIdentifier == 10
                   && args.MotorTypeIdentifier == args.FileMotorTypeIdentifier;
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            // Loading is cancelled only for this motor type, and only when the service rejects the
            // program at that path and name.
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                args.Cancel = true;
            }
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            // The casts route the call to ApplicationIsValid on the IMotorProgramService
            // interface.
            if (!((IMotorProgramService)(I142RMotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            // A null MotorType compares as not equal, so the handler also returns in that case.
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
            {
                return;
            }

            // The template key is set only when no region manager is supplied; the value matches
            // DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY.
            if (args.RegionManager == null)
            {
                args.ItemTemplateKey = "MotorTypeTreeNode";
            }
        }
    }

    // ReSharper disable once InconsistentNaming
    internal static class Constants
    {
        /// <summary>
        /// Used both in the Module attribute and as the module name passed to the base constructor.
        /// </summary>
        public const string MODULE_NAME = "142RProgramModule";

        public const byte BLAK_BOX_TYPE = 0;
        public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";
    }
}
