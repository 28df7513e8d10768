/*
 * Adds one motor model to the toolbox and answers the application's events only for that model.
 * The constructor describes the motor type to the base class and subscribes to memory-output
 * requests, and initialization maps the program service interface to this model's implementation
 * in the Unity container. An output request for this product is marked handled and filled with
 * primary and secondary memory objects built from the helper's maps. These are rendered into one
 * data string that the base class sends after the progress notification is hidden. Read requests
 * are always claimed and logged as unsupported, and only matching programs are accepted.
 */
using Prism.Events;
using Prism.Modularity;
using Microsoft.Practices.Unity;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL30.BusinessLogic;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Helpers;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;

namespace DorsaTra.Motors.MELVAVEL30
{
    /// <summary> Primary module for MELVAVEL30 motors.</summary>
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class MELVAVEL30MotorProgramModule : MotorProgramModuleBase<ProgramConfigurationModel,
                                                                  CrossProgrammingConverterBase, MotorProgramViewModel, 
                                                                  UserMemoryMELVAVEL30, ConfigurationViewModelBase, 
                                                                  SecondaryUserMemoryMELVAVEL30>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="navigationService">Navigation service for the module.</param>
        /// <param name="communicationService">Communication service for the module.</param>
        /// <param name="commManager">Communication manager for the module.</param>
        /// <param name="moduleTracker">Tracker for the module.</param>
        /// <param name="interactivityService">Interactivity service for the module.</param>
        /// <param name="sharedVariablesService">Shared Variables Service for the module.</param>
        /// <param name="logger">Logging manager for the module.</param>
        /// <param name="applicationSettingsService">Exposes access to classes that give stored settings to the module.</param>
        /// <param name="licenseProvider">Interface to acquire license information.</param>
        public MELVAVEL30MotorProgramModule(Shared.Navigation.Interfaces.INavigationService                  navigationService,
                                       Shared.ModulesCommunication.Interfaces.ICommunicationService     communicationService,
                                       Shared.Modularity.Interfaces.IModuleTracker                      moduleTracker,
                                       Shared.Communication.SerialBox.Interfaces.ICommManager           commManager,
                                       Shared.Interactivity.Interfaces.IInteractivityService            interactivityService,
                                       ISharedVariablesService                 sharedVariablesService,   
                                       IAppLogger                              logger,
                                       Shared.ApplicationSettings.IApplicationSettingsService           applicationSettingsService,
                                       Shared.Licensing.Interfaces.ILicenseProvider                     licenseProvider) : 
                                       base(Constants.MODULE_NAME, (int) ProductTypes.MELVAVEL30,
                                            navigationService, communicationService,
                                            moduleTracker,     commManager,
                                            interactivityService, sharedVariablesService,
                                            logger, applicationSettingsService, licenseProvider, default)
        {
            // Gives the base class the product identifier, both memory definition files and the
            // box type constant; the identifier set here is the value the later checks compare
            // against.
            MotorType = new MotorType
            {
                TypeIdentifier          = (int)ProductTypes.MELVAVEL30,
                DefinitionFile          = Infrastructure.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Infrastructure.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType             = Constants.BLAK_BOX_TYPE
            };

            // The base's handlers (read, write, BlaKBox, factory programming) go through this service,
            // as the other family modules set it in their constructors.
            MotorProgramService = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<MELVAVEL30MotorProgramService>();

            // With PublisherThread the handler runs synchronously on the publishing thread, so its
            // changes to Handled, NotificationID and the sent data are made before the publish
            // call returns.
            communicationService.SubscribeToEvent
            <OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>
                (HandleOnOutputMotorMemoryService, ThreadOption.PublisherThread);
        }

        /// <summary>Determines if the output motor memory command is properly configured for the module and creates <see cref="MotorMemory"/>.</summary>
        /// <param name="args"><see cref="OutputMotorMemoryEventArgs"/>.</param>
        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            // The base handler runs first for every request, whatever motor it names; the product
            // filter comes only after it.
            base.HandleOnOutputMotorMemoryService(args);

            // Requests for other products return with Handled untouched, so another module can
            // still take them.
            if ((ProductTypes)args.MotorProductType != ProductTypes.MELVAVEL30) return;

            args.Handled = true;

            var memoryData = new UserMemoryMELVAVEL30();

            // A value of -1 means no map type was requested, so the object keeps its own default
            // MemoryMapType.
            if (args.PrimaryMemoryType != -1)
                memoryData.MemoryMapType = args.PrimaryMemoryType;


            // The secondary memory is built in its Factory read mode from the same secondary map
            // passed beside it, so the generated string covers both memories.
            string wkcDataString = GenerateMemoryOutput(MemoryMapHelper.GetUserMemoryMap(), memoryData,
                                                MemoryMapHelper.GetSecondaryMemoryMap(),
                                                new SecondaryUserMemoryMELVAVEL30(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Factory));

            InteractivityService.HideNotification(args.NotificationID);
            // The notification is already hidden, so the id is cleared to keep later handlers from
            // acting on it.
            args.NotificationID  = -1;

            TriggerMemoryDataSending(args, wkcDataString);
        }

        protected override void OnInitialization()
        {
            // Register MELVAVEL30 Business Logic 
            var container = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IUnityContainer>();
            // Registered under the product type's name, the mapping the program editor resolves, replacing
            // the base's one; it is done before the base call so it exists while base initialization runs.
            container.RegisterType(typeof(IMotorProgramService), typeof(MELVAVEL30MotorProgramService), _productTypeName);
        
            base.OnInitialization();
        }

        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Claiming the request stops it from going unanswered, even though nothing is read.
            args.Handled = true;
            Logger.Error(LogTypes.Operation, ModuleName, $"Reading program data from '{ProductTypes.MELVAVEL30.GetDescription()}' is not supported at this time.");
        }

        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // Both checks must pass: the connected motor must be this model and the file must
            // target the same model, so a file made for another type is refused even on an MELVAVEL30
            // motor.
            return args.MotorTypeIdentifier == (int)ProductTypes.MELVAVEL30 &&
                   args.MotorTypeIdentifier  == args.FileMotorTypeIdentifier;
                   
        }

        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            var loadingMotorTypeID = args.MotorTypeId;
            var currentMotorTypeID = MotorTypeIdentifier;
        }

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            var loadingMotorTypeID = args.MotorTypeId;
            var currentMotorTypeID = MotorTypeIdentifier;
        }

        /// <summary>
        /// Default override for this method. Derived classes should override this definition in particular if any
        /// changes are needed.
        /// </summary>
        /// <param name="args">Event Arguments received from the application list notification.</param>
        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            // A null MotorType yields a null identifier, which compares unequal to any int, so
            // such notifications also return here.
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) return;
            // The template key is set only when no region manager comes with the notification.
            if (args.RegionManager != null) return;

            args.ItemTemplateKey = Constants.DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY;
        }
    }
}
