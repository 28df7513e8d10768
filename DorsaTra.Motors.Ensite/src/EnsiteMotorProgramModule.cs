/*
 * Plugs one motor family into a shared motor-programming host by overriding hooks of
 * MotorProgramModuleBase and answering events published through the communication service. Every
 * opening path (new program, existing file, read from motor, data recovery) ends in
 * OpenMotorProgramConfigurationView. That method either activates an already open view, rebinds
 * the active view, or builds a fresh view through InitializeProgramViewModel. License checks on
 * speed count and horsepower gate the opening paths before any view is created. The torque
 * emulation handlers read and set the lowest bit of one RAM word through the comm manager. The
 * factory-programmer handlers fill program details either through the base class or, for other
 * motor types, through the cross-programming converter, and several handlers share the Handled
 * flag on their event args so only the first matching module acts.
 */
namespace DorsaTra.Motors.Ensite
{
    #region USINGS

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using BusinessLogic;
    using Common;
    using Common.Helpers;
    using CrossProgramming;
    using DataAccess;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Infrastructure;
    using Infrastructure.BusinessLogic.Interfaces;
    using Infrastructure.Helpers;
    using Infrastructure.Models;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.ServiceLocation;
    using Models.DevUnit;
    using Modules.MotorProgram;
    using Modules.MotorProgram.Business.LabelEditor;
    using Modules.MotorProgram.Helpers;
    using Modules.MotorProgram.Infrastructure.Exceptions;
    using Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using Modules.MotorProgram.Interfaces;
    using Modules.MotorProgram.Notifications;
    using Modules.MotorProgram.Properties;
    using Modules.MotorProgram.ViewModels;
    using Modules.MotorProgram.Views;
    using Prism.Modularity;
    using Shared.Communication.SerialBox.Interfaces;
    using Shared.DevelopmentUnitAndAnalyzerCore;
    using Shared.DevelopmentUnitDescriptor.Interfaces;
    using Shared.HelpService.Interfaces;
    using Shared.Interactivity.Interfaces;
    using Shared.Licensing.Interfaces;
    using Shared.Modularity;
    using Shared.Modularity.Interfaces;
    using Shared.ModulesCommunication.Events;
    using Shared.ModulesCommunication.Events.Args;
    using Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.Navigation.Interfaces;
    using Utilities.Logging;
    using Utilities.Logging.Interfaces;
    using ViewModels;
    using ViewModels.DevUnit;
    using Views;
    using Views.ApplicationListToolBarButtons;
    using Prism.Regions;
    #endregion
    /// <summary>
    /// Defines the <see cref="EnsiteMotorProgramModule" />
    /// </summary>
    [Module(ModuleName = "EnsiteMotorProgramModule")]
    public class EnsiteMotorProgramModule : MotorProgramModuleBase<EnsiteConfigurationModel, EnsiteCrossProgrammingConverter, EnsiteMotorProgramViewModel, UserMemoryEnsite, ConfigurationViewModel, SecondaryUserMemoryEnsite>
    {
        /// <summary>
        /// The RAM word that holds the torque emulation flag
        /// </summary>
        private const byte EmulationFlagRamAddress = 11;

        /// <summary>
        /// Defines the _configurationModel
        /// </summary>
        private EnsiteConfigurationModel _configurationModel;

        /// <summary>
        /// Gets the LabelConverter
        /// </summary>
        protected DorsaTra.Utilities.LegacyLabelConverter.ILegacyLabelConverter LabelConverter
        {
            // Resolved from the service locator only on first access and then cached in
            // _legacyLabelConverter, so every later read returns the same instance.
            get
            {
                //if we haven't created one already
                return _legacyLabelConverter ?? (_legacyLabelConverter = ServiceLocator.Current.GetInstance<DorsaTra.Utilities.LegacyLabelConverter.ILegacyLabelConverter>());
            }
        }

        /// <summary>
        /// Defines the _legacyLabelConverter
        /// </summary>
        private DorsaTra.Utilities.LegacyLabelConverter.ILegacyLabelConverter _legacyLabelConverter;

        /// <summary>
        /// Gets the CrossProgrammingConverter
        /// </summary>
        protected ICrossProgrammingConverter CrossProgrammingConverter
        {
            // Built by reflection on first use and cached. The constructor reads
            // CrossProgrammingTypesSupported from it, and the factory-programmer methods use it to
            // read horsepower, notes and labels from program files of other motor types.
            get { return _crossProgrammingConverter ?? (_crossProgrammingConverter = (ICrossProgrammingConverter) Activator.CreateInstance(typeof(EnsiteCrossProgrammingConverter))); }
        }

        /// <summary>
        /// Defines the _crossProgrammingConverter
        /// </summary>
        private ICrossProgrammingConverter _crossProgrammingConverter;


        /// <summary>
        /// Initializes a new instance of the <see cref="EnsiteMotorProgramModule"/> class.
        /// </summary>
        /// <param name="navigationService">The navigationService<see cref="INavigationService"/></param>
        /// <param name="communicationService">The communicationService<see cref="ICommunicationService"/></param>
        /// <param name="moduleTracker">The moduleTracker<see cref="IModuleTracker"/></param>
        /// <param name="commManager">The commManager<see cref="ICommManager"/></param>
        /// <param name="interactivityService">The interactivityService<see cref="IInteractivityService"/></param>
        /// <param name="sharedVariablesService">The sharedVariablesService<see cref="ISharedVariablesService"/></param>
        /// <param name="logger">The logger<see cref="IAppLogger"/></param>
        /// <param name="applicationSettingsService">The applicationSettingsService<see cref="IApplicationSettingsServiceBase"/></param>
        /// <param name="licenseProvider">The licenseProvider<see cref="ILicenseProvider"/></param>
        public EnsiteMotorProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider)
            : base("EnsiteMotorProgramModule", (int) ProductTypes.Ensite, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, (int) Constants.BLAK_BOX_TYPE)
        {
            //set label editor control types for module classes to use
            //concrete classes should set these in constructor
            NewButtonsViewType = typeof(NewButtonsView);

            // The descriptor is built before anything reads MotorType. Its TypeIdentifier is the
            // same value passed to the base constructor, and the event handlers and
            // factory-programmer methods compare incoming identifiers against it.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.Ensite,
                Title = Resources.MotorTypeTitle,
                DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            // A new list is built from the converter's supported types, so MotorType and the
            // service below each hold their own list, and adding to one does not change the other.
            MotorType.CrossTypesSupported = new List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);

