/*
 * Plugs the Eon motor model into the shared motor program module base. It registers the model's
 * services in the Unity container and builds the Eon memory image for sending. It also filters and
 * validates programs, but only for events about its own motor type, whose identifier is 0. Most
 * handlers call the base class first and stop if the base has already marked the event handled.
 * The Eon service is resolved once in the constructor and cast to IEonMotorProgramService wherever
 * Eon-only operations are needed. The configuration model returned by each program filter is
 * cached and passed into the next filter call.
 */
using System;
using System.Reflection;
using Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure;
using DorsaTra.Motors.Eon.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Models;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Motors.Eon.Infrastructure.Helpers;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Constants = DorsaTra.Motors.Eon.Infrastructure.Constants;

namespace DorsaTra.Motors.Eon
{
    /// <summary>
    ///     The module definition for the Eon Motor Program module.
    /// </summary>
    [Module(ModuleName = @"EonMotorProgramModule")]
    public class EonMotorProgramModule : MotorProgramModuleBase<
        // Configuration Model.
        EonConfigurationModel,
        // Cross Programming Converter,
        CrossProgrammingConverterBase,
        // Main View Model.
        MotorProgramViewModel,
        // User Memory.
        UserMemoryEon,
        // View Model
        ConfigurationViewModelBase,
        // Secondary User Memory
        SecondaryUserMemoryEon>
    {
        #region Fields

        /// <summary>
        /// Starts null; each FilterPrograms call receives the current value, and the model it
        /// returns replaces it.
        /// </summary>
        private EonConfigurationModel _configurationModel;

        #endregion

        #region Constructors

        /// <summary>
        ///     The default class constructor.
        /// </summary>
        /// <param name="navigationService">
        ///     The system's navigation service.
        /// </param>
        /// <param name="communicationService">
        ///     The module communication service.
        /// </param>
        /// <param name="moduleTracker">
        ///     The system module tracker service.
        /// </param>
        /// <param name="commManager">
        ///     The system communication manager.
        /// </param>
        /// <param name="interactivityService">
        ///     The system interactivity service.
        /// </param>
        public EonMotorProgramModule(
            INavigationService navigationService,
            ICommunicationService communicationService,
            IModuleTracker moduleTracker,
            ICommManager commManager,
            IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger,
            IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base(@"EonMotorProgramModule",
                0,
                navigationService,
                communicationService,
                moduleTracker,
                commManager,
                interactivityService,
                sharedVariablesService,
                logger,
                applicationSettingsService,
                licenseProvider,
                Constants.BLAK_BOX_TYPE)
        {
            // Setup the motor type.
            MotorType = new MotorType
            {
                TypeIdentifier = 0,
                Title = @"Eon",
                DefinitionFile = @"vEE5P0Def.bin1",
                SecondaryMemoryDefinitionFile = "sEE_Type1_Def.bin1",
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };
            // Resolved once, so IEonMotorProgramService must already be resolvable when the module
            // is constructed. Later handlers cast this instance to IEonMotorProgramService to
            // reach FilterPrograms and ApplicationIsValid.
            MotorProgramService = ServiceLocator.Current.GetInstance<IEonMotorProgramService>();
        }



        #endregion

        #region Methods

        /// <summary>
        ///     The event handler that handles the OutputMotorMemoryService event.
        /// </summary>
        /// <param name="args">
        ///     The event arguments.
        /// </param>
        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            // The base class gets the first chance at the event; if it claims the event, this
            // module does nothing further.
            base.HandleOnOutputMotorMemoryService(args);
            if (args.Handled) return;

            Logger.Info(LogTypes.ApplicationTracking, "EonMotorProgramModule", "EonMotorProgramModule::HandleOnOutputMotorMemoryService", "");

            // Requests for other product types are left unhandled so another module can respond.
            if (args.MotorProductType != ProductTypes.Eon) return;

            // Yes - block all other handlers from responding to this event.
            args.Handled = true;

            // A fresh memory image keeps its default map type unless the event supplies one.
            var memory = new UserMemoryEon();

            // A value of -1 means the caller supplied no primary memory type, so the default
            // stays.
            if (args.PrimaryMemoryType != -1) memory.MemoryMapType = args.PrimaryMemoryType;

            // Ask the base class to generate the memory output string.
            var memoryOutput = GenerateMemoryOutput(
                MemoryMapHelper.GetUserMemoryMap(), memory, MemoryMapHelper.GetSecondaryMemoryMap(),
                new SecondaryUserMemoryEon(MemoryMapHelper.GetSecondaryMemoryMap(),
                    SecondaryMemoryReadType.OutputMotorMemory)
            );

            // The pending notification is hidden before sending, and its ID is then reset to -1 so
            // the args no longer refer to a closed notification.
            InteractivityService.HideNotification(args.NotificationID);

            args.NotificationID = -1;

            // Ask the base class to take it from here.
            TriggerMemoryDataSending(args, memoryOutput);
        }
        /// <summary>
        /// Maps IMotorProgramService (under the product type's name) to the Eon service type before base initialization runs, so
        /// the mapping already exists while the base initializes.
        /// </summary>
        protected override void OnInitialization()
        {
            Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IUnityContainer>()
                .RegisterType(typeof(IMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>), _productTypeName);
            base.OnInitialization();
        }


        /// <summary>
        /// Handles the OnUpdateProgramsList event. 
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);
            // Same pattern as the other handlers: the module steps aside once the base has handled
            // the event.
            if ( args.Handled) return;
            // Read-motor-data path: runs only when a type ID is supplied and equals 0. The filter
            // also receives GetDataRecoveryInfo. The early return keeps the connected-motor branch
            // below from filtering a second time.
            if (args.ReadMotorData && null != args.MotorTypeId && MotorType.TypeIdentifier == args.MotorTypeId)
            {

                // The service must implement IEonMotorProgramService here, because the result of
                // the 'as' cast is used directly.
                _configurationModel = (MotorProgramService as IEonMotorProgramService).FilterPrograms(args,_configurationModel,GetDataRecoveryInfo);
                return;

            }

