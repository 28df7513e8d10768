/*
 * Manages motor application files (each a ".MELVAVEL_Application" file under the configured application
 * folder) and the programs stored inside them, mostly by checking paths and handing the work to
 * the program and application repositories. Reads go through GetProgramWithApplicationData or
 * GetApplicationData, which check that the file exists, fill in the application name from the path
 * and decode the data when needed. Writes (save, add, move, rename, copy, paste, mark deleted,
 * status change) check that the file exists first and then publish ProgramSavedEvent, so other
 * modules pick up the new or changed program. Copy and paste take the copied item from the shared
 * variables service, so a copy step must have stored the right kind of item first.
 * OutputMotorMemory is separate from the file work: it reads a motor's wireless tag memory and
 * saves it as an encrypted hex file in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Constants;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using ProgrammingMotorProgressUpdatedArgs = DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer.ProgrammingMotorProgressUpdatedArgs;
using Encryption = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialLog.Enums;

namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
    public partial class MotorProgramService<TUserMemory, TSecondaryUserMemory> :
        IMotorProgramService where TUserMemory : UserMemory where TSecondaryUserMemory : SecondaryUserMemory
    {

        #region Data Members

        protected bool OverrideUserMemory;
        protected string MEMORY_SECONDARY_MEMORY_MAPPING_FILE_PATH;
        protected const string FILE_EXTENSION_START = ".";
        protected readonly IApplicationRepository ApplicationRepository;
        protected readonly IApplicationSettingsServiceBase ApplicationSettingService;
        protected readonly ICommManager CommManager;
        protected readonly ICommunicationService CommunicationService;
        protected readonly ILicenseProvider LicenseProvider;
        /// <summary>
        /// Static, so every constructor call replaces the logger that all instances of the service
        /// share.
        /// </summary>
        protected static IAppLogger Logger;

        protected readonly IProgramRepository ProgramRepository;
        protected readonly ISerialLogService SerialLogService;
        protected readonly ISharedVariablesService SharedVariablesService;
        protected readonly IInteractivityService InteractivityService;
        protected readonly IIntegrityVerification IntegrityVerificationService;
        protected readonly IProgrammingLog ProgrammingLog;
        protected const string NfcRecoveryFilePrefix = "nfc_";

        protected MemorySectionNumber[] MemorySections;
        protected ApplicationType ApplicationType;
        public Action<ProgrammingMotorProgressUpdatedArgs> NotifyProgress { get; set; }

        protected Action<int, string, string> PopupErrorMessage;

        #endregion

        protected const string TIME_ENTITY_FORMAT = "(Yrs-Dys hrs:min:sec)";
        private MotorIdentityService _motorIdentityService;

        private INfcCommManager _nfcCommManager;
        private List<DorsaTra.Common.ProductTypes> NfcSupportedApplicationMPTs
        {
            // A new list is built on each read, so callers can change the list they get without
            // touching the one other callers get.
            get { return new List<DorsaTra.Common.ProductTypes>{ProductTypes.Helm, ProductTypes.FlexBar, ProductTypes.AccelerationConnect, ProductTypes.SwitchPackDecklid, ProductTypes.RovingLaunchStabilityControl, ProductTypes.HelmSelectorArm, ProductTypes.SmartObjectDetectionControl}; }
        }

        public MotorProgramService()
        {
        }

        /// <summary>
        /// Chains to the full constructor with no programming log, so ProgrammingLog stays null for
        /// services built this way.
        /// </summary>
        public MotorProgramService(IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService,
            ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService
            , IIntegrityVerification integrityVerificationService)
            : this(
                applicationSettingService, applicationRepository, programRepository, communicationService,
                sharedVariablesService, logger, serialLogService, commManager, licenseProvider, interactivityService,
                integrityVerificationService, null)
        {
        }

        public MotorProgramService(IApplicationSettingsServiceBase applicationSettingService,
            IApplicationRepository applicationRepository,
            IProgramRepository programRepository, ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService, IAppLogger logger, ISerialLogService serialLogService,
            ICommManager commManager, ILicenseProvider licenseProvider, IInteractivityService interactivityService,
            IIntegrityVerification integrityVerificationService, IProgrammingLog programmingLog)
        {
            CommunicationService = communicationService;
            ApplicationSettingService = applicationSettingService;
            ApplicationRepository = applicationRepository;
            ProgramRepository = programRepository;
            SharedVariablesService = sharedVariablesService;
            Logger = logger;
            CommManager = commManager;
            SerialLogService = serialLogService;
            IntegrityVerificationService = integrityVerificationService;
            ProgrammingLog = programmingLog;
            // Only the license provider and the interactivity service are checked for null here;
            // the other dependencies are stored as given.
            LicenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
            InteractivityService = interactivityService ?? throw new ArgumentNullException(nameof(interactivityService));

            // Sets the culture for Resource lookups from the configured language, so messages from
            // this point on follow the user's language setting.
            Resource.Culture = new CultureInfo(Languages.GetCode(ApplicationSettingService.MiscellaneousSettings.Language));
            _motorIdentityService = new MotorIdentityService();
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached in _nfcCommManager, so a
        /// service built by the parameterless constructor can still reach the tag reader.
        /// </summary>
        protected INfcCommManager NfcCommManager => _nfcCommManager ?? (_nfcCommManager = ServiceLocator.Current.GetInstance<INfcCommManager>());

        #region Methods

        public int MotorTypeId { get; set; }

        public ProductTypes MotorProductType { get; set; }

        public IList<int> CrossProgrammingTypesSupported { get; set; }

        protected bool IsSerialTypeInterface
        {
            get
            {
                // A missing CommInterface setting counts as serial, the same as an explicit Serial
                // choice.
                return ApplicationSettingService.CommInterface == null ||
                       ApplicationSettingService.CommInterface.SelectedCommInterfaceType ==
                       CommInterfaceEnum.Serial;
            }
        }

        public string readFromMotorSerialNo = "";

        public TProgramConfigurationModel GetProgramConfigurationModel<TProgramConfigurationModel>(
            MotorProgramInformation program) where TProgramConfigurationModel : ProgramConfigurationModel
        {
            ApplicationDataModel applicationDataModel;
            TProgramConfigurationModel firstModel;

            // The application file path is the application folder, then the application name, then
            // the extension; for example, folder "Apps" and application "Pump" give
            // "Apps\Pump.MELVAVEL_Application".
            var applicationFilePath = Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath, program.Application.Name) + ".MELVAVEL_Application";

            // Throws OpenProgramException if the file or the program can't be read, so firstModel
            // is only used once the load has succeeded.
            GetProgramWithApplicationData(applicationFilePath, program.Name, out applicationDataModel, out firstModel);

            // The model is initialized before it is returned, so callers get it with its user
            // memory already set up.
            firstModel.InitializeUserMemory();

            return firstModel;
        }


        /// <summary>
        /// Same check as SaveProgramData, but the repository adds the program as a new entry in the
        /// file instead of saving over it.
        /// </summary>
        public virtual bool AddProgramData(ProgramConfigurationModel programData, string applicationName)
        {
            // Get base address/name;
            var applicationFileName = Path.Combine(new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath).FullName,
                applicationName + ".MELVAVEL_Application");

            // Stops with SaveProgramException before the repository is called, so a missing
            // application file is never created here.
            if (!File.Exists(applicationFileName))
            {
                throw new SaveProgramException("Application File " + applicationName + " NotFound");
            }

            // Save the new Program within the ApplicationFile
            ProgramRepository.AddProgram(applicationFileName, programData);

            return true;
        }

        public virtual NfcCommManagerCodes LoadDataToNfcDevice(UserMemory userMemory,
            ProgramConfigurationModel programConfigModel)
        {
            // The base version never talks to a tag and always reports CommunicationError; derived
            // services override it to do real work.
            return NfcCommManagerCodes.CommunicationError;
        }

        public void ChangeProgramStatus(MotorProgramInformation program, MotorProgramPublicationStatus newStatus)
        {
            try
            {
                var oldStatus = program.Status;
                // Only a move to Archived from a status other than Unpublished makes an archive
                // copy. Unpublished to Archived, and every other change, take the else branch and
                // only rewrite the status.
                if (newStatus == MotorProgramPublicationStatus.Archived && program.Status != MotorProgramPublicationStatus.Unpublished) // archive path
                {
                    if (oldStatus != MotorProgramPublicationStatus.Published)
                    {
                        // The status is set to the new value only while the copy is made and then
                        // put back, so the copy carries the new status and the in-memory program
                        // keeps its old one. Unlike the status, the new Id set below is not put
                        // back.
                        program.Status = newStatus;
                        program.Id = Guid.NewGuid().ToString(); // This will create new guid for the copy
                        CopyProgramAndChangeStatus(program);
                        program.Status = oldStatus;
                    }
                    else
                    {
                        var message = "This will create an Unpublished copy of the program." + Environment.NewLine + Environment.NewLine +
                                      "The original copy of the program is always retained.  Would you like to mark the original copy as ‘Archived’?" + Environment.NewLine + Environment.NewLine +
                                      "[Yes (Default)] = the original copy becomes 'Archived'" + Environment.NewLine +
                                      "[No] = the original remains 'Published'" + Environment.NewLine +
                                      "[Cancel] = aborts the current operation" + Environment.NewLine + Environment.NewLine +
                                      "Selecting Yes / 'Archived' hides the original program from Factory Programmer which helps avoid confusion." + Environment.NewLine + Environment.NewLine +
                                      "Note that the previous version filename will have a suffix added to it." + Environment.NewLine;


                        var dialogResult = InteractivityService.ConfirmationDialogWithCancel(message, "Program Status Change");

                        // A null result means the user pressed Cancel. The method returns before
                        // any copy, Id change or status change is made.
                        if (!dialogResult.HasValue)
                        {
                            Logger.Info(LogTypes.Message, "Application List", String.Concat(program.Name, ": Program status change operation aborted"), "");
                            return;
                        }

                        program.Id = Guid.NewGuid().ToString(); // This will create new guid for the copy
                        // Yes sets ArchivedPublished on the in-memory program before copying. No
                        // leaves the status as it was.
                        if (dialogResult.Value == true)
                        {
                            program.Status = MotorProgramPublicationStatus.ArchivedPublished;
                        }
                        CopyProgramAndChangeStatus(program);
                        // The in-memory program then takes the requested status, the stored status
                        // is rewritten under the same program name, and both events go out so that
                        // program views and application lists refresh.
                        program.Status = newStatus;
                        ProgramRepository.UpdateProgramStatus(program.Application.FilePath, program.Name, EnumUtils<MotorProgramPublicationStatus>.GetDescription(newStatus));
                        CommunicationService.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs { ProgramInformation = program });
                        CommunicationService.PublishEvent<ApplicationListItemArchivedEvent>(new CommunicationEventArgsBase());
                    }
                }
                else
                {
                    // The result is thrown away. The call is here for its check: a missing
                    // application file raises OpenProgramException before any status is written,
                    // and the catch below logs it.
                    GetProgramData<ProgramConfigurationModel>(program.Application.FilePath, program.Name);
                    ProgramRepository.UpdateProgramStatus(program.Application.FilePath, program.Name, EnumUtils<MotorProgramPublicationStatus>.GetDescription(newStatus));
                }

                // Logs the move from the old status to the new one, using the status descriptions,
                // under the "Application List" source.
                Logger.Info(LogTypes.Message, "Application List",
                    String.Concat(program.Name, ":", string.Format(Properties.Resources.ChangeProgramStatusMessage, EnumUtils<MotorProgramPublicationStatus>.GetDescription(oldStatus), EnumUtils<MotorProgramPublicationStatus>.GetDescription(newStatus))), "");
            }
            catch (Exception exception)
            {
                Logger.Error(LogTypes.Message, "Application List", "An exception occured while trying to update the program status.", "");
                Logger.Error(LogTypes.Diagnostic, "Application List", exception.ToString(), "");
            }
        }

        /// <summary>
        /// Copies the program inside its own application under a free name made with the "Orig-"
        /// prefix, then announces the copy so listeners show it next to the original.
        /// </summary>
        public bool CopyProgramAndChangeStatus(MotorProgramInformation program)
        {
            // Names of the programs already in the application, so the new name doesn't clash with
            // any of them.
            var programList = program.Application.Programs.Select(p => p.Name).ToList();

            var newName = GetNewCopyName(programList, program.Name, "Orig-");

            var newProgram = ProgramRepository.CopyProgram(program, program.Application.Name, program.Application.Name,
                newName);

            // The repository's copy is given the same application object as the original, so
            // listeners of the event see it under the right application.
            newProgram.Application =
                program.Application;

            CommunicationService.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs
            {
                ProgramInformation = newProgram
            });

            return true;
        }

        /// <summary>
        /// Checks that the file exists, then reads the named program as type T through the
        /// repository. This is how ChangeProgramStatus confirms a file exists before changing it.
        /// </summary>
        public virtual T GetProgramData<T>(string filePath, string programName)
        {
            if (!File.Exists(filePath))
            {
                throw new OpenProgramException(
                    string.Format(Properties.Resources.Msg_ApplicationFileForProgramNotFound, programName),
                    new FileNotFoundException());
            }
            return ProgramRepository.GetProgram<T>(filePath, programName);
        }

        public virtual T GetProgramData<T>(string filePath, string programName, out string fileSchema)
        {
            if (!File.Exists(filePath))
            {
                throw new OpenProgramException(
                    string.Format(Properties.Resources.Msg_ApplicationFileForProgramNotFound, programName),
                    new FileNotFoundException());
            }
            // Starts as empty and is passed by ref, so the repository can set the schema it finds
            // while reading the program.
            fileSchema = string.Empty;
            return ProgramRepository.GetProgram<T>(filePath, programName, out fileSchema);
        }

        /// <summary>
        /// Throws OpenProgramException in three cases: the file is missing, the repository reports
        /// failure, or it returns a null application or program. Otherwise the result is always
        /// true.
        /// </summary>
        public bool GetProgramWithApplicationData<T1, T2>(string filePath, string programName,
            out T1 applicationData, out T2 programData)
            where T1 : IApplicationDataModel
        {
            // Set by the repository. When true, both models are taken as already decoded and
            // decoding below is skipped.
            var remembered = false;

            if (!File.Exists(filePath))
            {
                throw new OpenProgramException(
                    Properties.Resources.Msg_ApplicationFileNotFound,
                    new FileNotFoundException());
            }

            if (!ProgramRepository.GetProgramWithApplicationData(filePath, programName, out applicationData, out programData, out remembered))
            {
                throw new OpenProgramException(
                    string.Format(Properties.Resources.Msg_UnableToGetProgramData, programName),
                    null);
            }

            if (applicationData == null || programData == null)
            {
                throw new OpenProgramException(
                    string.Format(Properties.Resources.Msg_UnableToGetProgramData, programName),
                    null);
            }

            // The application name always comes from the file path, whatever the file itself
            // holds.
            applicationData.Name = GetApplicationNameByPath(filePath);

            // Both models are decoded with the application's schema version, so the application
            // must be loaded before the program can be decoded.
            if (!remembered)
            {
                Encryption.Decode(applicationData, applicationData.SchemaVersion);
                Encryption.Decode(programData, applicationData.SchemaVersion);
            }

            return true;
        }

        /// <summary>
        /// Resolves the application's file and lets the repository mark the given programs deleted,
        /// stamped with the user name and edit time; the repository's result is returned as it
        /// comes.
        /// </summary>
        public bool MarkApplicationProgramsAsDeleted(string applicationName, string userName, DateTime editedDateTime, List<MotorProgramInformation> programs)
        {
            var applicationFilePath = GetApplicationFilePath(applicationName);

            return ApplicationRepository.MarkApplicationProgramsAsDeleted(applicationFilePath, userName, editedDateTime, programs);
        }

        /// <summary>
        /// Works like MarkApplicationProgramsAsDeleted, but for a single program found by name.
        /// </summary>
        public bool MarkProgramAsDeleted(string programName, string applicationName, string userName, DateTime editedDateTime)
        {
            var applicationFilePath = GetApplicationFilePath(applicationName);

            return ProgramRepository.MarkProgramAsDeleted(applicationFilePath, programName, userName, editedDateTime);
        }

        /// <summary>
        /// Both files must already exist under the application folder. The source is checked first,
        /// so when both are missing the error names the source.
        /// </summary>
        public virtual bool MoveProgramData(string programName, string sourceApplicationName,
            string destinationApplicationName)
        {
            var dirInfo = new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath);
            var sourceApplicationFile =
                Path.Combine(dirInfo.FullName, sourceApplicationName + ".MELVAVEL_Application");

            if (!new FileInfo(sourceApplicationFile).Exists)
            {
                throw new SaveProgramException("Application File " + sourceApplicationFile + " NotFound");
            }
            var destinationApplicationAddress =
                Path.Combine(dirInfo.FullName, destinationApplicationName + ".MELVAVEL_Application");
            var destinationApplicationFile = new FileInfo(destinationApplicationAddress);

            if (!destinationApplicationFile.Exists)
            {
                throw new SaveProgramException(string.Format("Application File {0} NotFound", destinationApplicationFile));
            }

            // The repository moves the program from the source file into the destination file.
            ProgramRepository.MoveProgram(sourceApplicationFile, destinationApplicationAddress, programName);
            return true;
        }

        /// <summary>
        /// Pastes the program held in the shared copied item into another application. This throws
        /// InvalidCastException if the copied item is not a program.
        /// </summary>
        public virtual bool PasteCopiedProgram(MotorApplicationInformation pastApplication)
        {
            var copiedProgram = (MotorProgramInformation)SharedVariablesService.CopiedWorkItem.CopiedItem;
            var pastedAppDataModel =
                GetApplicationData<ApplicationDataModel>(pastApplication.FilePath);
            var existNames = pastedAppDataModel.ProgramConfigurations.Select(p => p.Name).ToList();

            var isFromSameApp = copiedProgram.Application.Name == pastApplication.Name;
            // Pasting into a different application fails with a warning when that name is already
            // in use. Pasting into the same application never fails this way, because it is given
            // a new name.
            if (!isFromSameApp && existNames.Contains(copiedProgram.Name))
            {
                Logger.Warn(LogTypes.Message, "Application List",
                    string.Format(Properties.Resources.CopyProgramFailure_ExistName, copiedProgram.Name, pastApplication.Name), "");
                return false;
            }


            // Inside the same application a new name is made from the existing names with the
            // "Copy-1" prefix. Across applications the original name is kept, since it was just
            // shown to be free.
            var cpyOrgName = isFromSameApp ? GetNewCopyName(existNames, copiedProgram.Name, "Copy-1") : copiedProgram.Name;

            // The copy is read from the copied program's own application and written into the
            // target application under the chosen name.
            var pastedProgram = ProgramRepository.CopyProgram(copiedProgram, copiedProgram.Application.Name,
                pastApplication.Name, cpyOrgName);

            // Give New Application member to Program
            pastedProgram.Application = pastApplication;

            // Raise the ProgramSavedEvent
            CommunicationService.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs
            {
                ProgramInformation = pastedProgram
            });

            Logger.Info(LogTypes.Message, "Application List",
                string.Format(Properties.Resources.CopyProgramNotificationMessage, copiedProgram.Name, copiedProgram.Application.Name, cpyOrgName, pastApplication.Name), "");

            return true;
        }

        /// <summary>
        /// The repository may adjust the desired name. The name it actually used comes back through
        /// newProgramName, and the method always returns true once the repository finishes.
        /// </summary>
        public bool RenameProgram(string programName, string applicationName, string newDesiredName,
            out string newProgramName)
        {
            // Updating program file memory
            var applicationFilePath = GetApplicationFilePath(applicationName);
            ProgramRepository.RenameProgram(applicationFilePath, programName, applicationName, newDesiredName,
                out newProgramName);

            return true;
        }

        /// <summary>
        /// Saves over the program inside an existing application file. The file is never created
        /// here.
        /// </summary>
        public virtual bool SaveProgramData(ProgramConfigurationModel programData, string applicationName)
        {
            // Get base address/name;
            var applicationFileName = Path.Combine(new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath).FullName,
                applicationName + ".MELVAVEL_Application");

            if (!new FileInfo(applicationFileName).Exists)
            {
                throw new SaveProgramException("Application File " + applicationName + " NotFound");
            }

            // Save the new Program within the ApplicationFile
            ProgramRepository.SaveProgram(applicationFileName, programData);

            return true;
        }

        /// <summary>
        /// Throws OpenProgramException for a missing file. If the repository returns null, null is
        /// returned and no name is set.
        /// </summary>
        public virtual T GetApplicationData<T>(string filePath) where T : IApplicationDataModel
        {
            if (!File.Exists(filePath))
            {
                throw new OpenProgramException(Properties.Resources.Msg_ApplicationFileNotFound, new FileNotFoundException());
            }

            var application = ApplicationRepository.GetApplicationData<T>(filePath);

            if (application != null)
            {
                application.Name = GetApplicationNameByPath(filePath);
            }

            return application;
        }

        /// <summary>
        /// Copies the application in the shared copied item under a new name made with the "Copy-"
        /// prefix, then loads the new file. On any failure pastedApplication stays null.
        /// </summary>
        public virtual bool PasteCopiedApplication(MotorType motorType,
            out MotorApplicationInformation pastedApplication)
        {
            pastedApplication = null;
            var copiedApplication = (MotorApplicationInformation)SharedVariablesService.CopiedWorkItem.CopiedItem;

            // First throws InvalidOperationException if no registered motor has this type
            // identifier. Names are trimmed, so a name with stray spaces still counts as taken.
            var appNames =
                SharedVariablesService.RegisteredMotors.First(m => m.TypeIdentifier == motorType.TypeIdentifier).Applications.Select(
                    a => a.Name.Trim()).ToList();
            var copiedAppName = GetNewCopyName(appNames, copiedApplication.Name, "Copy-");

            // When the repository can't copy the file, the failure is logged and false is returned
            // before anything is loaded.
            if (!ApplicationRepository.CopyApplicationFile(copiedApplication.Name, copiedAppName))
            {
                Logger.Info(LogTypes.Message, "Application List",
                    string.Format(Properties.Resources.CopyApplicatoinFailure, copiedApplication.Name, copiedAppName), "");
                return false;
            }
            var copiedAppPath = ApplicationRepository.GetFullApplicationFilePath(copiedAppName);
            // Whether LoadApplication succeeds decides both the return value and whether the
            // success message is logged.
            var resulte = LoadApplication(new FileInfo(copiedAppPath), out pastedApplication);

            if (resulte)
            {
                Logger.Info(LogTypes.Message, "Application List",
                    string.Format(Properties.Resources.CopyApplicationNotificationMessage, copiedApplication.Name, motorType.Title), "");
            }

            return resulte;
        }


        /// <summary>
        /// Reads the tag memory as 64 blocks of 32 bytes, 2048 bytes in all. Block i starts at
        /// address i*32, so the last one starts at 2016.
        /// </summary>
        public virtual string OutputMotorMemory()
        {
            var commands = new List<NfcDataSectionEntry>();

            for (var i = 0; i < 64; i++)
            {
                commands.Add(new NfcDataSectionEntry()
                {
                    Address = (uint)(i * 32),
                    Data = new byte[32]
                });
            }

            // Unlock is called before the read on every run, whatever the read later returns.
            NfcCommManager.UnlockControl();

            // The file is written only when the whole read succeeds. Any other result code gives
            // an empty string and no file.
            if (NfcCommManager.ReadTagData(commands) == NfcCommManagerCodes.Success)
            {
                var data = new byte[2048];

                for (var i = 0; i < 64; i++)
                {
                    // Each block is copied to offset i*32, giving one continuous 2048-byte image
                    // that matches the tag addresses; for example, block 3 fills bytes 96 to 127.
                    Array.Copy(commands[i].Data, 0, data, i * 32, commands[i].Data.Length);
                }

                // Write out the mot file into the temp directory

                var randomName = new Random(DateTime.Now.Millisecond).Next().ToString();

                // The plain hex file goes in the temp folder under a random number as its name. A
                // leftover file with that name is deleted first.
                var motFile = Path.Combine(Path.GetTempPath(), randomName);

                if (File.Exists(motFile))
                {
                    File.Delete(motFile);
                }

                var file = File.OpenWrite(motFile);

                // The image is written in Motorola hex form, then encrypted into a copy whose name
                // adds ".bin1" to the plain file's name.
                SecondaryUserMemory.SaveToMotorolaHexFile(data, file);

                var path = motFile + ".bin1";

                DorsaTra.Common.Encryption.EncryptTextFile(motFile, path);

                // Only the encrypted file remains after this, and its path is what the caller
                // gets.
                File.Delete(motFile);

                return path;
            }

            return String.Empty;
        }

        /// <summary>
        /// Renames the application file in the same folder. newApplicationName is assigned only
        /// after every check has passed.
        /// </summary>
        public bool RenameApplication(string motorType, string applicationName, string newDesiredName,
            out string newApplicationName)
        {
            // Get base address/name;
            var applicationFileName = Path.Combine(new DirectoryInfo(ApplicationSettingService.FilePaths.ApplicationPath).FullName,
                applicationName + ".MELVAVEL_Application");

            if (!new FileInfo(applicationFileName).Exists)
            {
                throw new SaveProgramException("Application File " + applicationFileName + " NotFound");
            }
            // The folder part is kept by cutting the path at the last place the old name and
            // extension appear. For example, "Apps\Pump.MELVAVEL_Application" renamed to "Fan" gives
            // "Apps\Fan.MELVAVEL_Application".
            var indexOfApplicationName = applicationFileName.LastIndexOf(applicationName + ".MELVAVEL_Application", StringComparison.Ordinal);
            var newApplicationFileName = applicationFileName.Substring(0, indexOfApplicationName) + newDesiredName +
                                       ".MELVAVEL_Application";

            // Check for Unique

            if (new FileInfo(newApplicationFileName).Exists &&
                string.Compare(applicationName, newDesiredName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                throw new UniqueProgramNameException("Application name " + newDesiredName + " Already Exists!");
            }

            newApplicationName = newDesiredName;

            // The repository renames the file from the old full path to the new one.
            ProgramRepository.RenameApplication(applicationFileName, newApplicationFileName);

            return true;
        }

        /// <summary>
        /// Creates the application folder if needed, then updates a file of the same name or writes
        /// a new one. It returns false only when the user declines to overwrite.
        /// </summary>
        public virtual bool SaveApplication(ApplicationDataModel applicationData)
        {
            // Get base address/name;
            var destination =
                new DirectoryInfo(Path.Combine(ApplicationSettingService.FilePaths.ApplicationPath));

            if (!destination.Exists)
            {
                destination.Create();
            }

            var filePath = Path.Combine(destination.FullName, applicationData.Name + ".MELVAVEL_Application");
            var fileInfo = new FileInfo(filePath);

            if (fileInfo.Exists)
            {
                // Same name and same motor product type: the existing file is updated in place.
                if (this.GetApplicationData<ApplicationDataModel>(filePath).MotorProductType == applicationData.MotorProductType)
                {
                    // The data is encoded for the write, and the finally block decodes it again,
                    // so the caller's object goes back to its decoded form even if the update
                    // throws.
                    Encryption.Encode(applicationData);

                    try
                    {
                        ApplicationRepository.UpdateApplicationData(filePath, applicationData);
                    }
                    finally
                    {
                        Encryption.Decode(applicationData);
                    }

                    return true;
                }
                else
                {
                    // Same name but a different motor product type: the user must agree before the
                    // existing file is deleted and replaced.
                    var message = @"An application with the same name already exists." + Environment.NewLine + Environment.NewLine +
                           @"would you like to override the existing application file?";

                    if (!InteractivityService.ConfirmationDialog(message, @"Application Name Conflict"))
                    {
                        return false;
                    }

                    fileInfo.Delete();
                }
            }
            // Used both when no file exists and after the old file has been deleted.
            ApplicationRepository.SaveApplicationData(filePath, applicationData);

            return true;
        }

        #endregion
    }
}