            //this is the core business functionality class that does all the logic for configurating items
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);

            // The service is resolved through its family interface and stored as the base
            // IMotorProgramService. Methods that need family-only calls such as
            // GetApplicationSpeed, ApplicationIsValid or FilterPrograms cast it back to
            // IEnsiteMotorProgramService, so the registered implementation must implement both
            // interfaces or these casts throw.
            MotorProgramService = ServiceLocator.Current.GetInstance<IEnsiteMotorProgramService>();

            // CanIHandleThisProgram reads this list to decide whether a file of another motor type
            // can be cross-programmed into this motor family.
            MotorProgramService.CrossProgrammingTypesSupported = new List<int>(CrossProgrammingConverter.CrossProgrammingTypesSupported);

            //subscribe to events
            communicationService.SubscribeToEvent<TorqueControllerStartEvent, TorqueControllerStartEventArgs>(HandleTorqueControllerStart);
            // Both torque handlers compare args.MotorType with MotorTypeIdentifier and claim the
            // event through args.Handled, so only the module for the connected family touches the
            // motor's RAM.
            communicationService.SubscribeToEvent<TorqueEmulationChangeEvent, TorqueEmulationChangeEventArgs>(HandleTorqueEmulationChange);
            // Used while identifying a connected motor: the handler looks for the motor type byte
            // inside the memory blocks that were already read.
            communicationService.SubscribeToEvent<DiveInDetermineConnectedMotorTypeEvent, DiveInDetermineConnectedMotorTypeEventArgs>(DiveInDetermineMotorType);
        }

        /// <summary>
        /// The handle on output motor memory service.
        /// </summary>
        /// <param name="args">The args<see cref="OutputMotorMemoryEventArgs"/></param>
        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            // The base implementation runs first and may already mark the event handled, in which
            // case nothing below runs.
            base.HandleOnOutputMotorMemoryService(args);

            if (args.Handled) { return; }
            // Claiming the event before doing the work keeps any other subscriber that checks
            // Handled from producing a second output.
            args.Handled = true;

            //make a memory object
            var userMemory = new UserMemoryEnsite();

            //override the memory type of the memory object with the selected
            if (args.PrimaryMemoryType != -1)
            {
                // A PrimaryMemoryType of -1 means no type was chosen, so the memory object keeps
                // its default MemoryMapType. Any other value overrides it before the output is
                // generated.
                userMemory.MemoryMapType = args.PrimaryMemoryType;
            }

            // The output combines the primary user memory map and memory with the secondary memory
            // map, whose memory object is built with the Inputs read type. Its Length decides
            // below whether anything is sent.
            var startupProgramMem = GenerateMemoryOutput(MemoryMapHelper.GetUserMemoryMap(), userMemory, MemoryMapHelper.GetSecondaryMemoryMap(), new SecondaryUserMemoryEnsite(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Inputs));

            // The progress notification is hidden and its ID reset to -1 before the empty check,
            // so the notification closes even when there is nothing to send.
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;

            // Empty output ends the handler without sending anything.
            if (startupProgramMem.Length <= 0) { return; }

            EmailMotorMemoryOutput(startupProgramMem);
        }

        /// <summary>
        /// Registers the motor templates.
        /// </summary>
        protected override void RegisterMotorTemplates()
        {
            // Base templates are merged first, then the two family dictionaries below, so keys
            // defined in them can be resolved from Application.Current.Resources anywhere in the
            // application.
            base.RegisterMotorTemplates();

            //ensite templates
            var templateUri = new Uri(@"pack://application:,,,/DorsaTra.Motors.Ensite;component/Templates/EnsiteTemplates.xaml", UriKind.RelativeOrAbsolute);
            // The pack URI points at a XAML resource compiled into this assembly. WPF loads the
            // dictionary when Source is set, so a missing or malformed resource throws at this
            // call.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = templateUri });

            //tree nodes for ensite content
            templateUri = new Uri(@"pack://application:,,,/DorsaTra.Motors.Ensite;component/Templates/EnsiteMotorTypeTreeNodeTemplate.xaml", UriKind.RelativeOrAbsolute);
            // A second dictionary holding the tree node templates for this family's entries in the
            // application list.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = templateUri });
        }

        /// <summary>
        /// Implements basic logic of raising a new configuration window.
        /// </summary>
        /// <param name="baseEventArgs">The baseEventArgs<see cref="NewApplicationOrProgramBaseEventArgs"/></param>
        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            // The base args are cast with as. The handler then reads MaxDescritSpeedCount,
            // MotorType and MotorApplication from the cast result.
            var args = baseEventArgs as NewProgramEventArgs;

            //if no speed count was given, use the one the license allows
            if (args.MaxDescritSpeedCount == 0)
            {
                // A count of 0 means none was given. It becomes 9 when the license allows
                // nine-speed mode and 5 otherwise, while any non-zero count is kept as supplied.
                args.MaxDescritSpeedCount = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Ensite) ? 9 : 5;
            }

            // The count travels as an int and is cast to MaxDiscreteSpeeds when the configuration
            // model is built, so callers must pass the enum's underlying value.
            OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, args.MaxDescritSpeedCount);
        }

        /// <summary>
        /// intercept the request to open a program and validate if it is an ensite program or not
        /// </summary>
        /// <param name="args">The args<see cref="MotorProgramLoadingEventArgs"/></param>
        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            // Programs of other motor types are left for their own modules. Only programs of this
            // type are checked against the service's validity rule.
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            //only validate ensite application files
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                //if it is an ensite program, and the program is not valid, cancel opening it,
                args.Cancel = true;

                return;
            }
        }

        /// <summary>
        /// The handle on motor application loading.
        /// </summary>
        /// <param name="args">The args<see cref="MotorApplicationLoadingEventArgs"/></param>
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            // For other motor types the args keep whatever Cancel and AdditionalInformation they
            // already had.
            if (args.MotorTypeId != MotorTypeIdentifier) { return; }

            // The speed count is read before validation, and the text below uses it even when the
            // application is cancelled.
            var speeds = ((IEnsiteMotorProgramService)MotorProgramService).GetApplicationSpeed(args.Application);

            //validate the application is valid first
            if (!((IEnsiteMotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath))
            {
                // Cancel is set but the method goes on, so an invalid application still gets its
                // AdditionalInformation text.
                args.Cancel = true;
            }

            // Only MaxDiscreteSpeeds.Five yields "5 Speeds". Every other value, Nine included,
            // yields "9 Speeds".
            args.Application.AdditionalInformation = speeds == MaxDiscreteSpeeds.Five ? "5 Speeds" : "9 Speeds";
        }

        /// <summary>
        /// The handle on application list motor type added.
        /// </summary>
        /// <param name="args">The args<see cref="ApplicationListMotorTypeAddedEventArgs"/></param>
        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            //null check
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier) { return; }

            //only items without a region manager are handled here
            if (args.RegionManager != null) { return; }

            // When both five- and nine-speed modes are licensed, the list uses the multi-entry
            // template key. With only one mode licensed, or neither, ItemTemplateKey is left
            // unchanged.
            if (LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.Ensite) &&
                LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Ensite))
            {
                //this is a license check to see if we even need more than one item
                args.ItemTemplateKey = "EnsiteMotorTypeTreeNodeMultiple";
            }
        }

        /// <summary>
        /// The handle on application list context menu item clicked.
        /// </summary>
        /// <param name="args">The args<see cref="ApplicationListContextMenuItemClickedEventArgs"/></param>
        protected override void HandleOnApplicationListContextMenuItemClicked(ApplicationListContextMenuItemClickedEventArgs args)
        {
            // The base handler runs for every click, before the motor type filter below.
            base.HandleOnApplicationListContextMenuItemClicked(args);

            //check if this is for us
            if (args.MotorType?.TypeIdentifier != (int)ProductTypes.Ensite) { return; }

            // This is the count used by the plain "NewApp" entry and the fallback for "NewProg": 9
            // with a nine-speed license, otherwise 5.
            var sizerModeCount = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Ensite) ? 9 : 5;

            //what is the state of the item clicked
            switch (args.ContextMenuItemId)
            {
                // Item IDs not listed in this switch pass through without any action.
                case "NewApp":
                    //open a new window, with a blank canvass for whichever license type we have
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, sizerModeCount);
                    break;

                // Forces five speeds, whatever default the license gave above.
                case "NewApp5Speeds":
                    //open a new window, with a blank canvass for 5 speeds
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, 5);
                    break;

                // Forces nine speeds, whatever default the license gave above.
                case "NewApp9Speeds":
                    //open a new window, with a blank canvass for 9 speeds
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, 9);
                    break;

                // A new program takes the speed count of the application it belongs to, read from
                // that application's file.
                case "NewProg":
                    //new program, do the following

                    var speeds = ((IEnsiteMotorProgramService)MotorProgramService).GetApplicationSpeed(args.MotorApplication.FilePath);

                    // When the service returns null, the license default from above is kept.
                    // Otherwise the enum value is cast to int and passed on, so it round-trips
                    // back to the same MaxDiscreteSpeeds value in
                    // OpenNewMotorProgramConfigurationView.
                    if (speeds != null)
                    {
                        sizerModeCount = (int)speeds;
                    }

                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, sizerModeCount);
                    break;
            }
        }

        /// <summary>
        /// Determines whether program can move from one application to another.
        /// i.e. if you are trying to drag a UB program to a UM application
        /// </summary>
        /// <param name="args">The args<see cref="ProgramCanMoveValidationEventArgs"/></param>
        protected override void HandleOnProgramCanMoveValidation(ProgramCanMoveValidationEventArgs args)
        {
            // A program of another motor type keeps the base's answer. For this module's own
            // type, CanMove is the answer the service gives for this program and the target
            // application name.
            base.HandleOnProgramCanMoveValidation(args);
            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
                return;

            //make the call to the inside
            args.CanMove = ((IEnsiteMotorProgramService)MotorProgramService).ProgramCanMoveValidation(args.ProgramInformation, args.ApplicationName);
        }

        /// <summary>
        /// Implements basic logic of raising a new configuration window for the given motor type and application
        /// </summary>
        /// <param name="motor">The motor<see cref="MotorType"/></param>
        /// <param name="application">The application<see cref="MotorApplicationInformation"/></param>
        /// <param name="maxDiscreteSpeeds">The maxDiscreteSpeeds<see cref="int"/></param>
        private void OpenNewMotorProgramConfigurationView(MotorType motor, MotorApplicationInformation application, int maxDiscreteSpeeds)
        {
            // When no application information is given, as on the data-recovery path that passes
            // null, the application data model is built from the motor type instead.
            var programModel = new MotorProgramModel
            {
                ProgramConfiguration = new EnsiteConfigurationModel((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = application != null ? new ApplicationDataModel(application) : new ApplicationDataModel(motor)
            };

            // The new configuration is initialized before any view binds to it.
            programModel.ProgramConfiguration.Initialize();
            // With overWrite left false, the callee never sets userAbort to true, so the out value
            // is discarded.
            OpenMotorProgramConfigurationView(programModel, out bool _);
        }

        /// <summary>
        /// The initialize program model.
        /// </summary>
        /// <param name="userMemory">The userMemory<see cref="UserMemoryEnsite"/></param>
        /// <returns>The <see cref="MotorProgramModel"/></returns>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnsite userMemory)
        {
            //determine the sizer mode of the program that was just read.
            var sizerSpeedsSupported = userMemory.MaxDiscreteSpeeds;

            //return the new program model based on the sizer mode it was last saved in
            var config = new EnsiteConfigurationModel(userMemory, sizerSpeedsSupported);

            // The model holds both the raw user memory and the configuration built from it, at the
            // speed count the memory itself records rather than one taken from the license.
            return new MotorProgramModel(userMemory, config);
        }

        /// <summary>
        /// The open existing motor program configuration view.
        /// </summary>
        /// <param name="args">The args<see cref="OpenProgramEventArgs"/></param>
        protected override void OpenExistingMotorProgramConfigurationView(OpenProgramEventArgs args)
        {
            // The application file and the named program are loaded together. A false return means
            // they could not be read, and the method logs the error and stops without opening
            // anything.
            if (!GetMotorProgramWithApplication<ApplicationDataModel, EnsiteConfigurationModel>(args.ProgramInformation.Application.FilePath,
                args.ProgramInformation.Name,
                out var application,
                out var programConfig))
            {
                Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToReadApplicationData);
                return;
            }

            // The try covers both the horsepower check and Validate, so an exception from either
            // is logged as invalid program XML and nothing opens.
            try
            {
                //validate if the loaded program's hp is approved via license
                if (programConfig.HP == HorsePower.FiveEights &&
                   !LicenseProvider.IsFiveEightsHPSupported(ProductTypes.Ensite))
                {
                    // This is reached only for a five-eighths horsepower program when that rating
                    // is not licensed. The user sees a dialog, the attempt is logged, and the
                    // method returns before validation.
                    var message = "The license file does allow the opening of this program.";
                    InteractivityService.ErrorDialog(message, "Cannot Open Program");
                    Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, message);
                    return;
                }

                //validate the program configuration
                if (!programConfig.Validate())
                {
                    // A configuration that fails its own validation is logged and not opened.
                    Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.Msg_InvalidProgramXml);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, Resources.Msg_InvalidProgramXml, ex);
                return;
            }

            //validate if the program is in electronic control and the max discrete speeds are suppored by license
            if (programConfig.OpMode == OperatingMode.Electronic)
            {
                // The speed count is license-checked only in Electronic operating mode. The
                // program opens if it is nine-speed with a nine-speed license or five-speed with a
                // five-speed license. For example, a nine-speed program with only a five-speed
                // license makes both tests false, so the mismatch is logged and the method
                // returns.
                if (!(programConfig.MaxDiscreteSpeedsSupported == MaxDiscreteSpeeds.Nine && LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Ensite)) &&
                    !(programConfig.MaxDiscreteSpeedsSupported == MaxDiscreteSpeeds.Five && LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.Ensite)))
                {
                    Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, string.Format(Resources.Msg_SaveApplicationDoseNotMatchLicense, args.ProgramInformation.Name));
                    return;
                }
            }

            // User memory is initialized from the configuration only after all checks pass, and
            // before the model is handed to a view.
            programConfig.InitializeUserMemory();

            //now create the program
            var programModel = new MotorProgramModel
            {
                Application = application,
                ProgramConfiguration = programConfig
            };

            // Existing programs open in edit mode. The abort flag is discarded because overWrite
            // is false.
            OpenMotorProgramConfigurationView(programModel, out _, true);
        }

        /// <summary>
        /// Validates whether this module object can handle this program type
        /// </summary>
        /// <param name="args">The args<see cref="ProgrammingMotorStartingArgs"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            //Prog and cross prog over the wireless interfaces
            if ((ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.WiTray ||
                ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.NFC) &&
                (args.FileMotorTypeIdentifier == (int)ProductTypes.Ensite || //if the program motor type is ensite
                 MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))) //if the program can cross program
            {
                // The wireless tray and NFC route accepts any file that is of this family or can
                // be cross-programmed into it. args.MotorTypeIdentifier is not consulted on this
                // route.
                return true;
            }

            //if this is the straight write to motor path
            if (args.MotorTypeIdentifier == (int) ProductTypes.Ensite &&
                (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier || //program vs motor match
                 MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))) //can we cross?
            {
                // On other interfaces, the connected motor must be of this family, and the file
                // must either match it or be cross-programmable. For example, a motor of this
                // family with a file whose type is in CrossProgrammingTypesSupported returns true.
                return true;
            }

            // Any other combination, such as a motor of another family on a serial link, is left
            // for other modules.
            return false;
        }

        /// <summary>
        /// Reads the torque emulation state from the motor when the torque controller starts.
        /// </summary>
        /// <param name="args">The args<see cref="TorqueControllerStartEventArgs"/></param>
        private void HandleTorqueControllerStart(TorqueControllerStartEventArgs args)
        {
            // Another module may already have claimed the event. The first module whose motor type
            // matches sets Handled and answers it.
            if (args.Handled) { return; }

            if (args.MotorType != MotorTypeIdentifier) { return; }

            // The event is claimed and named before any motor access. On a read failure the args
            // still carry the emulation name, while WasEmulationDetermined stays false.
            args.Handled = true;
            args.EmulationName = "Endura emulation";

            // RAM is refreshed from vEE before the flag word is read. If the refresh fails, the
            // error is logged and the args report that nothing was determined.
            if (!CommManager.RefreshRAMFromvEE(false))
            {
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.");
                return;
            }

            // ReadRamWord returns a success flag in Item1 and the word in Item2. Item2 is used
            // only after Item1 has been checked.
            var emulationWord = CommManager.ReadRamWord(EmulationFlagRamAddress);

            if (!emulationWord.Item1)
            {
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.");
                return;
            }

            // Both flags are set only after a successful read, so a caller can tell a real reading
            // from a failed one by WasEmulationDetermined.
            args.WasEmulationDetermined = true;
            args.IsEmulationSupported = true;

            //the flag is the lowest bit of the low byte
            var lowByte = (byte)(emulationWord.Item2 & 0xFF);
            // Example: a word of 0x1203 gives a low byte of 0x03, whose lowest bit is 1, so
            // emulation is on; 0x1202 gives 0x02, so it is off. Masking to the low byte does not
            // change bit 0, so the result equals the lowest bit of the whole word.
            args.IsEmulationOn = (lowByte & 1) == 1;
        }

        /// <summary>
        /// Sets the torque emulation flag in the motor's RAM to the requested state.
        /// </summary>
        /// <param name="args">The args<see cref="TorqueEmulationChangeEventArgs"/></param>
        private void HandleTorqueEmulationChange(TorqueEmulationChangeEventArgs args)
        {
            // This follows the same first-claim pattern as the start handler.
            if (args.Handled) { return; }

            if (args.MotorType != MotorTypeIdentifier) { return; }

            args.Handled = true;

            //make sure the motor is still in test mode
            if (DateTime.Now > args.PriorOperationTime.AddSeconds(28))
            {
                // This runs only when more than 28 seconds have passed since
                // args.PriorOperationTime. For example, a prior operation 30 seconds ago triggers
                // it, and one 20 seconds ago does not.
                CommManager.EnsurePasstruAndTestModeActive();
            }

            // The current word is read first, so that only bit 0 changes when it is written back.
            var emulationWord = CommManager.ReadRamWord(EmulationFlagRamAddress);

            if (!emulationWord.Item1)
            {
                // On a failed read nothing is written, and args.Actual keeps its incoming value.
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, "Could not read from motor's RAM.");
                return;
            }

            var value = emulationWord.Item2;
            // Bit 0 takes the requested state and the other fifteen bits are kept: requesting off
            // turns 0x0A05 into 0x0A04, and requesting on turns 0x0A04 into 0x0A05.
            value = (ushort)(args.Requested ? value | 1 : value & ~1);

            var written = CommManager.WriteRamWord(EmulationFlagRamAddress, value);
            // A successful write reports the requested state as the actual one. A failed write
            // reports the opposite of the request.
            args.Actual = written ? args.Requested : !args.Requested;
        }

        /// <summary>
        /// Determines the connected motor type from the motor data that was read.
        /// </summary>
        /// <param name="args">The args<see cref="DiveInDetermineConnectedMotorTypeEventArgs"/></param>
        private void DiveInDetermineMotorType(DiveInDetermineConnectedMotorTypeEventArgs args)
        {
            // The handler is skipped if another module has already found the motor type.
            if (args.Handled) { return; }

            // The offset of the "eeMPT" parameter is taken from the EE map of the secondary memory
            // in a user memory created by the service. It is compared below with the start
            // addresses that key the blocks in args.MotorData.
            var motorTypeOffset = MotorProgramService.CreateUserMemory(null).SecondaryUserMemory.EEMap.OffsetOfParameter("eeMPT");

            //find the data block that holds the motor type
            foreach (var block in args.MotorData)
            {
                // Each block is keyed by its start address and covers Key through Key + Length -
                // 1. Example: offset 70 with a block keyed 64 of length 16 gives 64 <= 70 < 80, so
                // the type is the byte at index 6. If no block covers the offset, Handled stays
                // false and another handler may answer.
                if (block.Key <= motorTypeOffset && motorTypeOffset < block.Key + block.Value.Length)
                {
                    args.Handled = true;
                    // The single byte at that position is taken as the motor type.
                    args.MotorType = block.Value[motorTypeOffset - block.Key];
                    return;
                }
            }
        }

        /// <summary>
        /// The open motor program configuration view.
        /// </summary>
        /// <param name="programModel">The programModel<see cref="MotorProgramModel"/></param>
        /// <param name="userAbort">The userAbort<see cref="bool"/></param>
        /// <param name="isEditMode">The isEditMode<see cref="bool"/></param>
        /// <param name="overWrite">The overWrite<see cref="bool"/></param>
        /// <param name="loadFromMotor">The loadFromMotor<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overWrite = false, bool loadFromMotor = false)
        {
            // The abort flag starts false and becomes true only when the user declines the
            // speed-count confirmation below. The open list is then searched for a view whose
            // program Id matches and whose application name matches, ignoring case under the
            // current culture. Such a view is made active, and the method returns true without
            // building anything.
            userAbort = false;

            //return true if the program is already open
            if (OpenedMotorPrograms != null && OpenedMotorPrograms.Any(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id &&
                String.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                //set this view to active
                OpenedMotorPrograms.FirstOrDefault(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id &&
                String.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)).ViewModel.IsActive = true;
            }
            else
            {
                // The overwrite path reuses the active view instead of opening another one,
                // provided one exists and both it and the incoming configuration are this family's
                // types.
                if (overWrite)
                {
                    //ok, when the file open is the overwrite existing app method, this condition is usually hit for a read from motor
                    var currentActiveView = OpenedMotorPrograms.FirstOrDefault(mp => ((MotorProgramViewModel)mp.DataContext).IsActive);

                    //ensure we have a valid "current" view
                    if (currentActiveView == null)
                    {
                        // Without an active view there is nothing to overwrite, so the method
                        // returns false with userAbort still false.
                        return false;
                    }

                    // Pattern matching binds both typed variables. If either object is of another
                    // type, the overwrite stops with false.
                    if (!(currentActiveView.DataContext is EnsiteMotorProgramViewModel currentActiveViewModel) ||
                        !(programModel.ProgramConfiguration is EnsiteConfigurationModel program))
                    {
                        return false;
                    }

                    // A program with a different speed count is not rebound into the active view.
                    // Once the user confirms, control leaves this block and a new view is created
                    // below.
                    if (currentActiveViewModel.ConfigurationViewModel.Model.MaxDiscreteSpeedsSupported != program.MaxDiscreteSpeedsSupported)
                    {
                        //a program with a different speed count is opened in a new view once confirmed
                        if (!InteractivityService.ConfirmationDialog(Resources.Msg_ConfirmOverrideToDifferenMaxDiscreteSpdsApp, Resources.LOGGING_MODULE_NAME))
                        {
                            // Declining sets userAbort, so the read-from-motor caller logs an
                            // abort warning rather than a read failure.
                            userAbort = true;
                            return false;
                        }
                    }
                    else
                    {
                        // For equal speed counts, the active view is rebound in place to the
                        // incoming configuration.
                        currentActiveViewModel.ConfigurationViewModel.BindModel(program, true);
                        // The replaced content has not been saved, so the view is marked dirty.
                        currentActiveViewModel.IsDirty = true;
                        // The lab editor is pointed at the new program's user memory, so it does
                        // not keep the memory of the program that was replaced.
                        currentActiveViewModel.LabEditorViewModel.UserMemory = program.UserMemory;
                        return true;
                    }
                }

                // This is reached for a new program that is not already open, or after a confirmed
                // speed-count change. The result is whatever view construction returns.
                return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor);
            }

            // A program that was already open counts as success.
            return true;
        }

        /// <summary>
        /// The initialize program view model.
        /// </summary>
        /// <param name="programModel">The programModel<see cref="MotorProgramModel"/></param>
        /// <param name="isEditMode">The isEditMode<see cref="bool"/></param>
        /// <param name="loadFromMotor">The loadFromMotor<see cref="bool"/></param>
        /// <param name="isDirty">The isDirty<see cref="bool?"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            // The view is declared outside the try, so each catch can remove it from
            // OpenedMotorPrograms if it was added before the failure.
            MotorProgramView motorProgramView = null;

            try
            {
                // Each program view gets its own region manager, which is passed to the
                // configuration and toolbar region calls, while "ContentRegion" below is added
                // without it.
                var regionManager = NavigationService.CreateRegionManager();

                //Core MP view model
                var viewModelBase = new EnsiteMotorProgramViewModel(programModel,
                            _configurationBusinessLogic,
                            ServiceLocator.Current.GetInstance<IInteractivityService>(),
                            SharedVariablesService,
                            Logger,
                            MotorType,
                            isEditMode,
                            loadFromMotor)
                {
                    RegionManager = regionManager, 
                    IsEditMode = isEditMode,
                    ShowLabEditor = LicenseProvider.IsInternalUse,
                    ShowDistributorLabel = true,
                    ShowFactoryLabel = true,
                    LabEditorViewModel = new EnsiteLabEditorViewModel(Logger, InteractivityService)
                };

                // The view is marked active, and the overwrite path of
                // OpenMotorProgramConfigurationView later finds the current view by this flag.
                viewModelBase.IsActive = true;

                // Factory and distributor labels each get their own editor view model, so their
                // serialization commands stay separate on Save.
                viewModelBase.FactoryLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                viewModelBase.DistributorLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);

                var viewModel = viewModelBase;

                //wire up event to allow views to ask viewModel (parent) to instantiate new MotorProgram with new config model
                viewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;

                // With isDirty unset and not in edit mode, the view is a brand-new program and
                // gets a generated application name. With isDirty set, only the dirty flag is
                // applied. In edit mode without isDirty, neither the header nor the flag is
                // touched.
                if (!isDirty.HasValue && !isEditMode)
                {
                    viewModel.Header = GetNewApplicationName();
                }
                else if (isDirty.HasValue)
                {
                    viewModel.IsDirty = isDirty.Value;
                }

                //create the core views
                motorProgramView = new MotorProgramView(viewModel);

                //Commands Subscriptions
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.ConfigurationViewModel.Save);
                //label serialization
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);
                // Write-to-motor is routed only to the configuration view model's command.
                viewModel.CommandsProxy.WriteToMotor.RegisterCommand(viewModel.ConfigurationViewModel.WriteToMotor);
                // This is registered last on the composite Save. Prism's CompositeCommand executes
                // commands in the order they were added, so it runs after the configuration save
                // and both label serializations.
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.SaveCommand);

                // The view is recorded before it is placed in regions. If a later step throws, the
                // catch blocks take it out again.
                OpenedMotorPrograms.Add(motorProgramView);

                //this adds the Views to their respective regions
                NavigationService.AddViewToRegion("ContentRegion", motorProgramView);

                //add the configuration view
                var configurationView = new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.Ensite);
                // The configuration view goes into this program's own region manager rather than
                // the shared one.
                NavigationService.AddViewToRegion(regionManager, "ConfigurationRegion", configurationView);

                //create the label editor control views
                ConfigureLabelEditor(motorProgramView.FactorylabelEditorSettingsView, motorProgramView.FactoryLabelEditor, motorProgramView, viewModel.ShowFactoryLabel, regionManager, viewModel.FactoryLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.FactoryLabel);
                // The distributor label mirrors the factory label setup above, with its own view
                // model and visibility flag and the label taken from the program configuration.
                ConfigureLabelEditor(motorProgramView.DistributorLabelEditorSettingsView, motorProgramView.DistributorLabelEditor, motorProgramView, viewModel.ShowDistributorLabel, regionManager, viewModel.DistributorLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.DistributorLabel);

                //create the lab editor control views
                if (viewModel.ShowLabEditor)
                {
                    // The lab editor toolbar appears only when ShowLabEditor, set from
                    // LicenseProvider.IsInternalUse, is true.
                    NavigationService.AddViewToRegion(regionManager, "ToolbarRegion", new LabEditorToolBarView(viewModel.LabEditorViewModel));
                }

                return true;
            }
            catch (CorruptedMetadataException exception)
            {
                //There was something wrong with the program metadata XML file...
                OpenedMotorPrograms.Remove(motorProgramView);

                // Metadata and program XML problems each get their own message, and each catch
                // removes the half-built view before logging.
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_InvalidMetadataXml, exception);
            }
            catch (CorruptedFileException exception)
            {
                //There was something wrong with the program XML file...
                OpenedMotorPrograms.Remove(motorProgramView);

                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_InvalidProgramXml, exception);
            }
            catch (Exception exception)
            {
                OpenedMotorPrograms.Remove(motorProgramView);

                // Any other failure is logged as unable to load program data.
                Logger.Error(LogTypes.ErrorDialog, Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_UnableToLoadProgramData, exception);
            }

            // Every caught failure ends here with false, which the read-from-motor path reports as
            // a failure or an abort.
            return false;
        }

        /// <summary>
        /// The dependencies setup.
        /// Derived classes MUST override this method and call MotorProgramModuleBase.DependenciesSetup()
        /// Then continue to add whatever they need.
        /// </summary>
        protected override void DependenciesSetup()
        {
            // The base registrations run first, so the family registrations below can rely on
            // them.
            base.DependenciesSetup();

            //put all the motor type specific generic RegisterType<> commands in here
            IUnityContainer unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();

            // ILabelEditorService is registered without a name, and
            // GetFactoryProgrammerLabelDiagram resolves it the same way.
            unityContainer.RegisterType(typeof(ILabelEditorService), typeof(LabelEditorService));

            // Registrations named by ProductTypes.Ensite.ToString() let each motor family register
            // its own implementation of a shared interface. The dev unit view model below resolves
            // IDevUnitDescriptor by this name.
            unityContainer.RegisterType(typeof(Shared.DevelopmentUnitDescriptor.Interfaces.IDevUnitDescriptor),
                typeof(BusinessLogic.DevUnitBusinessLogic),
                ProductTypes.Ensite.ToString());

            unityContainer.RegisterType<IUserMemoryService, UserMemoryService>();

            // The family service is generic over the same primary and secondary memory types the
            // module's base class is declared with.
            unityContainer.RegisterType<IEnsiteMotorProgramService, EnsiteMotorProgramService<UserMemoryEnsite, SecondaryUserMemoryEnsite>>();
            unityContainer.RegisterType<IEnsiteCrossProgrammingConverter, EnsiteCrossProgrammingConverter>();

            //Configuration Business Logic
            unityContainer.RegisterType<IConfigurationBusinessLogic, EnsiteConfigurationBusinessLogic>(ProductTypes.Ensite.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnsiteMetadataRepository>("repository"),
                unityContainer.Resolve<ILicenseProvider>(),
                unityContainer.Resolve<IAppLogger>()));

            // The metadata repository is also registered under the family name, while the business
            // logic registration above asks for EnsiteMetadataRepository by the name "repository".
            // The license provider and logger passed to that constructor are resolved once, at
            // registration.
            unityContainer.RegisterType<IMetadataRepository, EnsiteMetadataRepository>(ProductTypes.Ensite.ToString());

            //development unit and analyzer
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel),
                    new ContainerControlledLifetimeManager());

            // Values given to InjectionConstructor as objects are used as they are. Every service
            // here is therefore resolved once at registration, and the same instances go to each
            // dev unit view model. The named IConfigurationBusinessLogic and IDevUnitDescriptor
            // lookups depend on the registrations above, so this must stay after them. The shared
            // model is container-controlled, so this, the summary and the graph view models all
            // get one instance.
            unityContainer.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>(ProductTypes.Ensite.ToString(),
                new InjectionConstructor(
                ServiceLocator.Current.GetInstance<IAppLogger>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.Ensite.ToString()),
                ServiceLocator.Current.GetInstance<INavigationService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ICommManager>(),
                ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<IDevUnitDescriptor>(ProductTypes.Ensite.ToString()),
                ServiceLocator.Current.GetInstance<DorsaTra.Utilities.Miscellaneous.Interfaces.IMiscellaneous>(),
                ServiceLocator.Current.GetInstance<IUserMemoryService>(),
                ServiceLocator.Current.GetInstance<IHelpService>(),
                ServiceLocator.Current.GetInstance<IEnsiteMotorProgramService>(),
                ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // The summary view model receives the same shared model and service instances, also
            // resolved at registration.
            unityContainer.RegisterType<ProgramSummaryViewModelBase, EnsitProgramSummaryViewModel>(ProductTypes.Ensite.ToString(),
                new InjectionConstructor(
                ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.Ensite.ToString()),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<IEnsiteMotorProgramService>(),
                ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // The analysis graph view model gets only the shared development unit and analyzer
            // model.
            unityContainer.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(ProductTypes.Ensite.ToString(),
                new InjectionConstructor(
                ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));
        }

        /// <summary>
        /// The on read from motor.
        /// </summary>
        /// <param name="args">The args<see cref="ReadFromMotorEventArgs"/></param>
        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Handled is set before the background task starts, so the publisher sees the event as
            // taken while the read is still running.
            args.Handled = true;

            // The motor read runs on a thread-pool thread. Anything that creates views is
            // marshalled back to the UI thread through the dispatcher.
            Task.Run(() =>
            {
                try
                {
                    // The notification ID is kept in NotificationId, so the finally block can
                    // still hide the notification if an exception is thrown before it is cleared.
                    NotificationId = InteractivityService.ShowNotification(CommonResource.MSG_READ_FROM_MOTOR);

                    //Read data from the motor
                    var userMemory = MemoryMapHelper.CreateUserMemory();

                    // The defaults mean failure until a read method reports otherwise through its
                    // return value and readCode.
                    var result = false;
                    var readCode = MotorReadCode.Failed;

                    // Interfaces that are not serial read through the NFC method. Both methods
                    // fill the same userMemory and set readCode by reference.
                    if (!IsSerialTypeInterface)
                    {
                        result = MotorProgramService.ReadFromMotorNfc(userMemory, out readCode);
                    }
                    else
                    {
                        result = MotorProgramService.ReadFromMotor(userMemory, out readCode);
                    }

                    InteractivityService.HideNotification(NotificationId);
                    // Zeroing the ID after hiding stops the finally block from hiding the
                    // notification a second time.
                    NotificationId = 0;

                    if (result)
                    {
                        // Both flags are written inside the dispatcher delegate and read after
                        // Invoke returns. Invoke is synchronous, so their values are final by
                        // then.
                        bool opened = false, userAbort = false;

                        //write out the results
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            // The program model is built from the memory that was read, at the
                            // speed count recorded in that memory.
                            var programModel = InitializeProgramModel(userMemory);

                            //validate if the loaded program's hp is approved via license
                            if (programModel.ProgramConfiguration is EnsiteConfigurationModel programConfigInNotIncluded &&
                                programConfigInNotIncluded.HP == HorsePower.FiveEights && //check the hp
                                !LicenseProvider.IsFiveEightsHPSupported(ProductTypes.Ensite)) //check if we have the license
                            {
                                // A five-eighths horsepower program read without the matching
                                // license shows an error dialog. Returning exits only the
                                // delegate, so opened and userAbort stay false, and the code after
                                // Invoke takes its failure branch unless readCode is Aborted.
                                var message = "The license file does allow the opening of this program.";
                                InteractivityService.ErrorDialog(message, "Cannot Open Program Read");
                                Logger.Log(LogTypes.Log, LogLevels.Error, Resources.LOGGING_MODULE_NAME, message);
                                return;
                            }

                            // The event's Override flag becomes overWrite, so a read can replace
                            // the active view's content, and loadFromMotor is passed as true.
                            opened = OpenMotorProgramConfigurationView(programModel, out userAbort, false, args.Override, true);
                        });

                        if (opened)
                        {
                            Logger.Info(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorSuccess);
                        }
                        else
                        {
                            // A user who declined the speed-count confirmation, or a read that
                            // reports Aborted, is logged as a warning. Anything else is treated as
                            // a read failure and shown to the user.
                            if (userAbort || readCode == MotorReadCode.Aborted)
                            {
                                Logger.Log(LogTypes.Log, LogLevels.Warn, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorAborted);
                            }
                            else
                            {
                                Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_DataReadFailureOutput);
                                InteractivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                            }
                        }
                    }
                    else
                    {
                        // When the read failed because the user chose data recovery, an empty
                        // five-speed program is opened with no application, so its application
                        // data comes from the motor type.
                        if (readCode == MotorReadCode.ChoseDataRecovery)
                        {
                            //we are just trying to recover data, so open an empty application
                            Application.Current.Dispatcher.Invoke(() => OpenNewMotorProgramConfigurationView(MotorType, null, 5));
                        }
                        else
                        {
                            // Any other failed read is logged with the generic read error.
                            Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the task is logged twice: once as a dialog-level error and
                    // once with its details to the trace log.
                    Logger.Log(LogTypes.ErrorDialog, LogLevels.Error, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError);
                    Logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                }
                finally
                {
                    // The finally sets Handled again and hides the notification only when
                    // NotificationId was not cleared, which happens when an exception interrupts
                    // the read.
                    args.Handled = true;
                    if (NotificationId != 0)
                    {
                        InteractivityService.HideNotification(NotificationId);
                    }
                }
            });
        }

        /// <summary>
        /// The get data recovery info.
        /// </summary>
        /// <returns>The <see cref="DataRecoveryInfo"/></returns>
        protected override DataRecoveryInfo GetDataRecoveryInfo()
        {
            // The recovery window fills DataRecoveryInfo on the notification object passed to it,
            // and that value is what the method returns.
            var notification = new MotorRecoveryNotification
            {
                Title = CommonResource.Title_SerialNumberPrompt
            };

            var viewModel = new EnsiteMotorRecoveryRequestViewModel();

            //it's weird, but the object only gets updated when we cast it back to the notification type
            //so get the data recovery object from there :\
            InteractivityService.ShowRecoveryWindow(viewModel, notification);

            return notification.DataRecoveryInfo;
        }

        /// <summary>
        /// The handle on update programs list.
        /// </summary>
        /// <param name="args">The args<see cref="UpdateProgramsListEventArgs"/></param>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            //let the base do its thing first
            base.HandleOnUpdateProgramsList(args);

            //if another class handles this task, then don't do anything
            if (args.Handled)
            {
                // A Handled flag set by the base skips the family filtering.
                return;
            }

            //so first, check if this was us
            if (args.ReadMotorData && args.MotorTypeId == MotorType.TypeIdentifier)
            {
                //extract out only the MPTs that we need
                _configurationModel = ((IEnsiteMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);
            }
            else if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier == (int)ProductTypes.Ensite)
            {
                // The branch above runs when motor data was read for this motor type, and it
                // passes GetDataRecoveryInfo so the service can prompt for recovery details. This
                // branch runs when that test fails but a motor of this family is connected, and it
                // offers no recovery prompt. Each call hands in the previous _configurationModel
                // and stores what comes back, so the field carries state between updates.
                _configurationModel = ((IEnsiteMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel);
            }

            return;
        }

        /// <summary>
        /// The handle factory programmer selected program changed.
        /// </summary>
        /// <param name="args">The args<see cref="FactoryProgrammerSelectedProgramChangedArgs"/></param>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            // The base runs first and may claim the event.
            base.HandleFactoryProgrammerSelectedProgramChanged(args);

            if (args.Handled) { return; }

            args.Handled = true;

            // A null model of the family configuration type fixes T as EnsiteConfigurationModel.
            // It is passed by ref so ExtractProgramData can replace it.
            EnsiteConfigurationModel program = null;

            ExtractProgramData(args, ref program);
        }

        /// <summary>
        /// The extract program data.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <param name="model">The model.</param>
        protected override void ExtractProgramData<T>(FactoryProgrammerSelectedProgramChangedArgs args, ref T model)
        {
            // Programs of this family are read through the base. Programs of any other type are
            // handled as cross-programming sources and read through the converter.
            if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
            {
                // The base runs with the same ref model, and the family fields below are taken
                // from whatever model it leaves.
                base.ExtractProgramData(args, ref model);

                //and then fill in the ensite specific program data
                var ensiteModel = model as EnsiteConfigurationModel;

                // If the model is still null or of another type, the family fields are left unset.
                if (ensiteModel != null)
                {
                    // Horsepower is reported as the enum's description text rather than its name.
                    args.HorsePower = DorsaTra.Common.Helpers.EnumUtils<HorsePower>.GetDescription(ensiteModel.HP);
                    args.Notes = ensiteModel.Notes;
                    args.Voltage = ensiteModel.Voltage;
                }
            }
            else
            {
                //this is a cross programming application, it's the only way this method would be called
                //so read the notes and model
                var filePath = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, args.ApplicationName + @".MELVAVEL_Application")) ? args.ApplicationName + @".MELVAVEL_Application" : args.ApplicationName + @".X13_Application";
                // The ".MELVAVEL_Application" file is used when it exists in the application folder;
                // otherwise the ".X13_Application" name is used without checking for it. For
                // example, an application named Fans resolves to
                // ApplicationPath\Fans.MELVAVEL_Application if that file is present, and to
                // ApplicationPath\Fans.X13_Application if not.
                var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, filePath);

                //hp is read from the base data set
                var hp = CrossProgrammingConverter.GetHorsepower(applicationPath, args.ProgramName);

                // Each converter call returns a success flag in Item1. On failure, the matching
                // args field is left untouched.
                if (hp.Item1)
                {
                    args.HorsePower = DorsaTra.Common.Helpers.EnumUtils<HorsePower>.GetDescription(hp.Item2);
                }

                //get the notes
                var note = CrossProgrammingConverter.GetProgramNotes(applicationPath, args.ProgramName);

                if (note.Item1)
                {
                    args.Notes = note.Item2;
                }

                //get the label
                args.Label = GetFactoryProgrammerLabelDiagram(args);
            }
        }

        /// <summary>
        /// The get factory programmer label from stream.
        /// </summary>
        /// <param name="args">The args<see cref="FactoryProgrammerSelectedProgramChangedArgs"/></param>
        /// <returns>The page<see cref="object"/></returns>
        protected override object GetFactoryProgrammerLabelDiagram(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            // Any exception while building the diagram is logged and turned into a null return.
            try
            {
                // Programs of this family take the base path directly.
                if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
                {
                    //convert directly, best case scenario
                    return base.GetFactoryProgrammerLabelDiagram(args);
                }

                // This uses the same file choice as ExtractProgramData: ".MELVAVEL_Application" if
                // present, otherwise ".X13_Application".
                var filePath = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, args.ApplicationName + @".MELVAVEL_Application")) ? args.ApplicationName + @".MELVAVEL_Application" : args.ApplicationName + @".X13_Application";
                var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, filePath);

                //get the label
                var label = CrossProgrammingConverter.GetSerializedFactoryLabel(applicationPath, args.ProgramName);

                // A failed label read yields null.
                if (!label.Item1)
                {
                    return null;
                }
                else
                {
                    // The serialized label is converted into a drawable picture by the label
                    // editor service registered in DependenciesSetup.
                    var page = ServiceLocator.Current.GetInstance<ILabelEditorService>().GetDrawablePicture(label.Item2);

                    //empty label
                    if (string.IsNullOrEmpty(label.Item2))
                    {
                        // Null or empty label text yields no diagram.
                        return null;
                    }

                    // The drawable picture is converted into the diagram object returned to the
                    // factory programmer.
                    return LabelEditorHelper.GetDiagramFromDrawablePicture(page);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.ErrorDialog, Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_GetFactoryProgrammerLabelDiagramError, ex);
                return null;
            }
        }
    }
}
