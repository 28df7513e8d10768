/*
 * Plugs the Endura Pro motor type into the motor program framework by supplying its motor
 * description, container registrations and event handlers, while the shared base class decides
 * when these overrides run. The constructor builds the motor type, copies the cross-programming
 * type list into both the motor type and the motor program service, and subscribes to memory
 * output requests. Most handlers call the base first and stop if it already marked the event
 * handled, then act only for Endura Pro or Endura ids. This is how the module shares events with
 * other motor modules. Requests to read programs from the motor are claimed and logged as
 * unsupported.
 */
namespace DorsaTra.Motors.EnduraPro
{
    using System;
    using Common;
    using Common.Helpers;
    using CrossProgramming;
    using BusinessLogic;
    using Infrastructure.Helpers;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Models;
    using Infrastructure.Models.MotorMemory;
    using Endura.BusinessLogic;
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;
    using Modules.MotorProgram;
    using Modules.MotorProgram.BusinessLogic;
    using Modules.MotorProgram.Interfaces;
    using Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.ViewModels;
    using Prism.Modularity;
    using Shared.Communication.SerialBox.Interfaces;
    using Shared.ModulesCommunication.Events;
    using Shared.ModulesCommunication.Events.Args;
    using Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Shared.Interactivity.Interfaces;
    using Shared.Licensing.Interfaces;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.Modularity.Interfaces;
    using Shared.Navigation.Interfaces;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using Modules.MotorProgram.ViewModels.Base;
    using Utilities.Logging.Interfaces;
    using Utilities.Logging;

    /// <summary>
    /// The motor program module for the Endura Pro motor type.
    /// </summary>
    [Module(ModuleName = "EnduraProMotorProgramModule")]
    public class EnduraProMotorProgramModule : MotorProgramModuleBase<EnduraProConfigurationModel, EnduraProCrossProgrammingConverter, MotorProgramViewModel, UserMemoryEnduraPro, ConfigurationViewModelBase, SecondaryUserMemoryEnduraPro>
    {
        #region Instance Variables

        /// <summary>
        /// Configuration model carried between program list updates: each FilterPrograms call
        /// receives the previous model and its result replaces it. It starts null.
        /// </summary>
        private EnduraProConfigurationModel _configurationModel;

        /// <summary>
        /// Backing field for CrossProgrammingConverter, filled on first access.
        /// </summary>
        private ICrossProgrammingConverter _crossProgrammingConverter;

        #endregion

        #region Constructors

        /// <summary>
        /// The default constructor.  Called by the unity container.
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="communicationService"></param>
        /// <param name="moduleTracker"></param>
        /// <param name="commManager"></param>
        /// <param name="interactivityService"></param>
        /// <param name="sharedVariablesService"></param>
        /// <param name="logger"></param>
        /// <param name="applicationSettingsService"></param>
        /// <param name="licenseProvider"></param>
        public EnduraProMotorProgramModule(INavigationService navigationService,
            ICommunicationService communicationService,
            IModuleTracker moduleTracker,
            ICommManager commManager,
            IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService,
            IAppLogger logger,
            IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
            : base("EnduraProMotorProgramModule",
          (int)ProductTypes.EnduraPro,
          navigationService,
          communicationService,
          moduleTracker,
          commManager,
          interactivityService,
          sharedVariablesService,
          logger,
          applicationSettingsService,
          licenseProvider,
          1)
        {
            // The id comes from ProductTypes, and the definition files and black-box type come
            // from Infrastructure.Constants.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.EnduraPro,
                Title = "Endura Pro",
                DefinitionFile = Infrastructure.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Infrastructure.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Infrastructure.Constants.BLAK_BOX_TYPE                
            };

            // A new list is built from the converter's supported types, so later changes to
            // MotorType's list do not touch the source sequence.
            MotorType.CrossTypesSupported = new System.Collections.Generic.List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);

            communicationService.SubscribeToEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(HandleOnOutputMotorMemoryService);

