/*
 * Connects the shared motor-program framework to the Outdoor motor type. It registers this type's
 * services and view models in the Unity container, and it answers application-wide events:
 * creating, opening, validating and moving programs; reading a program from a connected motor;
 * dumping motor memory; setting an emulation bit in motor RAM; and supplying factory-programmer
 * details. Every event handler first checks the Handled flag and the motor type, so other motor
 * modules receiving the same event are left alone. All new, opened and read-back programs pass
 * through OpenMotorProgramConfigurationView, which either reactivates an existing tab, overwrites
 * the active one or builds a new one in InitializeProgramViewModel.
 */
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Utilities.Logging;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Views;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Views.ApplicationListToolBarButtons;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.CrossProgramming;
using DorsaTra.Motors.Outdoor460.DataAccess;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.Helpers;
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
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.LegacyLabelConverter;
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
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using CommonResource = DorsaTra.Common.CommonResource;
using Resource = DorsaTra.Modules.MotorProgram.Resource;
using Constants = DorsaTra.Motors.Outdoor460.Constants;
using MemoryMapHelper = DorsaTra.Motors.Outdoor460.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.Outdoor460
{
    /// <summary>
    /// Closes the base module's generic slots with this motor's configuration model,
    /// cross-programming converter, program view model, primary and secondary user memory types and
    /// configuration view model.
    /// </summary>
    [Module(ModuleName = "Outdoor460MotorProgramModule")]
    public class Outdoor460MotorProgramModule
       : MotorProgramModuleBase<Outdoor460ConfigurationModel, Outdoor460CrossProgrammingConverter,
            Outdoor460MotorProgramViewModel, UserMemoryOutdoor460, Outdoor460ConfigurationViewModel, SecondaryUserMemoryOutdoor460>
    {
        /// <summary>
        /// Configuration returned by the last motor-data program filter; HandleOnUpdateProgramsList
        /// reuses it for later refreshes while a motor is connected and resets it to null before
        /// each new motor read.
        /// </summary>
        private Outdoor460ConfigurationModel _configurationModel;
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
        /// Every dependency is forwarded to the base module together with the module name, the
        /// value 50 and the black box type constant.
        /// </summary>
        public Outdoor460MotorProgramModule(INavigationService navigationService,
            ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager,
            IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService,
            IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider)
            : base("Outdoor460MotorProgramModule", 50,
                  navigationService, communicationService, moduleTracker, commManager, interactivityService,
                  sharedVariablesService, logger, applicationSettingsService, licenseProvider, Constants.BLAK_BOX_TYPE)
        {
            // View type the framework shows for this motor's new-program buttons.
            NewButtonsViewType = typeof(NewButtonsView);

            // Motor type published to the framework at load; InitializeProgramViewModel later
            // replaces it with the same fields but a different title resource.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.Outdoor,
                Title = Resources.MotorTypeTitle2,
                DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            // Looked up by the product-type name held in the base class, so it resolves the named
            // IConfigurationBusinessLogic registration rather than a default one.
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
            // The motor-specific service is stored in the base-typed property; handlers below cast
            // it back to IOutdoor460MotorProgramService to reach the speed, validity, move and
            // filter operations.
            MotorProgramService = ServiceLocator.Current.GetInstance<IOutdoor460MotorProgramService>();

            // The three subscriptions below are private handlers that run for every motor module's
            // event; each one returns early unless the event is still unhandled and concerns this
            // motor.
            communicationService.SubscribeToEvent<TorqueControllerStartEvent, TorqueControllerStartEventArgs>(HandleTorqueControllerStart);
            communicationService.SubscribeToEvent<TorqueEmulationChangeEvent, TorqueEmulationChangeEventArgs>(HandleTorqueEmulationChange);
            communicationService.SubscribeToEvent<DiveInDetermineConnectedMotorTypeEvent, DiveInDetermineConnectedMotorTypeEventArgs>(DiveInDetermineMotorType);
        }

        #endregion

        /// <summary>
        /// Produces a text dump of this motor's primary and secondary memory maps and hands it to
        /// the email routine.
        /// </summary>
        protected override void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            // The base handler runs first and may claim the event, in which case nothing more is
            // done here.
            base.HandleOnOutputMotorMemoryService(args);

            if (args.Handled)
            {
                return;
            }

            // Claims the event before the possibly slow output generation so other modules skip
            // it.
            args.Handled = true;

            UserMemoryOutdoor460 userMemory = new UserMemoryOutdoor460();

            // A PrimaryMemoryType of -1 keeps the memory map type that a new UserMemoryOutdoor460
            // starts with.
            if (args.PrimaryMemoryType != -1)
            {
                userMemory.MemoryMapType = args.PrimaryMemoryType;
            }

            // The secondary memory is built over the secondary map in AllAddresses mode, so the
            // dump covers every secondary address rather than a subset.
            string strOutput = GenerateMemoryOutput(MemoryMapHelper.GetUserMemoryMap(), userMemory,
                MemoryMapHelper.GetSecondaryMemoryMap(),
                new SecondaryUserMemoryOutdoor460(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.AllAddresses));

            // The progress notification is hidden and its id cleared to -1 whether or not any
            // output was produced.
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;

            // An empty dump produces no email.
            if (strOutput.Length <= 0) return;

            EmailMotorMemoryOutput(strOutput);
        }

        /// <summary>
        /// Adds this assembly's XAML template dictionaries to the application resources after the
        /// base templates, so their templates and keys can be found anywhere in the application.
        /// </summary>
        protected override void RegisterMotorTemplates()
        {
            base.RegisterMotorTemplates();

            Uri dataTemplatesDictionaryUri = new Uri("pack://application:,,,/DorsaTra.Motors.Outdoor460;component/Templates/Outdoor460Templates.xaml", UriKind.RelativeOrAbsolute);
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = dataTemplatesDictionaryUri });

            Uri motorTypeTreeNodeTemplateDictionaryUri = new Uri("pack://application:,,,/DorsaTra.Motors.Outdoor460;component/Templates/Outdoor460MotorTypeTreeNodeTemplate.xaml", UriKind.RelativeOrAbsolute);
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = motorTypeTreeNodeTemplateDictionaryUri });
        }

        /// <summary>
        /// The incoming args are cast with as and used without a null check, so this override
        /// expects a NewProgramEventArgs.
        /// </summary>
        protected override void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            NewProgramEventArgs args = baseEventArgs as NewProgramEventArgs;

            // A count of 0 means no speed count was chosen: it becomes 9 when the license allows
            // nine-speed mode and 5 otherwise.
            if (args.MaxDescritSpeedCount == 0)
            {
                args.MaxDescritSpeedCount = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Outdoor) ? 9 : 5;
            }

            OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, args.MaxDescritSpeedCount);
        }

        /// <summary>
        /// Cancels loading of a program of this motor type when the service finds it invalid in its
        /// application file; programs of other types pass through untouched.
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

        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }

            // The speed setting is read before validation, so even a cancelled application
            // receives its AdditionalInformation text.
            MaxDiscreteSpeeds? maxDiscreteSpeeds = ((IOutdoor460MotorProgramService)MotorProgramService).GetApplicationSpeed(args.Application);

            if (!((IOutdoor460MotorProgramService)MotorProgramService).ApplicationIsValid(args.Application.FilePath))
            {
                args.Cancel = true;
            }

            // Only FIVE produces "5 Speeds"; any other value, including null when no speed could
            // be determined, is shown as "9 Speeds".
            args.Application.AdditionalInformation = maxDiscreteSpeeds == MaxDiscreteSpeeds.FIVE ? "5 Speeds" : "9 Speeds";
        }

        /// <summary>
        /// Switches this motor's tree node to the template keyed
        /// Outdoor460MotorTypeTreeNodeMultiple when there is no region manager and the license
        /// allows both five- and nine-speed modes; otherwise the key set by others is kept.
        /// </summary>
        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
            {
                return;
            }

            if (args.RegionManager == null)
            {
                if (LicenseProvider.IsFiveSpeedModeSupported(ProductTypes.Outdoor) && LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Outdoor))
                {
                    args.ItemTemplateKey = "Outdoor460MotorTypeTreeNodeMultiple";
                }
            }
        }

        /// <summary>
        /// Opens a new configuration view for the clicked menu entry, choosing how many discrete
        /// speeds the new program supports.
        /// </summary>
        protected override void HandleOnApplicationListContextMenuItemClicked(ApplicationListContextMenuItemClickedEventArgs args)
        {
            base.HandleOnApplicationListContextMenuItemClicked(args);

            // Compares with the Outdoor product type directly rather than with
            // MotorTypeIdentifier.
            if (args.MotorType?.TypeIdentifier != (int)ProductTypes.Outdoor)
            {
                return;
            }

            // License default used by NewApp and as the fallback for NewProg: 9 with a nine-speed
            // license, otherwise 5.
            int maxDiscreteSpeedCount = LicenseProvider.IsNineSpeedModeSupported(ProductTypes.Outdoor) ? 9 : 5;

            switch (args.ContextMenuItemId)
            {
                case "NewApp":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, maxDiscreteSpeedCount);
                    break;
                case "NewApp5Speeds":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, 5);
                    break;
                case "NewApp9Speeds":
                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, 9);
                    break;
                case "NewProg":
                    // A new program inherits the speed setting stored in its application file; if
                    // that cannot be determined, the license default from above is used.
                    MaxDiscreteSpeeds? maxDiscreteSpeeds = ((IOutdoor460MotorProgramService)MotorProgramService).GetApplicationSpeed(args.MotorApplication.FilePath);
                    if (maxDiscreteSpeeds.HasValue)
                    {
                        maxDiscreteSpeedCount = (int)maxDiscreteSpeeds.Value;
                    }

                    OpenNewMotorProgramConfigurationView(args.MotorType, args.MotorApplication, maxDiscreteSpeedCount);
                    break;
            }
        }

        /// <summary>
        /// The base handler runs first. For a program of this module's own type its CanMove answer
        /// is replaced by the service's verdict for this program and target application; a program
        /// of another motor type keeps the base handler's answer.
        /// </summary>
        protected override void HandleOnProgramCanMoveValidation(ProgramCanMoveValidationEventArgs args)
        {
            base.HandleOnProgramCanMoveValidation(args);
            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
                return;

            args.CanMove = ((IOutdoor460MotorProgramService)MotorProgramService)
                .ProgramCanMoveValidation(args.ProgramInformation, args.ApplicationName);
        }

        /// <summary>
        /// Builds a blank program model for the given speed count and opens it as a new, non-edit
        /// view.
        /// </summary>
        private void OpenNewMotorProgramConfigurationView(MotorType motor, MotorApplicationInformation application, int maxDiscreteSpeeds)
        {
            MotorProgramModel programModel = new MotorProgramModel
            {
                ProgramConfiguration = new Outdoor460ConfigurationModel((MaxDiscreteSpeeds)maxDiscreteSpeeds),
                Application = application != null ? new ApplicationDataModel(application) : new ApplicationDataModel(motor)
            };

            // Initialize must run before the view is opened so the new configuration starts
            // populated.
            programModel.ProgramConfiguration.Initialize();

            bool ignored;
            // Whether the open succeeded or was aborted is not used for new programs.
            OpenMotorProgramConfigurationView(programModel, out ignored);
        }

        /// <summary>
        /// Builds a program model from memory read off a motor, taking the discrete-speed count
        /// from that memory so the configuration matches the motor's setting.
        /// </summary>
        protected override MotorProgramModel InitializeProgramModel(UserMemoryOutdoor460 userMemory)
        {
            var maxDiscreteSpeeds = userMemory.MaxDiscreteSpeeds;
            Outdoor460ConfigurationModel configurationModel = new Outdoor460ConfigurationModel(userMemory, maxDiscreteSpeeds);

            return new MotorProgramModel(userMemory, configurationModel);
        }

        /// <summary>
        /// Loads a saved program and its application from disk, validates it and opens it in edit
        /// mode.
        /// </summary>
        protected override void OpenExistingMotorProgramConfigurationView(OpenProgramEventArgs args)
        {
            // A read failure is logged and stops the open; a null configuration skips both
            // validation and user-memory initialization.
            if (!GetMotorProgramWithApplication(args.ProgramInformation.Application.FilePath, args.ProgramInformation.Name, out ApplicationDataModel application, out Outdoor460ConfigurationModel configurationModel))
            {
                Logger.Log(LogTypes.MotorProgram, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.Msg_UnableToReadApplicationData, null, "");
                return;
            }

            // Validation may throw on malformed content, so both a false result and an exception
            // are logged as invalid program data and stop the open.
            try
            {
                if (configurationModel != null && !configurationModel.Validate())
                {
                    Logger.Log(LogTypes.MotorProgram, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.Msg_InvalidProgramXml, null, "");
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, Resources.Msg_InvalidProgramXml, ex, "");
                return;
            }

            // User memory is built from the validated configuration before the view model binds to
            // it.
            configurationModel?.InitializeUserMemory();

            MotorProgramModel programModel = new MotorProgramModel
            {
                Application = application,
                ProgramConfiguration = configurationModel
            };

            bool ignored;
            OpenMotorProgramConfigurationView(programModel, out ignored, isEditMode: true);
        }

        /// <summary>
        /// Decides whether this module programs the motor. With a Bluetooth box or direct
        /// PC-to-motor link, the file's motor type alone decides: an Outdoor file or one of the
        /// cross-programming types is accepted whatever motor is connected. Over other interfaces
        /// the connected motor must be Outdoor, and the file must then be Outdoor or a
        /// cross-programming type; for example, a cross-programming file sent to an Outdoor motor
        /// over a serial interface returns true at the second check.
        /// </summary>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.BlueToothBox ||
                ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.PcToMotor)
            {
                if (args.FileMotorTypeIdentifier == (int)ProductTypes.Outdoor ||
                    MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))
                {
                    return true;
                }
            }

            if (args.MotorTypeIdentifier != (int)ProductTypes.Outdoor)
            {
                return false;
            }

            if (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier)
            {
                return true;
            }

            if (MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the state of the emulation flag kept in bit 0 of RAM word 0x0B when the torque
        /// controller starts.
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

            // Claimed before any motor I/O, so a failed read still leaves the event handled
            // without WasEmulationDetermined being set.
            args.Handled = true;

            args.EmulationName = "Endura emulation";

            // RAM is refreshed from vEE first, so the word read next reflects the value held in
            // vEE rather than an earlier RAM change.
            if (!CommManager.RefreshRAMFromvEE(false))
            {
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.", "");
                return;
            }

            var readResult = CommManager.ReadRamWord(0x0B);
            if (!readResult.Item1)
            {
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, "Could not read Endura emulation flag from motor.", "");
                return;
            }

            // The flag is marked as determined while emulation support is reported as false.
            args.WasEmulationDetermined = true;
            args.IsEmulationSupported = false;

            // Only the low byte is kept before testing bit 0; for example, a word of 0x1203 gives
            // 0x03 and the flag reads as on, while 0x1202 reads as off.
            byte ramValue = (byte)(readResult.Item2 & 0xFF);

            args.IsEmulationOn = (ramValue & 0x0001) == 0x0001;
        }

        /// <summary>
        /// Sets bit 0 of RAM word 0x0B to the requested state and reports the result through args.Actual.
        /// </summary>
        private void HandleTorqueEmulationChange(TorqueEmulationChangeEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            if (args.MotorType != MotorTypeIdentifier)
            {
                return;
            }

            args.Handled = true;

            // When more than 28 seconds have passed since the prior operation, the communication
            // manager is asked to make sure passthrough and test mode are active again before RAM
            // is touched.
            if (DateTime.Now > args.PriorOperationTime.AddSeconds(28))
            {
                CommManager.EnsurePasstruAndTestModeActive();
            }

            var readResult = CommManager.ReadRamWord(0x0B);
            if (!readResult.Item1)
            {
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, "Could not read from motor's RAM.", "");
                return;
            }

            UInt16 word = readResult.Item2;

            // Bit 0 takes the requested state and the other bits are kept: requesting off turns
            // 0x0005 into 0x0004 and requesting on turns 0x0004 into 0x0005.
            word = args.Requested ? (UInt16)(word | 0x0001) : (UInt16)(word & 0xFFFE);

            bool success = CommManager.WriteRamWord(0x0B, word);

            // A successful write reports the requested state; a failed write reports the opposite
            // of the request.
            args.Actual = success ? args.Requested : !args.Requested;
        }

        /// <summary>
        /// Finds the motor type byte in a memory dump by locating the eeMPT parameter in the
        /// secondary EE map and reading the byte at that address.
        /// </summary>
        private void DiveInDetermineMotorType(DiveInDetermineConnectedMotorTypeEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }

            // A throwaway user memory is created only to reach the secondary EE map and look up
            // the eeMPT offset.
            short eeMPTAddress = MotorProgramService.CreateUserMemory(null).SecondaryUserMemory.EEMap.OffsetOfParameter("eeMPT");

            foreach (KeyValuePair<uint, byte[]> memArea in args.MotorData)
            {
                // An area holds the address when key <= address < key + length; for an area at
                // 0x100 with 0x40 bytes, an offset of 0x120 falls inside and is read from index
                // 0x20. The first matching area wins, and if none matches, the event stays
                // unhandled.
                if (memArea.Key <= eeMPTAddress && eeMPTAddress < memArea.Key + memArea.Value.Length)
                {
                    args.Handled = true;

                    args.MotorType = memArea.Value[eeMPTAddress - memArea.Key];

                    break;
                }
            }
        }

        /// <summary>
        /// Central entry for showing a program. An already open program with the same id and
        /// application name is reactivated. With overwrite, the currently active tab is reused when
        /// the speed counts match; when they differ and the user confirms, a new view is built
        /// instead. Otherwise a new view model and view are created. userAbort is true only when
        /// the user declines that confirmation.
        /// </summary>
        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overwrite = false, bool loadFromMotor = false)
        {
            userAbort = false;

            // Application names are compared case-insensitively under the current culture, and
            // program ids must be equal.
            if (OpenedMotorPrograms != null && OpenedMotorPrograms.Any(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                OpenedMotorPrograms.FirstOrDefault(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)).ViewModel.IsActive = true;
                return true;
            }

            MotorProgramView conflictingProgram = null;

            if (overwrite)
            {
                // Overwrite targets whichever open program tab is currently active, not one
                // matched by id.
                conflictingProgram = OpenedMotorPrograms.FirstOrDefault(mp => ((MotorProgramViewModel)mp.DataContext).IsActive);

                if (conflictingProgram != null)
                {
                    Outdoor460MotorProgramViewModel conflictingProgramViewModel = conflictingProgram.DataContext as Outdoor460MotorProgramViewModel;
                    Outdoor460ConfigurationModel configuration = programModel.ProgramConfiguration as Outdoor460ConfigurationModel;

                    // Both the configuration and the active view model must be of this motor's
                    // types; otherwise nothing is opened.
                    if (configuration == null || conflictingProgramViewModel == null)
                    {
                        return false;
                    }

                    // Rebinding is only possible when both configurations support the same maximum
                    // number of discrete speeds.
                    if (conflictingProgramViewModel.ConfigurationViewModel.Model.MaxDiscreteSpeedsSupported != configuration.MaxDiscreteSpeedsSupported)
                    {
                        if (!InteractivityService.ConfirmationDialog(Resources.Msg_ConfirmOverrideToDifferenMaxDiscreteSpdsApp, Resources.LOGGING_MODULE_NAME))
                        {
                            userAbort = true;

                            return false;
                        }
                    }
                    else
                    {
                        // Same speed count: the active view is rebound to the new configuration in
                        // place, flagged dirty so the change must be saved, and its lab editor is
                        // pointed at the new user memory.
                        conflictingProgramViewModel.ConfigurationViewModel.BindModel(configuration, true);
                        conflictingProgramViewModel.IsDirty = true;
                        conflictingProgramViewModel.LabEditorViewModel.UserMemory = configuration.UserMemory;

                        return true;
                    }
                }
                else
                {
                    // With overwrite requested but no active program, nothing is opened and false
                    // is returned.
                    return false;
                }
            }

            return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Builds the program view model, its view and its regions, and registers the composite
        /// commands; on any failure the view is removed from the open list, the error is logged and
        /// false is returned.
        /// </summary>
        protected override bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView motorProgramView = null;

            // Replaces the module's MotorType with Title1; every view model built afterwards, and
            // later reads of MotorType, use this title.
            MotorType = new MotorType
            {
                TypeIdentifier = (int)ProductTypes.Outdoor,
                Title = Resources.MotorTypeTitle1,
                DefinitionFile = Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = Constants.BLAK_BOX_TYPE
            };

            try
            {
                // Each program view gets its own region manager so its configuration, label and
                // toolbar regions do not collide with other open programs.
                IRegionManager programRegionManager = NavigationService.CreateRegionManager();

                Outdoor460MotorProgramViewModel newViewModel = new Outdoor460MotorProgramViewModel(programModel,
                    _configurationBusinessLogic, ServiceLocator.Current.GetInstance<IInteractivityService>(),
                    SharedVariablesService, Logger, MotorType, isEditMode, loadFromMotor)
                {
                    RegionManager = programRegionManager,
                    IsEditMode = isEditMode,
                    ShowLabEditor = LicenseProvider.IsInternalUse,
                    ShowDistributorLabel = true,
                    ShowFactoryLabel = true,
                    LabEditorViewModel = new Outdoor460LabEditorViewModel(Logger, InteractivityService),
                    IsActive = true
                };

                newViewModel.FactoryLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                newViewModel.DistributorLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);

                Outdoor460MotorProgramViewModel viewModel = newViewModel;

                // The view model can ask for further program views through this module.
                viewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;

                // Only new programs get a generated application name as header; edited programs
                // keep their own.
                if (!isEditMode)
                {
                    viewModel.Header = GetNewApplicationName();
                }

                motorProgramView = new MotorProgramView(viewModel);

                // The Save proxy runs the configuration save, both label serializations and
                // finally the view model's own save; WriteToMotor forwards only to the
                // configuration.
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.ConfigurationViewModel.Save);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);
                viewModel.CommandsProxy.WriteToMotor.RegisterCommand(viewModel.ConfigurationViewModel.WriteToMotor);

                viewModel.CommandsProxy.Save.RegisterCommand(viewModel.SaveCommand);

                // Added to the open list before the regions are filled, so the catch blocks below
                // can take it out again if a later step throws.
                OpenedMotorPrograms.Add(motorProgramView);

                NavigationService.AddViewToRegion("ContentRegion", motorProgramView);

                var configView = new ConfigurationView(viewModel.ConfigurationViewModel, ProductTypes.Outdoor);

                NavigationService.AddViewToRegion(programRegionManager, "ConfigurationRegion", configView);

                // Both label editors are wired with the same program model, each receiving its own
                // label from the program configuration.
                ConfigureLabelEditor(motorProgramView.FactorylabelEditorSettingsView, motorProgramView.FactoryLabelEditor, motorProgramView, viewModel.ShowFactoryLabel, programRegionManager, viewModel.FactoryLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.FactoryLabel);
                ConfigureLabelEditor(motorProgramView.DistributorLabelEditorSettingsView, motorProgramView.DistributorLabelEditor, motorProgramView, viewModel.ShowDistributorLabel, programRegionManager, viewModel.DistributorLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.DistributorLabel);

                if (viewModel.ShowLabEditor)
                {
                    NavigationService.AddViewToRegion(programRegionManager, "ToolbarRegion", new LabEditorToolBarView(viewModel.LabEditorViewModel));
                }

                return true;
            }
            catch (CorruptedMetadataException cmex)
            {
                OpenedMotorPrograms.Remove(motorProgramView);
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, Resource.Msg_InvalidMetadataXml, cmex, "");
            }
            catch (CorruptedFileException cfex)
            {
                OpenedMotorPrograms.Remove(motorProgramView);
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, Resource.Msg_InvalidProgramXml, cfex, "");
            }
            catch (Exception ex)
            {
                OpenedMotorPrograms.Remove(motorProgramView);
                Logger.Error(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, Resource.Msg_UnableToLoadProgramData, ex, "");
            }

            return false;
        }

        /// <summary>
        /// Registers this motor's services and view models in the Unity container under the Outdoor
        /// product-type name. Order matters: the later InjectionConstructor calls resolve their
        /// arguments right away through the service locator, so the named configuration logic,
        /// dev-unit descriptor, user-memory service, program service and shared model must already
        /// be registered.
        /// </summary>
        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();

            IUnityContainer container = ServiceLocator.Current.GetInstance<IUnityContainer>();

            container.RegisterType(typeof(ILabelEditorService), typeof(LabelEditorService));
            container.RegisterType(typeof(IDevUnitDescriptor), typeof(DevUnitBusinessLogic), ProductTypes.Outdoor.ToString());
            container.RegisterType(typeof(IUserMemoryService), typeof(UserMemoryService));
            container.RegisterType<IOutdoor460MotorProgramService, Outdoor460MotorProgramService<UserMemoryOutdoor460, SecondaryUserMemoryOutdoor460>>();
            container.RegisterType(typeof(IOutdoor460CrossProgrammingConverter), typeof(Outdoor460CrossProgrammingConverter));
            // The configuration logic gets its repository resolved by the name "repository" when
            // it is built, while the license provider and logger are resolved once here.
            container.RegisterType<IConfigurationBusinessLogic, Outdoor460ConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString(),
                                                                                                      new InjectionConstructor(
                                                                                                          new ResolvedParameter<Outdoor460MetadataRepository>("repository"),
                                                                                                          container.Resolve<ILicenseProvider>(),
                                                                                                          container.Resolve<IAppLogger>()));
            container.RegisterType<IMetadataRepository, Outdoor460MetadataRepository>(ProductTypes.Outdoor.ToString());

            // Registered with a container-controlled lifetime, so the single shared model resolved
            // below is handed to the dev-unit, summary and analysis view models alike.
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType(typeof(DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());

            // The arguments are concrete instances resolved now, so every DevUnitContentViewModel
            // created later receives these same service objects.
            container.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>(ProductTypes.Outdoor.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IAppLogger>(),
                    ServiceLocator.Current.GetInstance<ICommunicationService>(),
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString()),
                    ServiceLocator.Current.GetInstance<INavigationService>(),
                    ServiceLocator.Current.GetInstance<IInteractivityService>(),
                    ServiceLocator.Current.GetInstance<ICommManager>(),
                    ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IDevUnitDescriptor>(ProductTypes.Outdoor.ToString()),
                    ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                    ServiceLocator.Current.GetInstance<IUserMemoryService>(),
                    ServiceLocator.Current.GetInstance<IHelpService>(),
                    ServiceLocator.Current.GetInstance<IOutdoor460MotorProgramService>(),
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            container.RegisterType<ProgramSummaryViewModelBase, Outdoor460ProgramSummaryViewModel>(ProductTypes.Outdoor.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(ProductTypes.Outdoor.ToString()),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IOutdoor460MotorProgramService>(),
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));

            container.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(ProductTypes.Outdoor.ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<DevelopmentUnitAndAnalyzerSharedModel>()));
        }

        /// <summary>
        /// Reads user memory from the connected motor on a background task and opens it as a
        /// program; UI work is sent to the dispatcher.
        /// </summary>
        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // The event is claimed at once so other modules do not start a second read while the
            // task runs.
            args.Handled = true;

            Task.Run(() =>
            {
                bool userAbort = false;
                // Preset to a success code, so only a serial read that reports Aborted is logged
                // as aborted; an NFC read keeps its own code in nfcReadCode.
                MotorReadCode motorReadCode = MotorReadCode.SuccessNFC;
                MotorReadCode nfcReadCode = default(MotorReadCode);

                try
                {
                    NotificationId = InteractivityService.ShowNotification(CommonResource.MSG_READ_FROM_MOTOR);

                    UserMemoryOutdoor460 userMemory = MemoryMapHelper.CreateUserMemory();

                    IOutdoor460MotorProgramService service = ServiceLocator.Current.GetInstance<IOutdoor460MotorProgramService>();

                    // Non-serial interfaces read over NFC; serial interfaces use the normal read.
                    // Both are given GetDataRecoveryInfo to ask the user for recovery data when
                    // needed.
                    bool readSucceeded = !IsSerialTypeInterface
                        ? service.ReadFromMotorNfc(userMemory, out nfcReadCode, false, GetDataRecoveryInfo)
                        : service.ReadFromMotor(userMemory, out motorReadCode, false, true, GetDataRecoveryInfo);

                    InteractivityService.HideNotification(NotificationId);
                    // Cleared so the finally block does not hide the same notification again.
                    NotificationId = 0;

                    if (readSucceeded)
                    {
                        bool opened = false;

                        // Building the program model and opening the view touch WPF objects, so
                        // both run synchronously on the UI thread; the background task waits for
                        // the result.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MotorProgramModel programModel = InitializeProgramModel(userMemory);

                            opened = OpenMotorProgramConfigurationView(programModel, out userAbort, loadFromMotor: true, overwrite: args.Override);
                        });

                        if (opened)
                        {
                            Logger.Info(LogTypes.MotorProgram, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorSuccess, "");
                            // The finally block still runs after this early return.
                            return;
                        }
                    }

                    // A declined overwrite confirmation or an aborted serial read is logged as a
                    // warning without an error dialog; any other failure, including a read that
                    // succeeded but could not be opened, shows the read-failure dialog.
                    if (userAbort || motorReadCode == MotorReadCode.Aborted)
                    {
                        Logger.Log(LogTypes.MotorProgram, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorAborted, null, "");
                    }
                    else
                    {
                        Logger.Log(LogTypes.MotorProgram, LogLevels.Error, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_DataReadFailureOutput, null, "");

                        InteractivityService.ErrorDialog(CommonResource.Msg_DataReadFailure, CommonResource.Title_MotorReadFailure);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogTypes.MotorProgram, LogLevels.Error, Resources.LOGGING_MODULE_NAME, CommonResource.Msg_ReadFromMotorError, null, "");
                    Logger.Error(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
                }
                finally
                {
                    // A notification left open by an exception is hidden here.
                    args.Handled = true;

                    if (NotificationId != 0)
                    {
                        InteractivityService.HideNotification(NotificationId);
                    }
                }
            });
        }

        /// <summary>
        /// Shows the serial-number recovery window and returns the recovery info that the window
        /// stores on the notification object.
        /// </summary>
        protected override DataRecoveryInfo GetDataRecoveryInfo()
        {
            var dataRecoveryNotification = new MotorRecoveryNotification { Title = CommonResource.Title_SerialNumberPrompt };

            var requestViewModel = new Outdoor460MotorRecoveryRequestViewModel();

            InteractivityService.ShowRecoveryWindow(requestViewModel, dataRecoveryNotification);

            return dataRecoveryNotification.DataRecoveryInfo;
        }

        /// <summary>
        /// Refreshes the program list: after a fresh motor read, programs are filtered against that
        /// motor's data and the resulting configuration is cached; while a motor is connected with
        /// a known type and a cached configuration exists, the cache is reused without prompting;
        /// otherwise every program is listed.
        /// </summary>
        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);

            if (args.Handled)
            {
                return;
            }

            if (args.ReadMotorData && args.MotorTypeId == MotorType.TypeIdentifier)
            {
                // The cache is cleared before filtering so the service filters against the new
                // read rather than an older configuration.
                _configurationModel = null;
                _configurationModel = ((IOutdoor460MotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);

                return;
            }

            if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier > 0)
            {
                // A connected type of 255 never reuses the cache and falls through to the full
                // list.
                if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier != 255 && _configurationModel != null)
                {
                    // No recovery callback is passed when re-filtering from the cache, so the user
                    // is not prompted again.
                    _configurationModel = ((IOutdoor460MotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, null);

                    return;
                }
            }

            LoadAllProgramsList(args);
        }

        /// <summary>
        /// Claims the factory-programmer selection event after the base handler and fills the args
        /// from the selected program.
        /// </summary>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);

            if (args.Handled)
            {
                return;
            }

            args.Handled = true;

            Outdoor460ConfigurationModel model = null;

            ExtractProgramData(args, ref model);
        }

        /// <summary>
        /// For programs of this motor type the base extraction runs and then horsepower text, notes
        /// and voltage are copied from the configuration. Programs of other types are read through
        /// the cross-programming converter, which supplies horsepower and notes from their
        /// application file, and a label diagram is attached.
        /// </summary>
        protected override void ExtractProgramData<T>(FactoryProgrammerSelectedProgramChangedArgs args, ref T model)
        {
            if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
            {
                base.ExtractProgramData(args, ref model);

                Outdoor460ConfigurationModel configModel = model as Outdoor460ConfigurationModel;

                if (configModel != null)
                {
                    args.HorsePower = EnumUtils<HorsePower>.GetDescription(configModel.HP);
                    args.Notes = configModel.Notes;
                    args.Voltage = configModel.Voltage;
                }

                return;
            }

            // The ".MELVAVEL_Application" file is tried first; only a Force10 program falls back to
            // ".X13_Application" when that file is missing.
            string applicationName = args.ApplicationName + ".MELVAVEL_Application";
            string applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName);

            if (!File.Exists(applicationPath) && args.MotorTypeIdentifier == (int)ProductTypes.Force10)
            {
                applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, args.ApplicationName + ".X13_Application");
            }

            var horsePower = CrossProgrammingConverter.GetHorsepower(applicationPath, args.ProgramName);

            // Each tuple's first item says whether the value was found; when it is false, the
            // matching field on args is left unchanged.
            if (horsePower.Item1)
            {
                args.HorsePower = EnumUtils<HorsePower>.GetDescription(horsePower.Item2);
            }

            var notes = CrossProgrammingConverter.GetProgramNotes(applicationPath, args.ProgramName);

            if (notes.Item1)
            {
                args.Notes = notes.Item2;
            }

            args.Label = GetFactoryProgrammerLabelDiagram(args);
        }

        /// <summary>
        /// Resolved from the service locator on first access and reused afterwards.
        /// </summary>
        protected ILegacyLabelConverter LabelConverter => _legacyLabelConverter ?? (_legacyLabelConverter = ServiceLocator.Current.GetInstance<ILegacyLabelConverter>());

        /// <summary>
        /// Returns the factory label diagram, or null when the label is missing, empty or an
        /// exception occurs; exceptions are logged rather than thrown.
        /// </summary>
        protected override object GetFactoryProgrammerLabelDiagram(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            try
            {
                if (args.MotorTypeIdentifier == MotorType.TypeIdentifier)
                {
                    return base.GetFactoryProgrammerLabelDiagram(args);
                }

                // Unlike ExtractProgramData, the ".X13_Application" fallback applies to any motor
                // type whose ".MELVAVEL_Application" file is missing.
                string applicationName = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, args.ApplicationName + ".MELVAVEL_Application")) ?
                                         args.ApplicationName + ".MELVAVEL_Application" :
                                         args.ApplicationName + ".X13_Application";

                string applicationPath = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, applicationName);

                var label = CrossProgrammingConverter.GetSerializedFactoryLabel(applicationPath, args.ProgramName);

                if (!label.Item1)
                {
                    return null;
                }

                var picture = ServiceLocator.Current.GetInstance<ILabelEditorService>().GetDrawablePicture(label.Item2);

                if (string.IsNullOrEmpty(label.Item2))
                {
                    return null;
                }

                // The drawable picture from the label editor service is converted into the diagram
                // object returned to the factory programmer.
                return LabelEditorHelper.GetDiagramFromDrawablePicture(picture);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.MotorProgram, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_GetFactoryProgrammerLabelDiagramError, ex, "");
                return null;
            }
        }

        /// <summary>
        /// Created with Activator on first access instead of resolved from the container, then
        /// reused afterwards.
        /// </summary>
        protected ICrossProgrammingConverter CrossProgrammingConverter => _crossProgrammingConverter ?? (_crossProgrammingConverter = (ICrossProgrammingConverter)Activator.CreateInstance(typeof(Outdoor460CrossProgrammingConverter)));
    }
}