            // With no connected motor, the null-conditional gives null, the comparison is false,
            // and the cached model is left unchanged.
            if (((int?)SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier) == MotorType.TypeIdentifier)
            {
                _configurationModel = (MotorProgramService as IEonMotorProgramService).FilterPrograms(args, _configurationModel);
            }
        }

        /// <summary>
        ///     The event handler that handles the FactoryProgrammerSelectedProgramChanged event.
        /// </summary>
        /// <param name="args">
        ///     The event arguments.
        /// </param>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(
            FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);
            if (args.Handled) return;
            // ExtractProgramData fills this local model by reference; it is not copied into
            // _configurationModel.
            EonConfigurationModel model = null;
            ExtractProgramData(args, ref model);
        }

        /// <summary>
        ///     Initializes the MotorProgramModel instance. This implementaiton creates and returns an
        ///     Eon configuration model as the MotorProgramModel's Configuration member.
        /// </summary>
        /// <param name="userMemory">
        ///     The user memory.
        /// </param>
        /// <returns>
        ///     Motor Program Model
        /// </returns>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryEon userMemory)
        {
            // The same user memory instance backs both the Eon configuration model and the
            // returned program model.
            var programModel = new EonConfigurationModel(userMemory);

            return new MotorProgramModel(userMemory, programModel);
        }

        /// <summary>
        ///     This method allows a module to register its dependencies into the DI container, instead of
        ///     just letting it auto-resolve.
        /// </summary>
        #region DependenciesSetup
        protected override void DependenciesSetup()
        {
            // Base registrations come first. IEonMotorProgramService is then mapped with Unity's
            // default transient lifetime. Finally, every class in the assembly containing
            // BusinessLogicBase is registered by convention against its matching interface (Foo to
            // IFoo), unnamed, as a container-controlled singleton.
            base.DependenciesSetup();
            Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IUnityContainer>()
                .RegisterType(typeof(IEonMotorProgramService), typeof(EonMotorProgramService<UserMemoryEon, SecondaryUserMemoryEon>))
                .RegisterTypes(
                    AllClasses.FromAssemblies(typeof(BusinessLogicBase).Assembly),
                    WithMappings.FromMatchingInterface,
                    WithName.Default,
                    WithLifetime.ContainerControlled
                );
            

        }
        #endregion
        #region OnReadFromMotor

        /// <summary>
        ///     When overriden in a derived class, this method defines the implementation for reading
        ///     data out of a motor.
        /// </summary>
        /// <param name="args">
        ///     The event arguments.
        /// </param>
        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // The event is marked handled before logging, so no other handler attempts the read.
            // No data is read; an error naming the product type is logged instead.
            args.Handled = true;

            Logger.Error(
                LogTypes.Error,
                ModuleName,
                $"Reading program data from '{EnumUtils<ProductTypes>.GetDescription((ProductTypes)MotorType.TypeIdentifier)}' is not supported at this time.",
                ""
            );
        }


        #endregion OnReadFromMotor
        #region Factory Programmer Module Integration

        /// <summary>
        ///     Determines the conditions that must be met in order for this module to handle the programming of the motor
        ///     type currently being programmed.
        /// </summary>
        /// <param name="args">
        ///     The event arguments.
        /// </param>
        /// <returns>
        ///     True if this module can handle the requested motor type; false otherwise.
        /// </returns>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // Both the connected motor and the program file must carry identifier 0. For example,
            // motor 0 with file 0 returns true, while motor 0 with file 3 returns false.
            if (args.MotorTypeIdentifier == 0 && args.MotorTypeIdentifier == args.FileMotorTypeIdentifier)
                return true;

            return false;
        }

        #endregion Factory Programmer Module Integration
        #region OnMotorProgramLoading/HandleOnMotorApplicationLoading
        /// <summary>
        /// Handler method for the OnMotorProgramLoading event.
        /// </summary>
        /// <param name="args">The event arguments.</param>  
        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            // Events for other motor types are ignored.
            if (args.MotorTypeId != MotorTypeIdentifier) return;

            // The service checks the program name against the application path.
            bool isValid = MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName);

            // Cancel is only ever set to true, never cleared, so a cancellation made by another
            // handler is preserved.
            if (!isValid) args.Cancel = true;
        }

        /// <summary>
        /// Handler method for the OnMotorApplicationLoading event.
        /// </summary>
        /// <param name="args">The event arguments.</param>  
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            // Only applications targeting this motor type are checked.
            if (args.MotorTypeId != MotorTypeIdentifier) return;

            // Validation uses the application's file path alone.
            bool isValid = ((IEonMotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath);

            // As with programs, a valid result leaves Cancel untouched rather than resetting it.
            if (!isValid) args.Cancel = true;
        }

        /// <summary>
        /// Handles the OnApplicationListMotorTypeAdded event. This currently handles testing
        /// for the Eon module only.
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            // If the event carries no motor type, the null-conditional yields null, which never
            // equals the identifier, so the handler returns.
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) return;

            // What data template do we use?
            if (args.RegionManager == null)
            {
                // The tree-node template key is assigned only when no region manager is supplied;
                // otherwise the key is left as the caller set it.
                args.ItemTemplateKey = "MotorTypeTreeNode";
            }
        }
        #endregion OnMotorProgramLoading/HandleOnMotorApplicationLoading


        #endregion
    }
}