            // Resolved through the global service locator, so IEnduraProMotorProgramService must
            // already be registered when the module is constructed. Later handlers cast
            // MotorProgramService back to this interface.
            MotorProgramService = ServiceLocator.Current.GetInstance<IEnduraProMotorProgramService>();
            // The service gets its own copy of the list, which CanIHandleThisProgram reads.
            MotorProgramService.CrossProgrammingTypesSupported = new System.Collections.Generic.List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);
        }

        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            base.HandleOnOutputMotorMemoryService(args);

            // The base may already have claimed the event, and returning here keeps the memory
            // from being produced twice.
            if (args.Handled)
            {
                return;
            }

            // Plain Endura requests are accepted too, so this module also generates memory for
            // that type.
            if (args.MotorProductType != ProductTypes.EnduraPro && args.MotorProductType != ProductTypes.Endura)
            {
                return;
            }

            // Claimed before the output is built, so other handlers that check Handled skip the
            // request.
            args.Handled = true;

            var memoryMap = MemoryMapHelper.GetUserMemoryMap();
            var umem = new UserMemoryEnduraPro();
            // A value of -1 means no primary memory type was requested, and the new memory object
            // then keeps its default map type.
            if (args.PrimaryMemoryType != -1)
            {
                umem.MemoryMapType = args.PrimaryMemoryType;
            }

            var output = GenerateMemoryOutput(memoryMap, umem);

            // The notification is hidden and its id reset to -1 before sending, so args never
            // carry the id of a notification that is already gone.
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;

            TriggerMemoryDataSending(args, output);
        }

        /// <summary>
        /// Registers the motor program service before the base initialization runs.
        /// </summary>
        protected override void OnInitialization()
        {
            // With no lifetime manager given, Unity resolves a new EnduraProMotorProgramService
            // each time IMotorProgramService is requested.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(
                typeof(IMotorProgramService),
                typeof(EnduraProMotorProgramService));
            base.OnInitialization();
        }

        /// <summary>
        /// Handles <see cref="UpdateProgramsListEvent"/>
        /// </summary>
        /// <param name="args">Event Arguments</param>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);

            if (args.Handled)
            {
                return;
            }

            // Reading motor data for this motor type also passes GetDataRecoveryInfo to the
            // filter. Otherwise filtering runs only when the connected motor is Endura Pro; if no
            // motor is connected, the null-conditional yields null, which never equals the id, so
            // the model is left as is.
            if (args.ReadMotorData && args.MotorTypeId == MotorType.TypeIdentifier)
            {
                _configurationModel = ((IEnduraProMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);
            }
            else
            {
                if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier == (int)ProductTypes.EnduraPro)
                {
                    _configurationModel = ((IEnduraProMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel);
                }
            }
        }

        /// <summary>
        /// Handles <see cref="FactoryProgrammerSelectedProgramChangedArgs"/>
        /// </summary>
        /// <param name="args">Event Arguments</param>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);

            if (args.Handled)
            {
                return;
            }

            // The model is a local passed by ref, so whatever ExtractProgramData assigns stays in
            // this method and _configurationModel is not changed.
            EnduraProConfigurationModel aconfigurationModel = null;
            ExtractProgramData(args, ref aconfigurationModel);
        }

        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnduraPro userMemory)
        {
            // The configuration and the program model are built around the same userMemory
            // instance.
            var config = new EnduraProConfigurationModel(userMemory);
            return new MotorProgramModel(userMemory, config);
        }

        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            container.RegisterType(typeof(IEnduraProMotorProgramService), typeof(EnduraProMotorProgramService));
            container.RegisterType(typeof(IMotorProgramService), typeof(EnduraProMotorProgramService), _productTypeName);
            // Every class in the BusinessLogicBase assembly is mapped to its matching interface
            // (Foo to IFoo) under the default name, with ContainerControlled giving one shared
            // instance per container.
            container.RegisterTypes(AllClasses.FromAssemblies(typeof(BusinessLogicBase).Assembly),
                WithMappings.FromMatchingInterface,
                WithName.Default,
                WithLifetime.ContainerControlled,
                null,
                overwriteExistingMappings: false
                );

            // Resolving the Endura converter interface yields the Endura Pro converter. The
            // module's own CrossProgrammingConverter property creates its instance directly
            // instead of using this registration.
            container.RegisterType(typeof(IEnduraCrossProgrammingConverter), typeof(EnduraProCrossProgrammingConverter));
        }

        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Claimed so no other module acts on the read. The logged message names the motor type
            // through its ProductTypes description.
            args.Handled = true;
            Logger.Error(LogTypes.MainLogger, ModuleName, $"Reading program data from '{EnumUtils<ProductTypes>.GetDescription((ProductTypes)MotorType.TypeIdentifier)}' is not supported at this time.");
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // For example, an Endura motor with an Endura file returns true. An Endura Pro motor
            // with a file of another type returns true only when the service's cross-programming
            // list contains that file type.
            if (args.MotorTypeIdentifier != (int)ProductTypes.EnduraPro && args.MotorTypeIdentifier != (int)ProductTypes.Endura)
            {
                return false;
            }

            if (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier)
            {
                return true;
            }

            return MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier);
        }

        protected override bool CanIHandleRequest(int? motorTypeId)
        {
            // A null id matches neither value, so it returns false.
            return motorTypeId == (int) ProductTypes.EnduraPro || motorTypeId == (int)ProductTypes.Endura;
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            // Only this module's own MotorTypeIdentifier passes here; unlike other handlers, the
            // Endura id is not accepted.
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                // Cancel is only ever set to true and never cleared, so a cancel set by another
                // handler survives.
                args.Cancel = true;
            }
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            // Application validity is checked by file path through the Endura Pro specific
            // service.
            if (!((IEnduraProMotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
            {
                return;
            }

            // The tree node template is used only when no region manager is supplied; otherwise
            // ItemTemplateKey is left unchanged.
            if (args.RegionManager == null)
            {
                args.ItemTemplateKey = "MotorTypeTreeNode";
            }
        }

        /// <summary>
        /// Created on first use, which happens in the constructor, and the same instance is
        /// returned from then on.
        /// </summary>
        protected ICrossProgrammingConverter CrossProgrammingConverter => _crossProgrammingConverter ?? (_crossProgrammingConverter = new EnduraProCrossProgrammingConverter());
        #endregion

    }
}
