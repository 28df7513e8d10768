/*
 * Adds one motor product line to a generic motor-program framework, reusing the EnsiteAir460 view
 * models, memory maps, resources and templates. DependenciesSetup fills the Unity container with
 * the program service, business logic and development-unit view models, which the rest of the
 * class fetches through the service locator. Framework events arrive at overridden handlers, which
 * skip events for other product types or events already handled, then validate, open or read
 * programs. Opened views are tracked in OpenedMotorPrograms, so a program that is already open is
 * activated instead of opened again. Separate subscriptions read and set an emulation bit in
 * motor RAM and find the motor type byte in raw memory.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Modules.MotorProgram.Views;
using DorsaTra.Motors.Ensite;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.BusinessLogic;
using DorsaTra.Motors.EnduraProII460.CrossProgramming;
using DorsaTra.Motors.EnduraProII460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.ViewModels;
using DorsaTra.Motors.EnduraProII460.ViewModels.DevUnit;
using DorsaTra.Motors.EnsiteAir460;
using DorsaTra.Motors.EnsiteAir460.DataAccess;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Models.DevUnit;
using DorsaTra.Motors.EnsiteAir460.ViewModels;
using DorsaTra.Motors.EnsiteAir460.ViewModels.DevUnit;
using DorsaTra.Motors.EnsiteAir460.Views;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.LegacyLabelConverter;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace DorsaTra.Motors.EnduraProII460
{
    /// <summary>
    /// Registered with Prism under this module name. The generic arguments tie the base module to
    /// this product's configuration model, converter and user memory, and to the EnsiteAir460 view
    /// models and secondary memory.
    /// </summary>
    [Module(ModuleName = "EnduraProII460MotorProgramModule")]
    public class EnduraProII460MotorProgramModule : MotorProgramModuleBase<EnduraProII460ConfigurationModel, EnduraProII460CrossProgrammingConverter, EnsiteAir460MotorProgramViewModel, UserMemoryEnduraProII460, EnsiteAir460ConfigurationViewModel, SecondaryUserMemoryEnsiteAir460>
    {
        /// <summary>
        /// Word address in motor RAM that holds the emulation setting. HandleTorqueControllerStart
        /// and HandleTorqueEmulationChange both read it, and HandleTorqueEmulationChange also
        /// writes it back.
        /// </summary>
        private const byte EnduraSettingRamAddress = 11;
        /// <summary>
        /// Mask for bit zero of that RAM word, which is the emulation on/off flag.
        /// </summary>
        private const int EmulationSettingBit = 1;
        /// <summary>
        /// Number of seconds that may pass after the previous operation before
        /// HandleTorqueEmulationChange re-activates pass-through and test mode ahead of its RAM
        /// access.
        /// </summary>
        private const double ModeRefreshSeconds = 28;

        /// <summary>
        /// Holds whatever the program service's FilterPrograms returned last. It is passed back
        /// into the next FilterPrograms call, so it carries state from one program-list update to
        /// the next.
        /// </summary>
        private EnduraProII460ConfigurationModel _configurationModel;
        /// <summary>
        /// Backing field for LabelConverter, filled on first access.
        /// </summary>
        private ILegacyLabelConverter _legacyLabelConverter;
        /// <summary>
        /// Backing field for CrossProgrammingConverter, filled on first access.
        /// </summary>
        private ICrossProgrammingConverter _crossProgrammingConverter;


        #region Constructor
        /// <summary>
        /// Hands the product type and black box type constants to the base. It then resolves the
        /// named configuration business logic and the program service through the service locator.
        /// Those calls need the interfaces to be registered in the container under the names used
        /// here.
        /// </summary>
        public EnduraProII460MotorProgramModule(INavigationService navigationService, ICommunicationService communicationService,
                                                IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, 
                                                ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider) :
            base("EnduraProII460MotorProgramModule", (int)Constants.PRODUCT_TYPE, navigationService, communicationService, moduleTracker, commManager, interactivityService,
                 sharedVariablesService, logger, applicationSettingsService, licenseProvider, (int)Constants.BLAK_BOX_TYPE)
        {
            // Uses the Ensite toolbar view for the New buttons in the application list.
            NewButtonsViewType = typeof(DorsaTra.Motors.Ensite.Views.ApplicationListToolBarButtons.NewButtonsView);

            // InitializeProgramViewModel rebuilds an identical MotorType. TypeIdentifier carries
            // the product type that the handlers compare against through MotorType.TypeIdentifier.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)Constants.PRODUCT_TYPE,
                Title = EnsiteAir460.Resources.MotorTypeTitle1,
                DefinitionFile = DorsaTra.Motors.EnsiteAir460.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = DorsaTra.Motors.EnsiteAir460.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
            MotorProgramService = ServiceLocator.Current.GetInstance<IEnduraProII460MotorProgramService>();

            // These three subscriptions are not base-class overrides. Every handler returns early
            // when another module has already set Handled, and the torque handlers also return
            // early when the event names a different motor type, so only one module answers each
            // event.
            communicationService.SubscribeToEvent<TorqueControllerStartEvent, TorqueControllerStartEventArgs>(HandleTorqueControllerStart);
            communicationService.SubscribeToEvent<TorqueEmulationChangeEvent, TorqueEmulationChangeEventArgs>(HandleTorqueEmulationChange);
            communicationService.SubscribeToEvent<DiveInDetermineConnectedMotorTypeEvent, DiveInDetermineConnectedMotorTypeEventArgs>(DiveInDetermineMotorType);
        }
        #endregion

        #region Pubishing Events handling

        /// <summary>
        /// The base handler runs first and may claim the event; if it does, nothing else happens.
        /// Otherwise this module claims the event and builds a fresh user memory. It turns that
        /// memory into an output with the EnsiteAir460 primary and secondary maps, closes the
        /// waiting notification, and emails the output when it is not empty.
        /// </summary>
        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            base.HandleOnOutputMotorMemoryService(args);

            if (args.Handled)
            {
                return;
            }

            args.Handled = true;

            var userMemory = new UserMemoryEnduraProII460();

            // A value of -1 means no memory map type was requested, so the new user memory keeps
            // its default.
            if (args.PrimaryMemoryType != -1)
            {
                userMemory.MemoryMapType = args.PrimaryMemoryType;
            }

            // Both maps come from the EnsiteAir460 helper. The secondary memory is created in OEM
            // read mode over the same secondary map that is passed alongside it.
            var memoryOutput = GenerateMemoryOutput(EnsiteAir460.Infrastructure.Helpers.MemoryMapHelper.GetUserMemoryMap(), userMemory, EnsiteAir460.Infrastructure.Helpers.MemoryMapHelper.GetSecondaryMemoryMap(), 
                new SecondaryUserMemoryEnsiteAir460(EnsiteAir460.Infrastructure.Helpers.MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.OEM));

            // The notification is hidden and its id set to -1 before the length check, so it
            // closes even when there is nothing to email.
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;

            // An output of length zero ends the handler without sending anything.
            if (memoryOutput.Length <= 0)
            {
                return;
            }

            EmailMotorMemoryOutput(memoryOutput);

            return;
        }

        #endregion

        #region Template

        /// <summary>
        /// Base templates are registered first. Then two EnsiteAir460 resource dictionaries are
        /// merged into the application resources, so WPF resource lookups anywhere in the
        /// application can find their keyed templates.
        /// </summary>
        protected override void RegisterMotorTemplates()
        {
            base.RegisterMotorTemplates();

            //add ensite air460 templates
            var resourceUri = new Uri(@"pack://application:,,,/DorsaTra.Motors.EnsiteAir460;component/Templates/EnsiteAir460Templates.xaml", UriKind.RelativeOrAbsolute);
            // The pack URI loads the dictionary from the EnsiteAir460 assembly's compiled
            // resources, not from a file on disk.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = resourceUri });

            resourceUri = new Uri(@"pack://application:,,,/DorsaTra.Motors.EnsiteAir460;component/Templates/EnsiteAir460MotorTypeTreeNodeTemplate.xaml", UriKind.RelativeOrAbsolute);
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = resourceUri });
        }

        #endregion

        #region Events Processes

        #region New Applicaiton/Program

        #region New Program(s)

        /// <summary>
        /// Opens an empty configuration view for a new program under the application and motor type
        /// carried by the event.
        /// </summary>
        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            NewProgramEventArgs args = baseEventArgs as NewProgramEventArgs;

            // A MaxDescritSpeedCount of 0 means no count was given. It then becomes 9 when the
            // license allows nine-speed mode and 5 otherwise; for example, a five-speed-only
            // license yields 5.
            if (args.MaxDescritSpeedCount == 0)
            {
                args.MaxDescritSpeedCount = LicenseProvider.IsNineSpeedModeSupported(Constants.PRODUCT_TYPE) ? 9 : 5;
            }

            OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, args.MaxDescritSpeedCount);
        }

        #endregion

        #endregion

        #region Motor Program and Application Load Validation

        /// <summary>
        /// Programs of other motor types are left to their own modules. For this type, the load is
        /// cancelled when the program service rejects the program file and left untouched
        /// otherwise.
        /// </summary>
        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Cancels loading of applications that the program service reports as invalid. For
        /// applications of this type, it always sets a speed label.
        /// </summary>
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            // The speed is read before validation, so the label below is set even for an
            // application whose load is cancelled.
            MaxDiscreteSpeeds? appSpeed = ((IEnduraProII460MotorProgramService)MotorProgramService).GetApplicationSpeed(args.Application);

            if (!((IEnduraProII460MotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }

            // Only FIVE_SPD_SUPPORT produces 5 Speeds; NINE_SPD_SUPPORT and a null result both
            // produce 9 Speeds.
            args.Application.AdditionalInformation = appSpeed == MaxDiscreteSpeeds.FIVE_SPD_SUPPORT ? "5 Speeds" : "9 Speeds";
        }

        /// <summary>
        /// Picks the multiple-entry tree-node template only when the event carries no region
        /// manager and the license supports both five- and nine-speed mode. In every other case,
        /// ItemTemplateKey stays as earlier handlers set it.
        /// </summary>
        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
            {
                return;
            }

            if (args.RegionManager == null && LicenseProvider.IsFiveSpeedModeSupported(Constants.PRODUCT_TYPE) && LicenseProvider.IsNineSpeedModeSupported(Constants.PRODUCT_TYPE))
            {
                args.ItemTemplateKey = "EnsiteAir460MotorTypeTreeNodeMultiple";
            }
        }

        /// <summary>
        /// Maps context-menu item ids to new-program views. The default speed count follows the
        /// license: 9 if nine-speed mode is licensed, otherwise 5. The explicit 5- and 9-speed
        /// items ignore that default, and NewProg takes the count of the application the program
        /// goes into.
        /// </summary>
        protected override void HandleOnApplicationListContextMenuItemClicked(ApplicationListContextMenuItemClickedEventArgs args)
        {
            base.HandleOnApplicationListContextMenuItemClicked(args);

            if (args.MotorType?.TypeIdentifier != (int)Constants.PRODUCT_TYPE)
            {
                return;
            }

            int maxDiscreteSpeeds = LicenseProvider.IsNineSpeedModeSupported(Constants.PRODUCT_TYPE) ? 9 : 5;
            MaxDiscreteSpeeds? appSpeed;

            // Ids not listed below are ignored by this module.
            switch (args.ContextMenuItemId)
            {
                case "NewApp":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, maxDiscreteSpeeds);
                    break;
                case "NewApp5Speeds":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, (int)MaxDiscreteSpeeds.FIVE_SPD_SUPPORT);
                    break;
                case "NewApp9Speeds":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, (int)MaxDiscreteSpeeds.NINE_SPD_SUPPORT);
                    break;
                case "NewProg":
                    // For a new program in an existing application, the application's stored speed
                    // wins when it can be read, and a null result keeps the license default. For
                    // example, a five-speed application under a nine-speed license opens with five
                    // speeds.
                    appSpeed = ((IEnduraProII460MotorProgramService)MotorProgramService).GetApplicationSpeed(args.MotorApplication.FilePath);
                    if (appSpeed != null)
                    {
                        maxDiscreteSpeeds = (int)appSpeed;
                    }
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, maxDiscreteSpeeds);
                    break;
            }
        }

        protected override void HandleOnProgramCanMoveValidation(ProgramCanMoveValidationEventArgs args)
        {
            base.HandleOnProgramCanMoveValidation(args);

            // A program of another motor type keeps the base handler's answer. For this module's
            // own type, CanMove is the program service's answer for this program and target
            // application.
            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
                return;
            args.CanMove = ((IEnduraProII460MotorProgramService)MotorProgramService).ProgramCanMoveValidation(args.ProgramInformation, args.ApplicationName);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds a new program model whose configuration is created for the given speed count and
        /// initialized before any view sees it. An existing application is wrapped as it is; with
        /// no application, a new application data model is made from the motor type. The int is
        /// cast directly to MaxDiscreteSpeeds, so callers pass either raw counts such as 5 and 9 or
        /// enum members cast to int.
        /// </summary>
        private void OpenNewMotorProgramConfigurationView(MotorType motor, MotorApplicationInformation application, int maxDiscreteSpeeds)
        {
            var programModel = new MotorProgramModel
            {
                ProgramConfiguration = new EnduraProII460ConfigurationModel((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = application != null ? new ApplicationDataModel(application) : new ApplicationDataModel(motor)
            };

            programModel.ProgramConfiguration.Initialize();

            OpenMotorProgramConfigurationView(programModel, out bool userAbort);
        }


        #endregion

        #region Override's


        /// <summary>
        /// Builds the configuration from memory read off a motor. The supported speed count comes
        /// from that memory, not from the license.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryEnduraProII460 userMemory)
        {
            MaxDiscreteSpeeds maxDiscreteSpeedsSupported = userMemory.MaxDiscreteSpeeds;
            var configurationModel = new EnduraProII460ConfigurationModel(userMemory, maxDiscreteSpeedsSupported);

            return new MotorProgramModel(userMemory, configurationModel);
        }

        /// <summary>
        /// Loads a saved program and its application from disk, checks it, and opens it in edit
        /// mode. The steps run in this order: read, validate, license check, InitializeUserMemory,
        /// and only then the view.
        /// </summary>
        protected override void OpenExistingMotorProgramConfigurationView(OpenProgramEventArgs args)
        {

            // A failed read is logged and ends the open here. The later steps reach
            // configurationModel only through null-conditional access.
            if (!GetMotorProgramWithApplication(args.ProgramInformation.Application.FilePath, args.ProgramInformation.Name,
                out ApplicationDataModel application, out EnduraProII460ConfigurationModel configurationModel))
            {
                Logger.Log(LogTypes.APPLICATION, LogLevels.ERR1, EnsiteAir460.Resources.LOGGING_MODULE_NAME, EnsiteAir460.Resources.Msg_UnableToReadApplicationData);
                return;
            }

            try
            {
                // The negation applies to the nullable result before ?? false. So a null model
                // yields false and goes on, a model that fails Validate stops here, and an
                // exception from Validate is logged and also stops the open.
                if (!configurationModel?.Validate() ?? false)
                {
                    Logger.Log(LogTypes.APPLICATION, LogLevels.ERR1, EnsiteAir460.Resources.LOGGING_MODULE_NAME, EnsiteAir460.Resources.Msg_InvalidProgramXml);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, EnsiteAir460.Resources.Msg_InvalidProgramXml, ex);
                return;
            }

            // A user-mode program opens only when its speed mode is licensed: nine-speed needs the
            // nine-speed license and five-speed needs the five-speed one. For example, a
            // nine-speed program under a five-speed-only license is logged as not matching the
            // license and is not opened. Programs in other operating modes skip this check.
            if (configurationModel?.OpMode == OperatingMode.USER)
            {
                if (!((configurationModel as EnsiteAir460ConfigurationModel).MaxDiscreteSpeedsSupported == MaxDiscreteSpeeds.NINE_SPD_SUPPORT && LicenseProvider.IsNineSpeedModeSupported(Constants.PRODUCT_TYPE)) &&
                    !((configurationModel as EnsiteAir460ConfigurationModel).MaxDiscreteSpeedsSupported == MaxDiscreteSpeeds.FIVE_SPD_SUPPORT && LicenseProvider.IsFiveSpeedModeSupported(Constants.PRODUCT_TYPE)))
                {
                    Logger.Log(LogTypes.APPLICATION, LogLevels.ERR1, EnsiteAir460.Resources.LOGGING_MODULE_NAME, string.Format(EnsiteAir460.Resources.Msg_SaveApplicationDoseNotMatchLicense, args.ProgramInformation.Name));
                    return;
                }
            }

            // InitializeUserMemory runs only after validation and the license check, so rejected
            // programs never reach it.
            configurationModel?.InitializeUserMemory();

            var programModel = new MotorProgramModel
            {
                Application = application,
                ProgramConfiguration = configurationModel
            };

            // Passing true opens the view in edit mode, which keeps the program's own header
            // instead of a generated new name.
            OpenMotorProgramConfigurationView(programModel, out bool userAbort, true);
        }

        /// <summary>
        /// Decides whether this module programs a motor from a file. With an NFC reader or
        /// reader/writer, any file of this product type or of a cross-programmable type is
        /// accepted, whatever the connected motor type. Otherwise the connected motor must be this
        /// product, and then the file must be of the same type or cross-programmable. For example,
        /// over a serial interface, a file of this type for a motor of another type gives false.
        /// </summary>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            var commInterfaceType = ApplicationSettingsService.CommInterface.SelectedCommInterfaceType;

            if (commInterfaceType== CommInterfaceEnum.NFCReaderWriter || commInterfaceType == CommInterfaceEnum.NFCReader)
            {
                if (args.FileMotorTypeIdentifier == (int)Constants.PRODUCT_TYPE || MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))
                {
                    return true;
                }
            }

            if (args.MotorTypeIdentifier != (int)Constants.PRODUCT_TYPE)
            {
                return false;
            }

            if (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier)
            {
                return true;
            }

            return MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier);
        }

        /// <summary>
        /// Answers the start of the torque controller for this motor type by reporting the
        /// emulation flag. RAM is refreshed from vEE first so the word read reflects the stored
        /// settings. On any read failure, the event stays handled but WasEmulationDetermined is not
        /// set to true here.
        /// </summary>
        private void HandleTorqueControllerStart(TorqueControllerStartEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            if (args.MotorType != MotorTypeIdentifier)
            {
                return;
            }

            // Handled is set before the motor is touched, so even a failed read stops other
            // modules from answering.
            args.Handled = true;

            args.EmulationName = "Endura emulation";

            if (!CommManager.RefreshRAMFromvEE())
            {
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.");
                return;
            }

            Tuple<bool, ushort> result = CommManager.ReadRamWord(EnduraSettingRamAddress);

            if (!result.Item1)
            {
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.");
                return;
            }

            args.WasEmulationDetermined = true;
            // The flag is reported as determined while IsEmulationSupported is reported as false
            // for this motor.
            args.IsEmulationSupported = false;

            //Ensure that the emulation settings bit only affects bit zero (don't affect any other bit).
            byte emulationMask = (byte)((result.Item2) & 0x00FF);
            // Only the low byte is kept and bit zero is tested. For example, a word of 0x0301
            // gives low byte 0x01 and emulation on, while 0x0300 gives emulation off.
            args.IsEmulationOn = ((emulationMask & EmulationSettingBit) == EmulationSettingBit);
        }

        /// <summary>
        /// Sets the emulation bit in motor RAM. The bit is set from args.Requested, keeping the
        /// other bits of the current value read back from the motor. Actual then echoes Requested when the
        /// write succeeds and takes its opposite when the write fails.
        /// </summary>
        private void HandleTorqueEmulationChange(TorqueEmulationChangeEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            if (args.MotorType !=  MotorTypeIdentifier)
            {
                return;
            }

            args.Handled = true;

            //Refresh test mode/pass thru mode timers
            if (DateTime.Now > args.PriorOperationTime.AddSeconds(ModeRefreshSeconds))
            {
                // Re-activation happens only when more than ModeRefreshSeconds have passed since
                // args.PriorOperationTime. For example, a prior operation 30 seconds ago triggers
                // it, and one 10 seconds ago does not.
                CommManager.EnsurePasstruAndTestModeActive();
            }

            Tuple<bool, ushort> result = CommManager.ReadRamWord(EnduraSettingRamAddress);

            // A failed read returns with Actual untouched and the event already handled.
            if (!result.Item1)
            {
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, "Could not read from motor's RAM.");
                return;
            }
    
            // Only bit zero changes and all other bits are kept; for example, requesting on turns
            // 0x0004 into 0x0005 and requesting off turns 0x0005 into 0x0004.
            ushort newEmulationSetting = result.Item2;

            //Set bit zero emulation bit on/off
            newEmulationSetting = (ushort)(args.Requested ? (newEmulationSetting | EmulationSettingBit) : (newEmulationSetting & ~EmulationSettingBit));

            // The write result is the only confirmation, because the word is not read back after
            // writing.
            bool writeEmulationResult = CommManager.WriteRamWord(EnduraSettingRamAddress, newEmulationSetting);

            args.Actual = writeEmulationResult ? args.Requested : !args.Requested;
        }

        /// <summary>
        /// Finds the motor type byte in raw memory blocks the caller read from a motor. The offset
        /// of parameter eeMPT comes from the secondary EE map of a freshly created user memory, and
        /// the first block that covers that offset supplies the byte. If no block covers it,
        /// Handled stays false so another module can answer.
        /// </summary>
        private void DiveInDetermineMotorType(DiveInDetermineConnectedMotorTypeEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            //determine type
            short offsetOfMotorType = MotorProgramService.CreateUserMemory(null).SecondaryUserMemory.EEMap.OffsetOfParameter("eeMPT");

            // Each entry maps a start address to its bytes, and a block covers the offset when Key
            // <= offset < Key + length. For example, a block at 256 with 64 bytes covers 256 to
            // 319, so an offset of 270 reads index 14.
            foreach(KeyValuePair<uint, byte[]> map in args.MotorData)
            {
                if (map.Key <= offsetOfMotorType && offsetOfMotorType < map.Key + map.Value.Length)
                {
                    args.Handled = true;
                    args.MotorType = map.Value[offsetOfMotorType - map.Key];
                    return;
                }
            }
        }

        #endregion

        #endregion

        #region OpenMotorProgramConfigurationView Override

        /// <summary>
        /// Common opening step for new, saved and motor-read programs. If an open view matches the
        /// program's Id and its application name (compared case-insensitively), that view is simply
        /// activated. With overrite set, the active view is refilled in place. Every other case
        /// creates a new view through InitializeProgramViewModel.
        /// </summary>
        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overrite = false, bool loadFromMotor = false)
        {
            userAbort = false;

            if (OpenedMotorPrograms != null && OpenedMotorPrograms.Any(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                (OpenedMotorPrograms.FirstOrDefault(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase))).ViewModel.IsActive = true;
                return true;
            }

            // In overwrite mode, no active view returns false, and either side not being this
            // product's types also returns false. A matching speed count rebinds the model into
            // the active view. A different speed count asks the user, who may abort; once
            // confirmed, it falls through to open a new view instead.
            if (overrite)
            {
                var existingView = OpenedMotorPrograms.FirstOrDefault(mp => ((MotorProgramViewModel)mp.DataContext).IsActive);

                if (existingView != null)
                {
                    var eProIIViewModel = existingView.DataContext as EnduraProII460MotorProgramViewModel;
                    var eProIIProgramModel = programModel.ProgramConfiguration as EnduraProII460ConfigurationModel;

                    if (eProIIProgramModel == null || eProIIViewModel == null)
                    {
                        return false;
                    }

                    if (eProIIViewModel.ConfigurationViewModel.Model.MaxDiscreteSpeedsSupported != eProIIProgramModel.MaxDiscreteSpeedsSupported)
                    {
                        if (!InteractivityService.ConfirmationDialog(EnsiteAir460.Resources.Msg_ConfirmOverrideToDifferenMaxDiscreteSpdsApp, EnsiteAir460.Resources.LOGGING_MODULE_NAME))
                        {
                            userAbort = true;
                            return false;
                        }
                    }
                    else
                    {
                        // BindModel swaps the configuration into the existing view, IsDirty marks
                        // it unsaved, and the lab editor gets the new user memory, so all three
                        // stay on the same program.
                        eProIIViewModel.ConfigurationViewModel.BindModel(eProIIProgramModel, true);
                        eProIIViewModel.IsDirty = true;
                        eProIIViewModel.LabEditorViewModel.UserMemory = eProIIProgramModel.UserMemory;

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Builds and registers one program view. It resets MotorType, creates a view model with
        /// its own region manager, and wires the Save and WriteToMotor proxies before the view is
        /// added to the content region. Each exception type gets its own log message, after which
        /// the view is removed from OpenedMotorPrograms and false is returned.
        /// </summary>
        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView view = null;

            MotorType = new MotorType
            {
                TypeIdentifier = (int)Constants.PRODUCT_TYPE,
                Title = EnsiteAir460.Resources.MotorTypeTitle1,
                DefinitionFile = DorsaTra.Motors.EnsiteAir460.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = DorsaTra.Motors.EnsiteAir460.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            try
            {
                // Each program view gets its own region manager, so the ConfigurationRegion and
                // ToolbarRegion names used below do not clash between open programs.
                var regionManager = NavigationService.CreateRegionManager();

                // The lab editor is shown only under an internal-use license, while factory and
                // distributor labels are always shown.
                var viewModel = new EnduraProII460MotorProgramViewModel(programModel, _configurationBusinessLogic,
                    ServiceLocator.Current.GetInstance<IInteractivityService>(), SharedVariablesService,
                    Logger, MotorType, isEditMode, loadFromMotor)
                {
                    RegionManager = regionManager,
                    IsEditMode = isEditMode,
                    ShowLabEditor = LicenseProvider.IsInternalUse,
                    ShowDistributorLabel = true,
                    ShowFactoryLabel = true,
                    LabEditorViewModel = new DorsaTra.Motors.EnsiteAir460.ViewModels.EnsiteAir460LabEditorViewModel(this.Logger, this.InteractivityService)
                };
                viewModel.IsActive = true;
                viewModel.FactoryLabelEditorViewModel = new LabelEditorViewModel(this.Logger, this.ApplicationSettingsService, this.InteractivityService);
                viewModel.DistributorLabelEditorViewModel = new LabelEditorViewModel(this.Logger, this.ApplicationSettingsService, this.InteractivityService);

                // Lets the view model ask this module to open another program view.
                viewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;

                // New programs get a generated application name as their header; edit mode keeps
                // the loaded one.
                if (!isEditMode)
                {
                    viewModel.Header = GetNewApplicationName();
                }

                view = new MotorProgramView(viewModel);

                // A single Save on the view runs the configuration save, both label serializers
                // and the view model's own save command. WriteToMotor runs only the
                // configuration's write.
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.ConfigurationViewModel.Save);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.WriteToMotor.RegisterCommand(viewModel.ConfigurationViewModel.WriteToMotor);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.SaveCommand);
                // The view is tracked before it is placed in regions, so the catch blocks can take
                // it back out if a later step throws.
                OpenedMotorPrograms.Add(view);

                NavigationService.AddViewToRegion("ContentRegion", view);

                var configurationView = new ConfigurationView(viewModel.ConfigurationViewModel, Constants.PRODUCT_TYPE);
                // Added through the scoped region manager, so the configuration view lands inside
                // this program view only.
                NavigationService.AddViewToRegion(regionManager, "ConfigurationRegion", configurationView);

                // Each label editor, factory and distributor, is configured with its own view
                // model and with the label text stored in the program configuration.
                ConfigureLabelEditor(view.FactorylabelEditorSettingsView, view.FactoryLabelEditor, view, viewModel.ShowFactoryLabel,
                    regionManager, viewModel.FactoryLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.FactoryLabel);

                ConfigureLabelEditor(view.DistributorLabelEditorSettingsView, view.DistributorLabelEditor, view, viewModel.ShowDistributorLabel,
                    regionManager, viewModel.DistributorLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.DistributorLabel);

                if (viewModel.ShowLabEditor)
                {
                    // The toolbar is filled only when ShowLabEditor allows it, which depends on
                    // the internal-use license.
                    NavigationService.AddViewToRegion(regionManager, "ToolbarRegion", new LabEditorToolBarView(viewModel.LabEditorViewModel));
                }

                return true;
            }
            catch (CorruptedMetadataException ex)
            {
                OpenedMotorPrograms.Remove(view);
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_InvalidMetadataXml, ex);
            }
            catch (CorruptedFileException ex)
            {
                OpenedMotorPrograms.Remove(view);
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_InvalidProgramXml, ex);
            }
            catch (Exception ex)
            {
                OpenedMotorPrograms.Remove(view);
                Logger.Error(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_UnableToLoadProgramData, ex);
            }

            return false;
        }

        #endregion

        #region DependenciesSetup

        /// <summary>
        /// Fills the container for this product. Keyed registrations use the product type as their
        /// name, so registrations for other products can coexist. The InjectionConstructor calls
        /// below resolve their arguments through the service locator at registration time, so every
        /// service they need must already be registered above; reordering these lines would break
        /// those resolutions.
        /// </summary>
        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();

            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            container.RegisterType(typeof(ILabelEditorService), typeof(LabelEditorService));

            // The dev unit descriptor is registered under the product type name and is fetched by
            // that name for the dev unit view model further down.
            container.RegisterType(typeof(IDevUnitDescriptor), typeof(EnsiteAir460.BusinessLogic.DevUnitBusinessLogic), Constants.PRODUCT_TYPE.ToString());

            container.RegisterType(typeof(IUserMemoryService), typeof(EnsiteAir460.BusinessLogic.UserMemoryService));

            //register program service
            container.RegisterType<IEnduraProII460MotorProgramService, EnduraProII460MotorProgramService<UserMemoryEnduraProII460, SecondaryUserMemoryEnsiteAir460>>();

            // CrossProgrammingConverter creates its converter with Activator, not through this
            // registration. The business logic registered next gets its repository through
            // ResolvedParameter when the business logic is built, while the license provider and
            // logger are resolved immediately.
            container.RegisterType(typeof(ICrossProgrammingConverter), typeof(EnduraProII460CrossProgrammingConverter));

            //register business logic
            container.RegisterType<IConfigurationBusinessLogic, EnduraProII460ConfigurationBusinessLogic>(Constants.PRODUCT_TYPE.ToString(),
                new InjectionConstructor(new ResolvedParameter<EnsiteAir460MetadataRepository>("repository"), container.Resolve<ILicenseProvider>(),
                container.Resolve<IAppLogger>()));

            //register repository
            container.RegisterType<IMetadataRepository, EnsiteAir460MetadataRepository>(Constants.PRODUCT_TYPE.ToString());

            // ContainerControlledLifetimeManager keeps one shared model per container, so the
            // three view model registrations that follow each receive that same instance.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType<DevelopmentUnitAndAnalyzerSharedModel>(
                new ContainerControlledLifetimeManager());

            // Constructor arguments are resolved once here and reused, so every dev unit view
            // model built from this registration shares those service instances.
            container.RegisterType<DevUnitContentViewModelBase, ViewModels.DevUnit.DevUnitContentViewModel>(Constants.PRODUCT_TYPE.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IAppLogger>(),
                    ServiceLocator.Current.GetInstance<ICommunicationService>(),
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(Constants.PRODUCT_TYPE.ToString()),
                    ServiceLocator.Current.GetInstance<INavigationService>(),
                    ServiceLocator.Current.GetInstance<IInteractivityService>(),
                    ServiceLocator.Current.GetInstance<ICommManager>(),
                    ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IDevUnitDescriptor>(Constants.PRODUCT_TYPE.ToString()),
                    ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                    ServiceLocator.Current.GetInstance<IUserMemoryService>(),
                    ServiceLocator.Current.GetInstance<IHelpService>(),
                    ServiceLocator.Current.GetInstance<IEnduraProII460MotorProgramService>(),
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // Summary view model for this product, keyed by product type and given the same shared
            // model.
            container.RegisterType<ProgramSummaryViewModelBase, EnsiteAir460ProgramSummaryViewModel>(Constants.PRODUCT_TYPE.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(Constants.PRODUCT_TYPE.ToString()),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IEnduraProII460MotorProgramService>(),
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            // Analysis graph view model, also bound to the shared model, so the dev unit, summary
            // and graph view models hold the same instance.
            container.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(Constants.PRODUCT_TYPE.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));
        }

        #endregion

        /// <summary>
        /// Reads a program from the connected motor on a worker thread and opens it. Handled is set
        /// at once because Task.Run returns before the read finishes. NFC interfaces use
        /// ReadFromMotorNfc and serial ones use ReadFromMotor, and both may call
        /// GetDataRecoveryInfo during the read. Success opens the view, a user abort is logged as a
        /// warning, and any other outcome is logged and shown in an error dialog.
        /// </summary>
        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            args.Handled = true;

            //allow asynchronous operation so the UI may update while the module is waiting for response
            Task.Run(()=> 
            {
                try
                {
                    var userAbort = false;
                    var opened = false;

                    // Starts as TimeOut and is updated only by the serial read, so an NFC failure
                    // without a user abort is reported as a read failure.
                    MotorReadCode readCode = MotorReadCode.TimeOut;

                    NotificationId = InteractivityService.ShowNotification(DorsaTra.Common.CommonResource.MSG_READ_FROM_MOTOR);

                    // Empty user memory that the read routines fill in place.
                    var userMemory = Infrastructure.Helpers.MemoryMapHelper.CreateUserMemory();

                    var motorProgramService = ServiceLocator.Current.GetInstance<IEnduraProII460MotorProgramService>();

                    bool retVal;

                    if (!IsSerialTypeInterface)
                    {
                        retVal = motorProgramService.ReadFromMotorNfc(userMemory, out _, false, GetDataRecoveryInfo);
                    }
                    else
                    {
                        retVal = motorProgramService.ReadFromMotor(userMemory, out readCode, 
                        false, true, GetDataRecoveryInfo);
                    }

                    InteractivityService.HideNotification(NotificationId);

                    // Zero marks the notification as already hidden, which the finally block
                    // checks.
                    NotificationId = 0;

                    if (retVal)
                    {
                        // The view must be built on the UI thread. Invoke is synchronous, so
                        // opened and userAbort are set before they are tested below.
                        Application.Current.Dispatcher.Invoke(()=> 
                        {
                            var programModel = InitializeProgramModel(userMemory);

                            // args.Override sends the result into the active view instead of a new
                            // one.
                            opened = OpenMotorProgramConfigurationView(programModel, out userAbort, loadFromMotor: true, overrite: args.Override);
                        });

                        if (opened)
                        {
                            Logger.Info(LogTypes.APPLICATION, EnsiteAir460.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_ReadFromMotorSuccess);
                            return;
                        }
                    }

                    if (userAbort || readCode == MotorReadCode.UserAbort)
                    {
                        Logger.Log(LogTypes.APPLICATION, LogLevels.WARN, EnsiteAir460.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_ReadFromMotorAborted);
                    }
                    else
                    {
                        Logger.Log(LogTypes.APPLICATION, LogLevels.ERR1, EnsiteAir460.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_DataReadFailureOutput);
                        InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_DataReadFailure, DorsaTra.Common.CommonResource.Title_MotorReadFailure);
                    }
                    
                    return;

                }
                catch (Exception ex)
                {
                    Logger.Log(LogTypes.APPLICATION, LogLevels.ERR1, EnsiteAir460.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_ReadFromMotorError);
                    Logger.Error(LogTypes.ERROR, EnsiteAir460.Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                }
                finally
                {
                    // The finally block covers every exit, including the early return on success.
                    // It hides the notification only if an exception came before the notification
                    // was hidden.
                    args.Handled = true;
                    //if the OperationWaitingNotification has not been hidden yet then hide it
                    if (NotificationId != 0)
                    {
                        InteractivityService.HideNotification(NotificationId);
                    }
                }
            });
        }

        /// <summary>
        /// Asks the user for recovery details through a recovery window. The result is whatever
        /// DataRecoveryInfo the notification object holds once ShowRecoveryWindow returns. This
        /// method is passed as a callback to the read routines and to FilterPrograms.
        /// </summary>
        protected override DataRecoveryInfo GetDataRecoveryInfo()
        {
            var serialLabelRequestPrompt = new MotorRecoveryNotification();
            serialLabelRequestPrompt.Title = DorsaTra.Common.CommonResource.Title_SerialNumberPrompt;
            var motorRecoveryRequestViewModel = new EnsiteAir460MotorRecoveryRequestViewModel();

            InteractivityService.ShowRecoveryWindow(motorRecoveryRequestViewModel, serialLabelRequestPrompt);

            return serialLabelRequestPrompt.DataRecoveryInfo;
        }

        /// <summary>
        /// Filters the program list through the program service and keeps the returned
        /// configuration model for the next call. A motor read for this type gets the recovery
        /// callback. Otherwise filtering runs without the callback, and only when the connected
        /// motor is this product.
        /// </summary>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);

            if(args.Handled)
            {
                return;
            }

            if (args.ReadMotorData && args.MotorTypeId == MotorType.TypeIdentifier)
            {
                _configurationModel = ((IEnduraProII460MotorProgramService)MotorProgramService).FilterPrograms(
                    args, _configurationModel, GetDataRecoveryInfo);
            }
            else if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier == (int)Constants.PRODUCT_TYPE)
            {
                _configurationModel = ((IEnduraProII460MotorProgramService)MotorProgramService).FilterPrograms(
                    args, _configurationModel, null);
            }
        }

        /// <summary>
        /// Claims unhandled selection changes and fills the event arguments through
        /// ExtractProgramData. The local model only serves as the ref target and is dropped
        /// afterwards.
        /// </summary>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);

            if(args.Handled)
            {
                return;
            }

            args.Handled = true;

            EnduraProII460ConfigurationModel model = null;

            ExtractProgramData(args, ref model);

        }

        /// <summary>
        /// For programs of this type, the base extracts the model, and the horsepower description,
        /// notes and voltage are then copied from it. For foreign types, the data comes from an
        /// application file through the cross-programming converter, and the label diagram is built
        /// as well. Each converter result is used only when its success flag, Item1, is true.
        /// </summary>
        protected override void ExtractProgramData<T>(FactoryProgrammerSelectedProgramChangedArgs args, ref T model)
        {
            if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
            {
                base.ExtractProgramData(args, ref model);

                if (model is EnduraProII460ConfigurationModel epmodel)
                {
                    args.HorsePower = EnumUtils<HorsePower>.GetDescription(epmodel.HP);

                    args.Notes = epmodel.Notes;
                    args.Voltage = epmodel.Voltage;
                }
            }
            else
            {
                // check if Endura application exists
                var applicationFileName = $"{args.ApplicationName}.MELVAVEL_Application";
                // Looks first for the file with the .MELVAVEL_Application extension in the configured
                // application folder.
                var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationFileName);

                // if Endura application file doesnt exist look for x13 file
                if(!File.Exists(applicationPath))
                {
                    // The X13 extension is tried only for the X13 product type. Other types keep
                    // the .MELVAVEL_Application path even when that file does not exist.
                    if (args.MotorTypeIdentifier == (int)DorsaTra.Common.ProductTypes.X13)
                    {
                        applicationFileName = $"{args.ApplicationName}.X13_Application";
                        applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationFileName);
                    }
                }

                var hpResult = CrossProgrammingConverter.GetHorsepower(applicationPath, args.ProgramName);
                if (hpResult.Item1)
                {
                    args.HorsePower = EnumUtils<HorsePower>.GetDescription(hpResult.Item2);
                }

                var notResult = CrossProgrammingConverter.GetProgramNotes(applicationPath, args.ProgramName);
                if (notResult.Item1)
                {
                    args.Notes = notResult.Item2;
                }

                // On this path, the label is taken from GetFactoryProgrammerLabelDiagram.
                args.Label = GetFactoryProgrammerLabelDiagram(args);
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached in _legacyLabelConverter.
        /// </summary>
        protected ILegacyLabelConverter LabelConverter => _legacyLabelConverter ?? (_legacyLabelConverter = ServiceLocator.Current.GetInstance<ILegacyLabelConverter>());

        /// <summary>
        /// Returns the label diagram for the selected program. Programs of this type use the base
        /// result. For other types, the serialized factory label is read through the converter and
        /// turned into a diagram. A failed read or an empty label gives null, and any exception is
        /// logged and also gives null.
        /// </summary>
        protected override object GetFactoryProgrammerLabelDiagram(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            try
            {
                if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
                {
                    return base.GetFactoryProgrammerLabelDiagram(args);
                }

                // Here the X13 extension is the fallback for any motor type whose .MELVAVEL_Application
                // file is missing.
                var applicationFileName = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, $"{args.ApplicationName}.MELVAVEL_Application")) ? $"{args.ApplicationName}.MELVAVEL_Application" : $"{args.ApplicationName}.X13_Application";
                var applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationFileName);

                var result = CrossProgrammingConverter.GetSerializedFactoryLabel(applicationPath, args.ProgramName);

                if (!result.Item1)
                {
                    return null;
                }

                var service = ServiceLocator.Current.GetInstance<ILabelEditorService>();

                DrawablePicture drawablePicture = service.GetDrawablePicture(result.Item2);

                // An empty serialized label gives no diagram.
                if (string.IsNullOrEmpty(result.Item2))
                {
                    return null;
                }

                return LabelEditorHelper.GetDiagramFromDrawablePicture(drawablePicture);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.APPLICATION, Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Modules.MotorProgram.Resource.Msg_GetFactoryProgrammerLabelDiagramError, ex);
                return null;
            }
        }

        /// <summary>
        /// Created with Activator on first use instead of being resolved from the container, then
        /// cached in _crossProgrammingConverter.
        /// </summary>
        protected ICrossProgrammingConverter CrossProgrammingConverter => _crossProgrammingConverter ?? (_crossProgrammingConverter = (ICrossProgrammingConverter)Activator.CreateInstance(typeof(EnduraProII460CrossProgrammingConverter)));

    }
}
