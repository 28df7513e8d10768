/*
 * Supplies the shared behaviour of every motor-type module. A concrete subclass fixes the program
 * model, converter, view models and memory types through the generic parameters, and this base
 * class does the rest. At construction it registers data services in the Unity container and
 * subscribes handlers to application-wide events. Each handler first checks that the event
 * concerns this module's motor type, and often that no other module has set Handled, before
 * calling a virtual On... method. Stored and read-from-motor programs go through
 * OpenMotorProgramConfigurationView into InitializeProgramViewModel. Factory-programmer requests
 * reach the MotorProgramService, and memory dumps are encrypted, zipped with version and licence
 * files and emailed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Business.LabelEditor;
using DorsaTra.Modules.MotorProgram.Enums;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.CustomControls.LabelEditorDiagram;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Modules.MotorProgram.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Interfaces;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Modules.MotorProgram.Views;
using DorsaTra.Modules.MotorProgram.Views.LabelEditor;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.EmailService;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Events.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.FactoryProgrammer;
using DorsaTra.Shared.Navigation;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using DorsaTra.Modules.MotorProgram.Properties;
using System.Printing;
using Telerik.Windows.Controls;
using System.Reflection;
using Telerik.Windows.Diagrams.Core;
using DorsaTra.Modules.MotorProgram.NfcDeviceLogExport;
using System.Diagnostics;

namespace DorsaTra.Modules.MotorProgram
{
    /// <summary>
    /// This class encapsulates all functionality needed to have an executable module, 
    /// a module that can actually do something for the user.
    /// This class is abstract since the functionality of handling a motor type must be
    /// generated for each motor class
    /// </summary>
    public abstract class MotorProgramModuleBase<TProgramConfigurationModel, TCrossProgrammingConverter, TMotorProgramViewModel, 
            TUserMemory, TConfigurationViewModel, TSecondaryUserMemory> : ModuleBase 
        where TProgramConfigurationModel : ProgramConfigurationModel, new()
        where TCrossProgrammingConverter : ICrossProgrammingConverter, new()
        where TMotorProgramViewModel : MotorProgramViewModel, new()
        where TUserMemory : UserMemory
        where TConfigurationViewModel : ConfigurationViewModelBase
        where TSecondaryUserMemory : SecondaryUserMemory
    {
        #region Fields

        /// <summary>
        /// Numeric product type this module serves. Almost every event handler compares the
        /// incoming motor type id with this value and ignores the event when they differ. That is
        /// how several module instances can subscribe to the same events side by side without
        /// acting twice on one request.
        /// </summary>
        protected readonly int MotorTypeIdentifier;
        /// <summary>
        /// Event bus used in two directions: HandleCommunications subscribes through it, and
        /// results such as processed BlaKBox data, programming progress, registration of the motor
        /// type and list refreshes are published through it.
        /// </summary>
        protected readonly ICommunicationService CommunicationService;
        /// <summary>
        /// Describes the motor type this module handles. CheckDesiredMotor, CanIHandleRequest,
        /// OnInitialization, LoadAllProgramsList and the view model constructors all read it, so it
        /// must hold a value before any of them run. Its CrossTypesSupported list decides which
        /// foreign motor types this module may still serve.
        /// </summary>
        protected MotorType MotorType;
        /// <summary>
        /// Connection to the physical motor. It is used to query the connected product type, verify
        /// memory checksums before programming, and read primary and secondary user memory, with a
        /// close and reopen before each retry.
        /// </summary>
        protected readonly ICommManager CommManager;
        protected IInteractivityService InteractivityService;
        protected ISharedVariablesService SharedVariablesService;
        protected IApplicationSettingsServiceBase ApplicationSettingsService;
        /// <summary>
        /// Handed to every configuration view model that InitializeProgramViewModel creates by
        /// reflection.
        /// </summary>
        protected IConfigurationBusinessLogic _configurationBusinessLogic;

        /// <summary>
        /// Id of the notification shown while reading from a motor, with 0 meaning none is shown.
        /// OnReadFromMotor sets and clears it, and ConnectedMotor_PropertyChanged hides it early if
        /// the motor disconnects during the read.
        /// </summary>
        protected int NotificationId;

        /// <summary>
        /// Set by ExtractProgramData to the application whose program was last loaded for the
        /// factory programmer.
        /// </summary>
        protected string ApplicationName;
        protected readonly IAppLogger Logger;
        /// <summary>
        /// Compared with BlakBoxType in CSV import events, so imports are routed by BlaKBox type
        /// rather than by motor type id.
        /// </summary>
        private readonly int _blakBoxType;
        
        protected readonly ILicenseProvider LicenseProvider;
        /// <summary>
        /// Type of the toolbar buttons view this module shows in the application list. It is
        /// compared with the view already in the region, so the view is swapped only when buttons
        /// of a different type are showing.
        /// </summary>
        protected Type NewButtonsViewType;
        /// <summary>
        /// Created through Activator with the configuration view model as its only constructor
        /// argument, so the view type needs such a constructor. Families without a view of their
        /// own get the one of the settings every configuration has.
        /// </summary>
        protected Type ConfigurationViewType = typeof(ProgramConfigurationView);
        
        /// <summary>
        /// Motor type id converted to the ProductTypes enum name. DependenciesSetup uses it as the
        /// registration name of IMotorProgramService.
        /// </summary>
        protected string _productTypeName;

        /// <summary>
        /// Program tabs this module tracks. The list is used to detect an already open program,
        /// find the active tab for overwrite, number new tabs and sync the label settings panes.
        /// Closed views are removed in OnMotorProgramClosed, and failed builds are removed in
        /// InitializeProgramViewModel.
        /// </summary>
        protected List<MotorProgramView> OpenedMotorPrograms = new List<MotorProgramView>();                

        /// <summary>
        /// Memory sections whose checksums are verified before programming. The array is filled
        /// each time in HandleProgrammingMotorStarting.
        /// </summary>
        protected MemorySectionNumber[] MemorySections;
        /// <summary>
        /// Backing field for the lazily resolved NfcCommManager property.
        /// </summary>
        private INfcCommManager _nfcCommManager;
        #endregion

        #region Properties

        /// <summary>
        /// Business service for this motor type. Many handlers below call it without a null check,
        /// so it has to be set before their events arrive. The BlaKBox read path is the exception:
        /// it logs instead.
        /// </summary>
        protected IMotorProgramService MotorProgramService { get; set; }

        /// <summary>
        /// Static, so all module instances share one watcher. Each constructor resolves it again
        /// from the container, and OnFilePathSettingsChanged restarts it on a new application path.
        /// </summary>
        protected static IApplicationFilesWatcher FileWatcher { get; set; } 

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of a MotorModuleBase class
        /// </summary>
        protected MotorProgramModuleBase(
            string moduleName, 
            int motorTypeIdentifier, 
            INavigationService navigationService, 
            ICommunicationService communicationService,
            IModuleTracker moduleTracker,
            ICommManager commManager,
            IInteractivityService interactivityService,
            ISharedVariablesService sharedVariablesService,
            IAppLogger logger,
            IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider,
            int blakBoxType)
            : base(moduleName, navigationService, moduleTracker)
        {
            MotorTypeIdentifier = motorTypeIdentifier;
            ModuleName = moduleName;
            _blakBoxType = blakBoxType;

            // Every required service is checked before it is stored. A null argument aborts
            // construction with ArgumentNullException naming that parameter, before any container
            // registration or event subscription takes place.
            if (logger == null)
            {
                throw new ArgumentNullException("logger"); 
            }
            Logger = logger;

            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }
            CommunicationService = communicationService;

            if (interactivityService == null)
            {
                throw new ArgumentNullException("interactivityService"); 
            }
            InteractivityService = interactivityService;

            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException("applicationSettingsService");
            }
            ApplicationSettingsService = applicationSettingsService;

            if (sharedVariablesService == null)
            {
                throw new ArgumentNullException("sharedVariablesService");
            }
            SharedVariablesService = sharedVariablesService;

            if (licenseProvider == null)
            {
                throw new ArgumentNullException("licenseProvider");
            }

            LicenseProvider = licenseProvider;

            _productTypeName = ((ProductTypes)motorTypeIdentifier).ToString();

            // Runs after ApplicationSettingsService and _productTypeName are assigned, because the
            // registration reads FilePaths.ApplicationPath to configure the file watcher and
            // registers the program service under the product type name.
            DependenciesSetup();

            CommManager = commManager;
            // Resolved after DependenciesSetup has registered the watcher, so the first module
            // constructed also creates the shared singleton with the configured path and file
            // patterns.
            FileWatcher = ServiceLocator.Current.GetInstance<IApplicationFilesWatcher>();

            //To allow updating in the title bar panel
            SharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;

            ModuleTracker.RecordModuleConstructed(moduleName);
            // Subscribing comes last, once every field the handlers use has been set, so no
            // handler can run against a half-built module.
            HandleCommunications(communicationService);
        }

        #endregion

        #region Communications Handlers

        /// <summary>
        /// Checks to see whether a selected type matches the particular motor type this module handles
        /// </summary>
        /// <param name="selectedItem">The item to check</param>
        /// <returns></returns>
        private bool CheckDesiredMotor(object selectedItem)
        {
            // Only three payload kinds are checked, each by the motor type it carries, and any
            // other object, including null, passes. For example, a MotorProgramInformation whose
            // Application.MotorType.TypeIdentifier differs from this module's returns false, while
            // a plain string or a null selection returns true.
            MotorType motorType = selectedItem as MotorType;
            if (motorType != null && motorType.TypeIdentifier != MotorType.TypeIdentifier)
            {
                return false;
            }

            MotorApplicationInformation application = selectedItem as MotorApplicationInformation;
            if (application != null && application.MotorType.TypeIdentifier != MotorType.TypeIdentifier)
            {
                return false;
            }

            MotorProgramInformation program = selectedItem as MotorProgramInformation;
            if (program != null && program.Application.MotorType.TypeIdentifier != MotorType.TypeIdentifier)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Handles the ApplicationListSelectedItemChanged event.  Adds the new buttons
        /// region view to the Application List toolbar region.
        /// </summary>
        /// <param name="obj">The arguments sent with the event</param>
        protected virtual void OnApplicationListSelectedItemChanged(ApplicationListSelectedItemChangedEventArgs obj)
        {            
            //Don't handle this one if it is not a desired motor type
            if (!CheckDesiredMotor(obj.SelectedModel))
            {
                return;
            }

            // Any exception raised while swapping the toolbar view is swallowed, which leaves the
            // toolbar as it was.
            try
            {
                string ApplicationListToolbarRegion = RegionNames.APPLICATION_LIST_TOOLBAR_REGION;

                //Adds the buttons view to the toolbar region if the region exists.
                if (NavigationService.GetDefaultRegionManager().Regions.ContainsRegionWithName(ApplicationListToolbarRegion))
                {                    
                    // The region holds one NewButtonBaseView at a time. Buttons of another type
                    // are removed first, while a view already of this module's type stays and is
                    // reused by the add-or-activate call below.
                    object view = NavigationService.GetViewWithBaseCheck(ApplicationListToolbarRegion,
                                                                         typeof (NewButtonBaseView));
                    if (view != null)
                    {
                        if (view.GetType() != NewButtonsViewType)
                        {                            
                            NavigationService.RemoveViewFromRegionWithBaseCheck(ApplicationListToolbarRegion,
                                                                         typeof (NewButtonBaseView), false);
                        }
                    }

                    // Returns either the newly added view or the one already present. Its
                    // DataContext must implement IApplicationListSelection, which receives the
                    // selected item so the buttons act on it.
                    view = NavigationService.AddViewToRegionOrActiveWithReturn(ApplicationListToolbarRegion, NewButtonsViewType);

                    ((IApplicationListSelection)((NewButtonBaseView)view).DataContext).SelectedModel = obj.SelectedModel;
                }
                else
                {
                    Logger.Log(LogTypes.Trace, LogLevels.High, Resources.LOGGING_MODULE_NAME, "Region with name " + ApplicationListToolbarRegion + " not available");
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Handles the request to open an view with existing configuration from the list
        /// </summary>
        /// <param name="args">The arguments for the OpenProgram event</param>
        protected virtual void OpenExistingMotorProgramConfigurationView(OpenProgramEventArgs args)
        {
            // Loads the application and the program together. On failure both outputs are default,
            // and the open is logged and abandoned.
            ApplicationDataModel applicationData;
            TProgramConfigurationModel programModel;
            if (!GetMotorProgramWithApplication(args.ProgramInformation.Application.FilePath, 
                args.ProgramInformation.Name, out applicationData, out programModel))
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, Resource.Msg_UnableToReadApplicationData);
                return;
            }

            bool isValied;
            // Validate can throw on malformed program XML. That is treated like an invalid result:
            // it is logged, and no view is opened.
            try
            {
                isValied = programModel.Validate();
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_InvalidProgramXml, ex);
                return;
            }

            if (!isValied)
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, Resource.Msg_InvalidProgramXml);
                return;
            }

            // Builds the user memory from the stored program data before any view model binds to
            // the model. A plain ProgramConfigurationModel (MELVAVEL30) is read without an image:
            // it takes a new one of the family's as a family model's constructor does, and its
            // voltage, horsepower and modes with it (a program saved here stores none of them);
            // its stored identifier is kept.
            if (programModel.UserMemory == null)
            {
                var guid = programModel.Guid;
                programModel.UserMemory = MotorProgramService.CreateUserMemory();
                programModel.Guid = guid;
            }
            programModel.InitializeUserMemory();

            var motorApplication = new MotorProgramModel
                                    {
                                        Application = applicationData,
                                        ProgramConfiguration = programModel                                        
                                    };

            bool userAbort;
            // Opens in edit mode, which makes InitializeProgramViewModel keep the view model's own
            // header and deserialize the stored labels. The userAbort result is not used on this
            // path.
            OpenMotorProgramConfigurationView(motorApplication, out userAbort, true, false, false, false);
        }

        /// <summary>
        /// Register the templates for motor projects
        /// </summary>
        protected virtual void RegisterMotorTemplates()
        {
            //Merge the different templates files for the base unit here
            var dictionary = new ResourceDictionary
                              {
                                  Source = new Uri("pack://application:,,,/DorsaTra.Modules.MotorProgram;component/Templates/MotorProgramTemplates.xaml",
                                                  UriKind.RelativeOrAbsolute)
                              };

            // Merges the motor program template dictionary into the application resources, so its
            // data templates resolve application-wide.
            if (!Application.Current.Resources.MergedDictionaries.Contains(dictionary))
            {
                Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }
        }

        /// <summary>
        /// Handles the initialization of the module
        /// </summary>
        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(ModuleName);

            //If the software doesn't have a license, will stop the initialization.
            if (!LicenseProvider.IsAppAndProgramFunctionsSupported((ProductTypes)MotorType.TypeIdentifier))
                return;

            // Reached only when the licence supports application and program functions for this
            // product type. Without it, no templates are merged and MotorTypeRegisteredEvent is
            // never published, so other modules never learn of this motor type.
            RegisterMotorTemplates();

            CommunicationService.PublishEvent<MotorTypeRegisteredEvent, MotorTypeRegisteredEventArgs>(new MotorTypeRegisteredEventArgs(MotorType));
        }

        /// <summary>
        /// Handles the NewProgram event.  Does all preparation for opening a new ProgramView.
        /// </summary>
        /// <param name="baseEventArgs">The arguments sent with the event</param>
        protected virtual void OnNewProgram(NewApplicationOrProgramBaseEventArgs baseEventArgs)
        {
            OpenNewMotorProgramConfigurationView(baseEventArgs.MotorType, baseEventArgs.MotorApplication);
        }

        /// <summary>
        /// Handles the BlaKBoxReadFromMotor event.  Does all prepartion for reading BlaKBox from motor
        /// </summary>
        /// <param name="args">The arguments sent with the event</param>
        protected virtual void OnBlaKBoxReadFromMotor(BlaKBoxReadFromMotorEventArgs args)
        {
            // A missing service is logged as unsupported rather than thrown. A null result from
            // the read means there is nothing to publish.
            if (MotorProgramService != null)
            {
                // Non-null results are broadcast through BlakBoxDataProcessed, tagged with this
                // motor type.
                var processedInfo = MotorProgramService.ReadBlaKBoxMotorDiagnostic();
                if (processedInfo != null)
                    BlakBoxDataProcessed(processedInfo);
            }
            else
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "BlaKBox read is not supported for the type of motor connected.");
            }
        }

        /// <summary>
        /// Handles the BlaKBoxMotorFactoryReset event. Does all prepartion for reseting factory BlaKBox data
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnBlaKBoxFactoryReset(BlaKBoxMotorFactoryResetEventArgs args)
        {
            var processedInfo = MotorProgramService.BlaKBoxMotorFactoryReset(args.InternalUser);
            if (processedInfo != null)
                BlakBoxDataProcessed(processedInfo);
        }

        /// <summary>
        /// Handles the BlaKBoxImportFromCSV event.  Does all preparation for importing BlaKBox data from CSV
        /// </summary>
        /// <param name="args">The arguments sent with the event</param>
        protected virtual void OnBlaKBoxImportCSV(BlaKBoxImportFromCSVEventArgs args)
        {
            // HandleOnBlaKBoxImportCSV filters only by BlaKBox type, so several modules can get
            // this far. Only the module whose service reports a non-zero id equal to its own motor
            // type proceeds with the import.
            if (MotorProgramService == null || MotorProgramService.MotorTypeId == 0 || MotorProgramService.MotorTypeId != MotorTypeIdentifier)
                return;

            var processedInfo = MotorProgramService.ImportBlaKBoxMotorDiagnostic(args.Rows);
            if (processedInfo != null)
                BlakBoxDataProcessed(processedInfo);
        }

        /// <summary>
        /// Handles the attempt to open an existing motor program
        /// </summary>
        /// <param name="args">The event arguments related to opening a program</param>
        protected virtual void OnOpenProgram(OpenProgramEventArgs args)
        {
            OpenExistingMotorProgramConfigurationView(args);
        }

        /// <summary>
        /// Call the MotorProgramService to get the motor program with given filePath and programName
        /// </summary>
        /// <typeparam name="T">The type of motor program object to return</typeparam>
        /// <param name="filePath">The path of the application file</param>
        /// <param name="programName">The name of the motor program</param>
        /// <returns>The specialized instance of ProgramConfigurationModel</returns>
        protected virtual T GetMotorProgram<T>(string filePath, string programName)
        {
            try
            {
                // Resolves the unnamed IMotorProgramService registration from the container, not
                // the MotorProgramService property. Both catch branches log the message, and any
                // failure gives the caller default(T), which is null for reference types.
                var motorProgramService = ServiceLocator.Current.GetInstance<IMotorProgramService>();
                return motorProgramService.GetProgramData<T>(filePath, programName);
            }
            catch (MotorProgramException ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            return default(T);
        }

        /// <summary>
        /// Call the MotorProgramService to get the application with given filePath
        /// </summary>
        /// <typeparam name="T">The type of motor application object to return</typeparam>
        /// <param name="filePath">The path of the application file</param>
        /// <returns>The specialized instance of IApplicationDataModel</returns>
        protected virtual T GetMotorApplication<T>(string filePath) where T : IApplicationDataModel
        {
            try
            {
                // Same pattern as GetMotorProgram: the unnamed service registration is used, and
                // any exception is logged and turned into default(T).
                var motorProgramService = ServiceLocator.Current.GetInstance<IMotorProgramService>();
                return motorProgramService.GetApplicationData<T>(filePath);
            }
            catch (MotorProgramException ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            return default(T);
        }

        /// <summary>
        /// Call the MotorProgramService to get the motor program along with application data with given filePath and programName
        /// </summary>
        /// <typeparam name="T">The type of motor application data model object to return</typeparam>
        /// <typeparam name="TP">The type of motor program data model object to return</typeparam>
        /// <param name="filePath">The path of the application file</param>
        /// <param name="programName">The name of the motor program</param>
        /// <param name="applicationData">The motor application data</param>
        /// <param name="programData">The motor program data</param>
        /// <returns>True if operation proceeded successfully, false otherwise</returns>
        protected virtual bool GetMotorProgramWithApplication<T, TP>(string filePath, string programName, out T applicationData, out TP programData)
            where T : IApplicationDataModel
        {
            try
            {
                var motorProgramService = ServiceLocator.Current.GetInstance<IMotorProgramService>();
                // Only an exception takes the path below; a false result from the service is
                // passed straight back with whatever outputs it set.
                return motorProgramService.GetProgramWithApplicationData(filePath, programName, out applicationData, out programData);
            }
            catch (MotorProgramException ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
            }
            // Out parameters must be assigned on the exception path too. A false return tells the
            // caller that both are unusable.
            applicationData = default(T);
            programData = default(TP);
            return false;
        }

        /// <summary>
        /// Subscribes to all related events
        /// This method has to be called in the handler of OnConnected for all derived class
        /// </summary>
        /// <param name="communicationService"></param>
        private void HandleCommunications(ICommunicationService communicationService)
        {
            // Every module instance subscribes to all of these events. Each handler filters by
            // motor type, and many also check Handled, so the module that owns the motor claims
            // the request and the others ignore it.
            communicationService.SubscribeToEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(HandleOnNewProgram);
            communicationService.SubscribeToEvent<DockableContentPaneClosedEvent, DockableContentPaneClosedEventArgs>(OnMotorProgramClosed);
            communicationService.SubscribeToEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(HandleOnReadFromMotor);
            communicationService.SubscribeToEvent<OpenProgramEvent, OpenProgramEventArgs>(HandleOnOpenProgram);
            communicationService.SubscribeToEvent<BlaKBoxReadFromMotorEvent, BlaKBoxReadFromMotorEventArgs>(HandleOnBlaKBoxReadFromMotor);
            communicationService.SubscribeToEvent<BlaKBoxMotorFactoryResetEvent, BlaKBoxMotorFactoryResetEventArgs>(HandleOnBlaKBoxFactoryReset);
            communicationService.SubscribeToEvent<BlaKBoxImportFromCSVEvent, BlaKBoxImportFromCSVEventArgs>(HandleOnBlaKBoxImportCSV);
            communicationService.SubscribeToEvent<MotorProgramLoadingEvent, MotorProgramLoadingEventArgs>(HandleOnMotorProgramLoading);
            communicationService.SubscribeToEvent<MotorApplicationLoadingEvent, MotorApplicationLoadingEventArgs>(HandleOnMotorApplicationLoading);
            communicationService.SubscribeToEvent<ApplicationListMotorTypeAddedEvent, ApplicationListMotorTypeAddedEventArgs>(HandleOnApplicationListMotorTypeAdded);
            communicationService.SubscribeToEvent<ApplicationListContextMenuItemClickedEvent, ApplicationListContextMenuItemClickedEventArgs>(HandleOnApplicationListContextMenuItemClicked);
            communicationService.SubscribeToEvent<UpdateProgramsListEvent, UpdateProgramsListEventArgs>(HandleOnUpdateProgramsList);
            communicationService.SubscribeToEvent<PasteProgramToApplicationEvent, PasteProgramToApplicationEventArgs>(HandleOnProgramPastedToApplication);
            communicationService.SubscribeToEvent<ProgramCanMoveValidationEvent, ProgramCanMoveValidationEventArgs>(HandleOnProgramCanMoveValidation);
            communicationService.SubscribeToEvent<OutputMotorMemoryEvent, OutputMotorMemoryEventArgs>(HandleOnOutputMotorMemoryService);
            communicationService.SubscribeToEvent<FactoryProgrammerSelectedProgramChanged, FactoryProgrammerSelectedProgramChangedArgs>(HandleFactoryProgrammerSelectedProgramChanged);
            communicationService.SubscribeToEvent<FactoryProgrammerPrintLabelEvent, FactoryProgrammerPrintLabelEventArgs>(HandleFactoryProgrammerPrintingLabel);
            communicationService.SubscribeToEvent<ProgrammingMotorStartingEvent, ProgrammingMotorStartingArgs>(HandleProgrammingMotorStarting);
            communicationService.SubscribeToEvent<NfcDeviceFileLoadEvent, NfcDeviceFileLoadEventArgs>(HandleNfcFileLoadRequest);
            communicationService.SubscribeToEvent<RunCableTestEvent, RunCableTestEventArgs>(HandleRunCableTest);
            communicationService.SubscribeToEvent<RunExpressCableTestEvent, RunCableTestEventArgs>(HandleRunExpressCableTest);
            communicationService.SubscribeToEvent<FactoryProgrammerGetAuditDataEvent, FactoryProgrammerGetAuditDataEventsArgs>(HandleFactoryProgrammerGetAuditData);
            communicationService.SubscribeToEvent<AllApplicationNamesEvent, AllApplicationNamesEventArgs>(HandleGetAllApplicationNames);
            communicationService.SubscribeToEvent<FilePathSettingsChangedEvent, FilePathSettingsChangedEventArgs>(OnFilePathSettingsChanged);
            communicationService.SubscribeToEvent<GetPWMTestRequiredDataEvent, GetPWMTestRequiredDataEventArgs>(HandleGetPWMTestRequiredDataEvent);
            communicationService.SubscribeToEvent<ApplicationListSelectedItemChangedEvent, ApplicationListSelectedItemChangedEventArgs>(OnApplicationListSelectedItemChanged);
            communicationService.SubscribeToEvent<NfcDeviceDownloadLogsEvent, CommunicationEventArgsBase>(HandleNfcDeviceDownloadLogsEvent);
        }
        /// <summary>
        /// Handles the event published when the performance test module requires data the motor program modules per-motor type can supply.  
        /// </summary>
        /// <param name="args">The event arguments related to the request.</param>
        private void HandleGetPWMTestRequiredDataEvent(GetPWMTestRequiredDataEventArgs args)
        {
            // Only the module for the connected motor type answers the performance-test data
            // request.
            if (args.ConnectedMotor != MotorTypeIdentifier)
            {
                return;
            }
            OnGetPWMTestRequiredDataEvent(args);
        }

        /// <summary>
        /// Handles the event published when the factory programmer requires that the cable test be run. 
        /// </summary>
        /// <param name="args">Event data.</param>
        private void HandleRunCableTest(RunCableTestEventArgs args)
        {
            if (args.Handled) { return; }
            // When the caller does not know the motor type, it is read from the connected motor
            // and written back into args, so modules that handle the event later see a resolved
            // id. A result of -1 means the type could not be read; the first module to see this
            // reports failure and claims the event.
            if (args.MotorTypeId == null)
            {
                ProductTypes productType = CommManager.GetMotorProductType();
                if (productType == ProductTypes.NoMotor)
                {
                    args.Success = false;
                    args.Message = "Unable to get motor product type";
                    args.Handled = true;
                    return;
                }

                args.MotorTypeId = (int)productType;
            }
            // Modules for other types leave Handled false, so the owning module can still run the
            // test.
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }
            OnRunCableTest(args);
        }

        ///<summary>
        /// Handles the event published when the factory programmer requires that the express cable test be run. 
        /// </summary>
        /// <param name="args">Event data.</param>
        private void HandleRunExpressCableTest(RunCableTestEventArgs args)
        {
            if (args.Handled) { return; }
            if (args.MotorTypeId != MotorTypeIdentifier)
            {
                return;
            }
            OnRunExpressCableTest(args);
        }

        /// <summary>
        /// Handles the print label event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        private void HandleFactoryProgrammerPrintingLabel(FactoryProgrammerPrintLabelEventArgs args)
        {
            // The first module able to serve the motor type, directly or through cross
            // programming, claims the print request before printing.
            if (args.Handled || !CanIHandleRequest(args.MotorTypeId))
                return;

            args.Handled = true;

            OnFactoryProgrammerPrintingLabel(args);
        }

        /// <summary>
        /// Check if the module can handle the event data
        /// </summary>
        /// <param name="motorTypeId">The motor type id of application or program</param>
        /// <returns></returns>
        protected virtual bool CanIHandleRequest(int? motorTypeId)
        {
            // A foreign or null id is accepted only when no registered module owns it, it is not
            // MELVAVELSwitch, and it is listed in CrossTypesSupported. Example: with id 7, no
            // registered motor 7, and CrossTypesSupported containing 7, the result is true. If
            // another module registered 7, this returns false so that module handles it. A null id
            // fails the HasValue test and gives false. SingleOrDefault throws if two registered
            // motors share the id.
            if ((motorTypeId == null || motorTypeId != MotorTypeIdentifier))
            {
                var motorType = SharedVariablesService.RegisteredMotors.SingleOrDefault(x => x.TypeIdentifier == motorTypeId );
                if (motorType != null)
                    return false;

                if (motorTypeId == (int)ProductTypes.MELVAVELSwitch)
                    return false;

                if (MotorType.CrossTypesSupported == null || !motorTypeId.HasValue || !MotorType.CrossTypesSupported.Contains(motorTypeId.Value))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Start the program motor through factory programmer
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        private void HandleProgrammingMotorStarting(ProgrammingMotorStartingArgs args)
        {
            // Skipped when another module already claimed the programming request.
            if (args.Handled)
                return;

            // All three sections are verified, so corrupted memory in the motor is caught before
            // programming starts.
            MemorySections = new MemorySectionNumber[] 
            {
                MemorySectionNumber.Factory, MemorySectionNumber.User, MemorySectionNumber.SecondaryUser
            };

            var detectCommManagerCode = CommManager.RequestExpressMotorMemoryChecksumVerification(MemorySections);
            ProductTypes productType = ProductTypes.None;

            // InvalidMotorMemory shows an error dialog and logs, without claiming the event or
            // starting programming.
            if (detectCommManagerCode == CommManagerCode.InvalidMotorMemory)
            {
                string sMessage = "Could not verify whether the memory in the connected motor is valid." + System.Environment.NewLine + System.Environment.NewLine + "If you suspect a connectivity issue, please double-check the connections before trying again.";

                InteractivityService.ErrorDialog(sMessage, "Motor Memory not Verified");
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, sMessage);
                return;
            }

            // On a serial link, a bad express checksum makes the type read from the motor
            // unreliable, so the type stored in the program file is used instead.
            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial && detectCommManagerCode == CommManagerCode.ExpressMemoryBadChecksum)
            {
                productType = (ProductTypes)args.FileMotorTypeIdentifier;
                args.MotorTypeIdentifier = args.FileMotorTypeIdentifier;
            }

            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial)
            {
                // Otherwise, on a serial link with no type yet, the type is read from the motor
                // over a freshly opened connection. A result of -1 stops processing below.
                if (args.MotorTypeIdentifier == null)
                {
                    CommManager.OpenCommunication();
                    productType = CommManager.GetMotorProductType();
                    args.MotorTypeIdentifier = (int)productType;
                }
            }

            if (args.MotorTypeIdentifier == -1)
                return;

            // The derived class decides whether this module programs the request; only then does
            // programming start.
            if (CanIHandleThisProgram(args))
                OnProgrammingMotorStarting(args);
        }

        protected virtual void HandleNfcFileLoadRequest(NfcDeviceFileLoadEventArgs args)
        {
            if (args.Handled) return;
        }

        protected virtual void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            // Handled is reset first, so the outcome depends only on CanIHandleRequest: a module
            // that cannot serve the motor type marks the event handled and returns.
            args.Handled = false;

            if (args.Handled || !CanIHandleRequest(args.MotorTypeIdentifier))
            {
                args.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Handles the ProgrammingMotorStarting event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        protected abstract bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args);

        /// <summary>
        /// Handles the MotorProgramLoading event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        protected abstract void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args);

        /// <summary>
        /// Handles the MotorApplicationLoading event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        protected abstract void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args);

        /// <summary>
        /// Handles the ApplicationListMotorTypeAdded event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        protected abstract void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args);

        protected virtual void HandleOnOutputMotorMemoryService(OutputMotorMemoryEventArgs args)
        {
            // Only the owning module acts, and only when the interface is not serial. On a serial
            // link the request is left unhandled.
            if (args.Handled || (int)args.MotorProductType != MotorTypeIdentifier)
                return;

            if (AppSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial)
            {
                return;
            }
            args.Handled = true;

            // OutputMotorMemory returns the dump file path, or an empty string when nothing was
            // produced. The progress notification is hidden in both cases, and its id is reset to
            // -1.
            string filename = MotorProgramService.OutputMotorMemory();
            InteractivityService.HideNotification(args.NotificationID);
            args.NotificationID = -1;

            if (filename.Length == 0)
                return;

            var licenceProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>();
            // A temp folder named by a random number collects three things: the dump, moved in as
            // sEE.bin1; a version.txt; and a copy of the licence file. The folder is zipped and
            // then deleted recursively.
            string dir = Path.Combine(Path.GetTempPath(), new Random(DateTime.Now.Millisecond + 65535).Next().ToString());
            if (Directory.Exists(dir))
                Directory.Delete(dir);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "version.txt"), "energy-riter™ version: " + GetVersionInfo());
            File.Move(filename, Path.Combine(dir, "sEE.bin1"));
            File.Copy(licenceProvider.FullFilename, Path.Combine(dir, Path.GetFileName(licenceProvider.FullFilename)));

            DateTime timeCreated = DateTime.Now;
            // The zip name is the year, two-digit month, day, hour and minute joined by hyphens.
            // Two dumps made in the same minute therefore share a name, and the older file is
            // deleted first.
            string sFilename =
                string.Format("{0}-{1}-{2}-{3}-{4}-MemoryOutput.zip",
                   // Static part.
                    timeCreated.Year,
                    timeCreated.Month.ToString("00"),
                    timeCreated.Day.ToString("00"),
                    timeCreated.Hour.ToString("00"),
                    timeCreated.Minute.ToString("00"));

            filename = Path.Combine(Path.GetTempPath(), sFilename);
            if (File.Exists(filename))
                File.Delete(filename);

            ZipFile.CreateFromDirectory(dir, filename);

            Directory.Delete(dir, true);

            // The zip stays in the temp folder. EmailMotorMemoryOutput attaches it and opens its
            // folder if sending fails.
            EmailMotorMemoryOutput(filename);
        }

        private void HandleOnProgramPastedToApplication(PasteProgramToApplicationEventArgs args)
        {
            // Only the module that owns the destination application's motor type processes a
            // paste.
            if (args.DistinationApplication.MotorTypeId != MotorTypeIdentifier)
                return;

            OnProgramPastedToApplication(args);
        }

        /// <summary>
        /// Handle the invalidation of program moving from one application to another
        /// </summary>
        /// <param name="args">The argument sent within the event</param>
        protected virtual void HandleOnProgramCanMoveValidation(ProgramCanMoveValidationEventArgs args)
        {
            // Programs of other motor types are allowed to move. For this module's own type,
            // CanMove is left as the publisher or an earlier handler set it.
            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
            {
                args.CanMove = true;
                return;
            }
        }

        protected virtual void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            if (args.Handled)
                return;

            // CUSTOMINFO:
            // 1) NOTE: For MotorTypeId use 255 to list all programs.
            // 2) args.MotorPrograms are the outbound values.
            
            if (args.MotorTypeId < 0 || args.MotorTypeId == (int)ProductTypes.Unknown)
            {
                // A negative id or Unknown means the caller wants all programs. The first module
                // to see such a request claims it and fills the list. Requests for a specific
                // motor type id are not answered in this base handler.
                args.Handled = true;

                LoadAllProgramsList(args);
                return;
            }
        }

        protected void LoadAllProgramsList(UpdateProgramsListEventArgs args)
        {
            // CrossTypesSupported is copied into the filter, so programs of types this motor can
            // be cross-programmed with are also returned. It stays null when the motor type
            // defines none.
            var filterModel = new ProgramFilterModel
            {
                ApplicationName = args.ApplicationName,
                MotorTypeId = args.MotorTypeId,
                ProgramStatus = args.ProgramStatus,
                CrossProgrammingMotorTypes = MotorType.CrossTypesSupported?.ToList()
            };

            // Results are appended to the caller's list, which must already exist. A null result
            // adds nothing.
            var programs = MotorProgramService.FilterPrograms(filterModel);
            if (programs != null)
                args.MotorPrograms.AddRange(programs);
        }

        protected virtual void HandleOnApplicationListContextMenuItemClicked(ApplicationListContextMenuItemClickedEventArgs args)
        {
            if (args.MotorType?.TypeIdentifier == MotorTypeIdentifier)
            {
            }
        }

        private void HandleOnBlaKBoxReadFromMotor(BlaKBoxReadFromMotorEventArgs args)
        {
            // Routes BlaKBox reads to the module matching the motor product type in the event.
            if (args != null && args?.MotorProductType == MotorTypeIdentifier)
                OnBlaKBoxReadFromMotor(args);
        }

        private void HandleOnBlaKBoxFactoryReset(BlaKBoxMotorFactoryResetEventArgs args)
        {
            if (args != null && args.MotorProductType == MotorTypeIdentifier)
                OnBlaKBoxFactoryReset(args);
        }

        private void HandleOnBlaKBoxImportCSV(BlaKBoxImportFromCSVEventArgs args)
        {
            // CSV imports are routed by BlaKBox type; the motor type is checked later, in
            // OnBlaKBoxImportCSV.
            if (args?.BlakBoxType == _blakBoxType)
                OnBlaKBoxImportCSV(args);
        }

        public void FetchSerialNum()

        {
            // Creates a user memory through the service and passes its base-36 serial to the lab
            // editor view model. It is called before a new or existing program opens, so the
            // serial is available when that program's labels are built.
            var userMemory = MotorProgramService.CreateUserMemory();
            var serialNumInBase36 = userMemory.SerialNumberAsBase36;
            LabEditorViewModel.SerialNum(serialNumInBase36);
        }

        private void HandleOnNewProgram(NewApplicationOrProgramBaseEventArgs args)
        {
            // Null-conditional access makes null args or a missing MotorType count as no match.
            if (args?.MotorType?.TypeIdentifier == MotorTypeIdentifier)
            {
                FetchSerialNum();
                OnNewProgram(args);
            }
        }

        private void HandleOnOpenProgram(OpenProgramEventArgs args)
        {
            // The program must carry an application of this motor type whose file path is
            // non-empty and exists on disk. Each failed condition is logged, and the open is
            // dropped before the serial number is fetched.
            if (args?.ProgramInformation?.Application == null)
                return;

            if (args.ProgramInformation.Application.MotorTypeId != MotorTypeIdentifier)
                return;
            
            //when "args.ProgramInformation.Application.FilePath" is empty or file not exsit in motor type, stop handling
            if (!(args.ProgramInformation.Application.FilePath?.Length > 0))
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, Resources.Msg_ApplicationFilePathIsEmpty);
                return;
            }

            if(!File.Exists(args.ProgramInformation.Application.FilePath))
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, string.Format(Resources.Msg_ApplicationFileNotExists, args.ProgramInformation.Application.FilePath));
                return;
            }

            FetchSerialNum();
            OnOpenProgram(args);
        }

        private void HandleOnReadFromMotor(ReadFromMotorEventArgs args)
        {
            if (args.Handled)
                return;

            // Unknown motor type means the caller does not know what is connected. Every module
            // may then try, but OnReadFromMotor sets Handled before starting, so only the first
            // one reads.
            if (args.MotorTypeId != MotorTypeIdentifier && args.MotorTypeId != (int)ProductTypes.Unknown)
                return;
            
            OnReadFromMotor(args);
        }
        /// <summary>
        /// Encrypt the user(primary) memory file
        /// </summary>
        /// <param name="memoryData">The memory data</param>
        /// <param name="userMemory">The memory map to encrypt</param>
        /// <returns>Encrypted file path of primary memory</returns>
        private string EncyptPrimaryMemoryFile(byte[] memoryData, UserMemory userMemory)
        {
            // Copies the read bytes into the primary memory image and saves it as a Motorola hex
            // file under a random-number name in the temp folder. That file is encrypted into a
            // .bin1 file and the plain file deleted. The caller owns the returned file and moves
            // it into the staging folder.
            userMemory.UpdateVEE(memoryData, 0, 0);
            // The name comes from a Random seeded with the current millisecond. An existing file
            // with that name is deleted before saving.
            string filename = new Random(DateTime.Now.Millisecond).Next().ToString();
            string tempFilename = Path.Combine(Path.GetTempPath(), filename);
            if (File.Exists(tempFilename))
                File.Delete(tempFilename);
            userMemory.SaveToMotorolaHexFile(tempFilename);

            string encryptFilename = tempFilename + ".bin1";
            DorsaTra.Common.Encryption.EncryptTextFile(tempFilename, encryptFilename);
            File.Delete(tempFilename);
            return encryptFilename;
        }

        /// <summary>
        /// Encrypt the secondary memory file
        /// </summary>
        /// <param name="memoryData">The memory data</param>
        /// <param name="userMemory">The memory map to encrypt</param>
        /// <returns>Encrypted file path of secondary memory</returns>
        private string EncyptSecondaryMemoryFile(byte[] memoryData, SecondaryUserMemory userMemory)
        {
            // Same steps as the primary version, with the secondary image updated over the length
            // of its SEE buffer before it is saved, encrypted and the plain file deleted.
            userMemory.UpdateEE(memoryData, 0, userMemory.SEE.Length);
            string filename = new Random(DateTime.Now.Millisecond).Next().ToString();
            string tempFilename = Path.Combine(Path.GetTempPath(), filename);
            if (File.Exists(tempFilename))
                File.Delete(tempFilename);
            userMemory.SaveToMotorolaHexFile(tempFilename);

            string encryptFilename = tempFilename + ".bin1";
            DorsaTra.Common.Encryption.EncryptTextFile(tempFilename, encryptFilename);
            File.Delete(tempFilename);
            return encryptFilename;
        }

        /// <summary>
        /// Print the label diagram
        /// </summary>
        /// <param name="labelEditorService">The beaivor</param>
        /// <param name="diagram">The label diagram to print</param>
        /// <param name="labelCount">Number of labels to print from</param>
        private void PrintLabel(ILabelEditorService labelEditorService, LabelEditorDiagram diagram, int labelCount)
        {
            // Paper size comes from the label printer's oriented media width and height, and
            // GetValueOrDefault turns an unreported dimension into 0. The label count is cast to
            // short, and this overload prints with zero shift.
            var printQueue = Helpers.LabelEditorHelper.GetSystemPrinter(ApplicationSettingsService.Printing.LabelPrinter);
            var printCapabilities = printQueue.GetPrintCapabilities();
            labelEditorService.PrintDiagram(string.Empty, PageOrientation.Landscape, printQueue, diagram,
                new List<PageMediaSize>()
                {
                    new PageMediaSize(
                        PageMediaSizeName.Unknown,
                        printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(),
                        printCapabilities.OrientedPageMediaHeight.GetValueOrDefault())
                },
                new Size(printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(), 
                printCapabilities.OrientedPageMediaHeight.GetValueOrDefault()), (short)labelCount, 0, 0);
        }

        /// <summary>
        /// Print the label diagram
        /// </summary>
        /// <param name="labelEditorService">The beaivor</param>
        /// <param name="diagram">The label diagram to print</param>
        /// <param name="labelCount">Number of labels to print from</param>
        private void PrintLabel(ILabelEditorService labelEditorService, LabelEditorDiagram diagram, int labelCount, int horizontalShift, int verticalShift)
        {
            // Same as the overload above, but passes the given horizontal and vertical shifts so
            // the label moves on the page.
            var printQueue = Helpers.LabelEditorHelper.GetSystemPrinter(ApplicationSettingsService.Printing.LabelPrinter);
            var printCapabilities = printQueue.GetPrintCapabilities();
            labelEditorService.PrintDiagram(string.Empty, PageOrientation.Landscape, printQueue, diagram,
                new List<PageMediaSize>()
                {
                    new PageMediaSize(
                        PageMediaSizeName.Unknown,
                        printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(),
                        printCapabilities.OrientedPageMediaHeight.GetValueOrDefault())
                },
                new Size(printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(),
                printCapabilities.OrientedPageMediaHeight.GetValueOrDefault()), (short)labelCount, horizontalShift, verticalShift);
        }

        /// <summary>
        /// Print the label diagram to text file
        /// </summary>
        /// <param name="labelEditorService">The beaivor</param>
        /// <param name="diagram">The label diagram to print</param>
        private void PrintLabelToFile(ILabelEditorService labelEditorService, LabelEditorDiagram diagram)
        {
            // Used when the label printer setting selects text-file output. The diagram is written
            // to the configured print-to-file path.
            labelEditorService.PrintDiagramToFile(diagram, AppSettingsService.Printing.PrintToFileFilename);
        }

        private void PrintErrorLabel(ILabelEditorService labelEditorService, string errorMessage, string serialNumber)
        {
            var printQueue = Helpers.LabelEditorHelper.GetSystemPrinter(ApplicationSettingsService.Printing.LabelPrinter);
            var printCapabilities = printQueue.GetPrintCapabilities();

            string errorXml;

            // Label stock whose height exceeds its width gets the rotated error layout; otherwise
            // the normal layout is used.
            if (printCapabilities.OrientedPageMediaHeight > printCapabilities.OrientedPageMediaWidth)
                errorXml = Helpers.LabelEditorHelper.GenerateRotatedErrorLabelXml(errorMessage, serialNumber);
            else
                errorXml = Helpers.LabelEditorHelper.GenerateErrorLabelXml(errorMessage, serialNumber);

            // The generated XML goes through the same drawable-picture and diagram conversion as
            // stored labels, so it prints through the normal pipeline. The configured shifts are
            // passed as the last two arguments.
            var shapes = labelEditorService.GetDrawablePicture(errorXml);
            var labelEditorDiagram = Helpers.LabelEditorHelper.GetDiagramFromDrawablePicture(shapes);

            labelEditorService
                .PrintDiagram(string.Empty,
                PageOrientation.Landscape,
                printQueue,
                labelEditorDiagram,
                new List<PageMediaSize>()
                {
                    new PageMediaSize(
                        PageMediaSizeName.Unknown,
                        printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(),
                        printCapabilities.OrientedPageMediaHeight.GetValueOrDefault())
                },
                new Size(printCapabilities.OrientedPageMediaWidth.GetValueOrDefault(),
                printCapabilities.OrientedPageMediaHeight.GetValueOrDefault()),
                AppSettingsService.Printing.PrintLabelHorizontalShift,
                AppSettingsService.Printing.PrintLabelVerticalShift);

        }

        private void PrintErrorLabelToFile(ILabelEditorService labelEditorService, string errorMessage, string serialNumber)
        {
            // File output always uses the unrotated layout, because no printer media is queried on
            // this path.
            var errorXml = Helpers.LabelEditorHelper.GenerateErrorLabelXml(errorMessage, serialNumber);
            var shapes = labelEditorService.GetDrawablePicture(errorXml);
            var labelEditorDiagram = Helpers.LabelEditorHelper.GetDiagramFromDrawablePicture(shapes);
            labelEditorService.PrintDiagramToFile(labelEditorDiagram, AppSettingsService.Printing.PrintToFileFilename);
        }

        /// <summary>
        /// Open a print preview window for the given diagram
        /// </summary>
        /// <param name="diagram">The diagram to print</param>
        private void PrintPreviewLabel(LabelEditorDiagram diagram, int horizontalShift, int verticalShift)
        {
            // Opens a modal 800 by 600 preview owned by the main window. The call blocks until the
            // user closes it.
            var printPreview = new LabelPrintPreview(new LabelPrintPreviewViewModel(), diagram, horizontalShift, verticalShift)
            {
                Width = 800,
                Height = 600
            };

            printPreview.Owner = Application.Current.MainWindow;
            printPreview.ShowDialog();
        }

        private void PrintPreviewLabel(LabelEditorDiagram diagram)
        {
            // Same preview without any shift.
            var printPreview = new LabelPrintPreview(new LabelPrintPreviewViewModel(), diagram, 0, 0)
            {
                Width = 800,
                Height = 600
            };

            printPreview.Owner = Application.Current.MainWindow;
            printPreview.ShowDialog();
        }

        /// <summary>
        /// Handles the request to get the audit data
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        private void HandleFactoryProgrammerGetAuditData(FactoryProgrammerGetAuditDataEventsArgs args)
        {            
            // With a serial link, or no interface configured, only the module matching the
            // connected motor's product type answers. On any other interface only the two
            // integrated brushed motor types respond.
            if (ApplicationSettingsService.CommInterface == null || ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial)
            {
                if (MotorTypeIdentifier != (int)args.ConnectedMotoryProductType)
                    return;
            }
            else
            {
                if (MotorTypeIdentifier != (int)(ProductTypes.MELVAVELBrushedMELVAVELIntegrated) &&
                    MotorTypeIdentifier != (int)(ProductTypes.MELVAVELBrushedMELVAVELIntegratedWithBlueTooth))
                    return;
            }

            //only when not handled by other module's collection will the MotorProgramService audit data be called.
            if (args.AuditResults.Count == 0)
            {
                // Audit data is fetched only when no earlier handler filled AuditResults.
                // ProgramId goes through a local because a property cannot be passed by ref; the
                // value the service updates is written back.
                var programId = args.ProgramId;
                args.Success = MotorProgramService.GetAuditData(args.ApplicationNames, ref programId, args.AuditResults);
                NfcCommManager.InformUser();
                args.ProgramId = programId;
                args.Handled = true;
            }
        }

        /// <summary>
        /// Handles the request to all application names
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        private void HandleGetAllApplicationNames(AllApplicationNamesEventArgs args)
        {
            // No motor type filter applies, so every module instance writes the property. The
            // value left is that of whichever handler runs last.
            args.ApplicationNames = MotorProgramService.GetAllApplicationNames();
        }

        /// <summary>
        /// Presently a virtual function, this is the hook for derived classes to retrieve the information needed from the Performance Test module.
        /// </summary>
        /// <param name="args">Event data needed by the applicable derived class.</param>
        protected virtual void OnGetPWMTestRequiredDataEvent(GetPWMTestRequiredDataEventArgs args)
        {
            // The service is resolved by the motor type enum name, matching a named registration.
            // If the call fails or returns no regulation or output mode, the event is still marked
            // handled but carries no data, which receivers can detect by the unset modes.
            RegulationMode? regulationMode = null;
            OutputMode? outputMode = null;
            double slope = 0.0;
            double inercept = 0.0;
            // Request the info from the Motor Program module.
            if (!ServiceLocator.Current.GetInstance<IMotorProgramService>(MotorType.MotorTypeEnum.ToString())
                .GetPWMRequiredData(out regulationMode, out outputMode, out slope, out inercept))
            {
                // Set the handled property to true to signify that this event was handled.
                args.IsHandled = true;
                return;
            }

            if (!regulationMode.HasValue || !outputMode.HasValue)
            {
                // Set the handled property to true to signify that this event was handled.
                args.IsHandled = true;
                return;
            }

            // Enum values travel as ints. The speed calculation factor is fixed at 1 in this base
            // implementation.
            args.RegulationMode = (int)regulationMode;
            args.OutputMode = (int)outputMode;

            // The inercept is used for both linear and parabolic curve creation.
            args.Inercept = inercept;
            args.Slope = slope;
            args.SpeedCalculationFactor = 1;

            // Request which mode the performance test should operate in.
            var integrationPoint = ServiceLocator.Current.GetInstance<IMotorPWMSupport>(MotorType.MotorTypeEnum.ToString());
            // The returned list is extended with Characterization, so every answer includes it
            // alongside the tests suited to the regulation and output modes. The PWM support
            // object is resolved by the same enum name as the service.
            args.AvailableTests = integrationPoint.GetAvailableTest(regulationMode.Value, outputMode.Value);
            
            // Always add the argument of "Characterization" to the available test list.
            args.AvailableTests.Add(PerformanceTestTypes.Characterization);

            // Set the handled property to true to signify that this event was handled.
            args.IsHandled = true;
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached in _nfcCommManager.
        /// </summary>
        protected INfcCommManager NfcCommManager => _nfcCommManager ?? (_nfcCommManager = ServiceLocator.Current.GetInstance<INfcCommManager>());

        /// <summary>
        /// Retrieves the Aldaza log data.
        /// </summary>
        /// <param name="args">The event data.</param>
        private void HandleNfcDeviceDownloadLogsEvent(CommunicationEventArgsBase args)
        {
            // No motor type check: whichever module instance sees the event first claims it and
            // downloads the logs.
            if (args.Handled)
            {
                return;
            }
            args.Handled = true;

            // notificationId is reset to -1 once the notification is hidden, so the finally block
            // hides it only when an exception skipped the normal path.
            int notificationId = InteractivityService.ShowNotification("Obtaining Aldaza device logs... please wait");

            try
            {
                IList<NfcDeviceLog> logs;
                
                var nfcManager = NfcCommManager;
                // Any code other than Success shows an error dialog, and nothing is exported.
                if (nfcManager.ReadDeviceLogs(out logs) != NfcCommManagerCodes.Success)
                {
                    InteractivityService.HideNotification(notificationId);
                    notificationId = -1;

                    InteractivityService.ErrorDialog("Could not read the logs from the NFC device.  Please see Output Window for additional details.", "Logs not Read");
                }
                else
                {
                    InteractivityService.HideNotification(notificationId);
                    notificationId = -1;

                    // An empty log list is only reported as info; no file is written and the
                    // device is not cleared.
                    if (logs.Count > 0)
                    {
                        ExportNfcDeviceLogs(logs);
                    }
                    else
                    {
                        Logger.Info(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "There are no logs present in Aldaza.");
                    }
                }
            }
            finally
            {
                if (notificationId != -1)
                {
                    InteractivityService.HideNotification(notificationId);
                }
            }
        }
        /// <summary>
        /// Exports the Aldaza log data.
        /// </summary>
        /// <param name="logs">The data to export.</param>
        private void ExportNfcDeviceLogs(IList<NfcDeviceLog> logs)
        {
            // An empty name means the folder or file name could not be built. The error is shown
            // and nothing is written.
            var filename = GetNfcLogFilename();
            if (string.IsNullOrEmpty(filename))
            {
                InteractivityService.ErrorDialog("There was a problem saving the logs obtained from Aldaza to the file.", "Logs not Saved");
                return;
            }

            // On a successful save the diagnostics folder is opened in the shell, and a failure to
            // open it is ignored.
            if (NfcDeviceLogger.Log(logs, filename))
            {
                Logger.Info(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "The Aldaza logs have been downloaded to: " + filename + ".");
                try
                    {
                        Process.Start(ApplicationSettingsService.FilePaths.DiagnosticsDataFilePath);
                    }
                    catch (Exception)
                    {
                        // Do nothing
                    }

                // Device logs are cleared only after a successful save and only when the setting
                // allows it, so a failed export never removes logs from the device.
                if (ApplicationSettingsService.MiscellaneousSettings.DeleteAldazaLogsOnDownload)
                {
                    var nfcManager = NfcCommManager;
                    if (nfcManager.ClearDeviceLogs() == NfcCommManagerCodes.Success)
                    {
                        Logger.Info(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "The Aldaza logs have been cleared.");
                    }
                    else
                    {
                        Logger.Warn(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "The Aldaza logs could NOT be cleared.");
                    }
                }
                else
                {
                    Logger.Info(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "The Aldaza logs have NOT been cleared.  You can enable the clearing of logs on a successful download via Settings -> Miscellaneous.");
                }
                }
                else
                {
                // The diagnostics folder is opened on failure as well, and a failure to open it is
                // ignored.
                InteractivityService.ErrorDialog("There was a problem saving the logs obtained from Aldaza to the file.", "Logs not Saved");
                
                try
                {
                    Process.Start(ApplicationSettingsService.FilePaths.DiagnosticsDataFilePath);
                }
                catch (Exception)
                {
                    // Do nothing
                }
                }
        }
        /// <summary>
        /// Retrieves the filename with (and creates) its full path to export the Aldaza logs to.
        /// </summary>
        /// <returns>A unqualifed filename with its full path.</returns>
        private string GetNfcLogFilename()
        {
            try
            {
                // Creates the diagnostics folder if needed. The file name holds only the year,
                // two-digit month and day, so all downloads on one day use the same name. Any
                // exception is logged and yields an empty string.
                var folderName = ApplicationSettingsService.FilePaths.DiagnosticsDataFilePath;
                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }
                DateTime timeCreated = DateTime.Now;
                return Path.Combine(folderName,
                    string.Format("{0}-{1}-{2} Aldaza Logs.csv",
                        timeCreated.Year,
                        timeCreated.Month.ToString("00"),
                        timeCreated.Day.ToString("00")));
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, "Exception encountered while obtaining the filename for Aldaza logs. " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles the clearing of the notification.
        /// </summary>
        /// <param name="sender">Event producer.</param>
        /// <param name="e">Event data.</param>
        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to IsConnected matters. A notification id of 0 means nothing is shown,
            // so there is nothing to hide.
            if (e.PropertyName != "IsConnected")
            {
                return;
            }

            if (SharedVariablesService.ConnectedMotor.IsConnected || NotificationId == 0)
            {
                return;
            }

            // When the motor disconnects while the read notification is visible, the notification
            // is hidden and the id reset, so the read path does not hide it a second time.
            InteractivityService.HideNotification(NotificationId);
            NotificationId = 0;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets version info.
        /// </summary>
        /// <returns></returns>
        private string GetVersionInfo()
        {
            // The Revision part is appended after the word tracking only when it is non-zero;
            // otherwise the text has three parts, Major.Minor.Build.
            var version = AssemblyHelper.GetAdjustedVersion();

            if (version.Revision != 0)
            {
                return string.Format("{0}.{1}.{2} tracking {3}", version.Major, version.Minor, version.Build, version.Revision);
            }
            return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

        /// <summary>
        /// Handles the request to open an new view for configuration
        /// </summary>
        protected void OpenNewMotorProgramConfigurationView(MotorType motor, MotorApplicationInformation application)
        {
            // A new program starts from a default configuration model. Its application model is
            // built from the given application, or from the bare motor type when none is given.
            var motorProgramModule = new TProgramConfigurationModel();
            // The family models create their memory image; the plain ProgramConfigurationModel
            // (MELVAVEL30) gets the family's from its program service.
            if (motorProgramModule.UserMemory == null)
                motorProgramModule.UserMemory = MotorProgramService.CreateUserMemory();

            var motorProgramModel = new MotorProgramModel
            {
                ProgramConfiguration = motorProgramModule,
                Application = application != null ? new ApplicationDataModel(application) : new ApplicationDataModel(motor)
            };
            // Initialize prepares the default configuration before any view model binds to it. The
            // tab opens in non-edit mode, so it receives a generated new-application header.
            motorProgramModel.ProgramConfiguration.Initialize();

            bool userAbort;
            OpenMotorProgramConfigurationView(motorProgramModel, out userAbort);
        }

        /// <summary>
        /// Return a new application name
        /// </summary>
        /// <returns>The latest new application name</returns>
        protected string GetNewApplicationName()
        {
            // Only non-edit tabs whose header starts with the new-application prefix count. The
            // number comes from the last such tab in OpenedMotorPrograms, plus one. Example: with
            // tabs "prefix 1" and "prefix 2*", the * marking a dirty tab is stripped, " 2" parses
            // to 2, and the result is "prefix 3". If parsing fails, TryParse leaves 0 and the
            // result ends in 1.
            var currentNewOpenedPrograms = OpenedMotorPrograms.Where(
                p => !((MotorProgramViewModel)p.DataContext).IsEditMode
                && ((MotorProgramViewModel)p.DataContext).Header.StartsWith(Resources.NewApplicationTabHeader)).ToList();

            int defaultNewTabIndex = 0;
            if (currentNewOpenedPrograms.Count <= 0) 
                return Resources.NewApplicationTabHeader + " " + (defaultNewTabIndex + 1);

            string tabHeaderWithoutDirtyChar = ((MotorProgramViewModel)currentNewOpenedPrograms.Last().DataContext).Header;
            if (tabHeaderWithoutDirtyChar.EndsWith("*"))
            {
                tabHeaderWithoutDirtyChar = tabHeaderWithoutDirtyChar.Substring(0, tabHeaderWithoutDirtyChar.Length - "*".Length);
            }
            int.TryParse(tabHeaderWithoutDirtyChar.Replace(Resources.NewApplicationTabHeader, string.Empty), out defaultNewTabIndex);
            return Resources.NewApplicationTabHeader + " " + (defaultNewTabIndex + 1);
        }

        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overrite = false, bool loadFromMotor = false, bool? isDirty = null)
        {            
            userAbort = false;

            // A program already open, matched by program id and by application name ignoring case,
            // is activated instead of being opened twice.
            if (OpenedMotorPrograms != null && OpenedMotorPrograms.Any(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                OpenedMotorPrograms.FirstOrDefault(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)).ViewModel.IsActive = true;
                return true;
            }
            else
            {
                // Overwrite loads the new configuration into the currently active tab, marks it
                // dirty and gives its lab editor the new user memory. It returns false when no tab
                // is active or the model is not a ProgramConfigurationModel.
                if (overrite)
                {
                    MotorProgramView motorProgramView = OpenedMotorPrograms.FirstOrDefault(mp => ((MotorProgramViewModel)mp.DataContext).IsActive);
                    if (motorProgramView != null)
                    {
                        //Replace the existing configurations with the new one.
                        var motorProgramViewModel = motorProgramView.DataContext as MotorProgramViewModel;
                        var programData = programModel.ProgramConfiguration as ProgramConfigurationModel;
                        if (programData == null || motorProgramViewModel == null)
                            return false;
                        motorProgramViewModel.ConfigurationViewModel.BindModel(programData, true);
                        motorProgramViewModel.IsDirty = true;
                        motorProgramViewModel.LabEditorViewModel.UserMemory = programData.UserMemory;
                        
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Any other case builds a new tab.
                    return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor, isDirty);
                }
            }
        }

        protected virtual bool InitializeProgramViewModel(MotorProgramModel programModel, bool isEditMode = false, bool loadFromMotor = false, bool? isDirty = null)
        {
            MotorProgramView programView = null;
            try
            {
                // Created by reflection, so TMotorProgramViewModel needs a constructor taking
                // (MotorProgramModel, MotorType, bool, bool). TConfigurationViewModel needs one
                // taking (configuration, IConfigurationBusinessLogic, bool, bool). A missing
                // constructor throws, and the general catch below logs it and returns false.
                var programViewModel = (TMotorProgramViewModel)Activator.CreateInstance(typeof(TMotorProgramViewModel), programModel, MotorType, isEditMode, 
                    loadFromMotor);
                // Lets the view model ask for another tab built from a user memory;
                // OpenNewMotorProgramView handles that request.
                programViewModel.RequestOpeningNewProgramView += OpenNewMotorProgramView;
                programViewModel.ConfigurationViewModel = (TConfigurationViewModel)Activator.CreateInstance(typeof(TConfigurationViewModel),
                    programModel.ProgramConfiguration, _configurationBusinessLogic, isEditMode, loadFromMotor);

                // Each program gets its own scoped region manager, so its ConfigurationRegion and
                // ToolbarRegion do not clash with those of other tabs.
                var motorProgramRegionManager = NavigationService.CreateRegionManager();
                programViewModel.RegionManager = motorProgramRegionManager;
                programViewModel.IsEditMode = isEditMode;
                // The lab editor and both label editors get their view models here, as the Ensite
                // module builds them; the active flag lets the overwrite path find this tab.
                programViewModel.LabEditorViewModel = new LabEditorViewModel(Logger, InteractivityService);
                programViewModel.IsActive = true;
                programViewModel.FactoryLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);
                programViewModel.DistributorLabelEditorViewModel = new LabelEditorViewModel(Logger, ApplicationSettingsService, InteractivityService);

                if (!isEditMode)
                {
                    // Only new programs get a generated header; edit-mode programs keep the header
                    // set by their view model.
                    programViewModel.Header = GetNewApplicationName();
                }

                programView = new MotorProgramView(programViewModel);

                //Register to handle Save and Write Command in MotorProgramViewModel because the CompositeCommand in MotorProgramViewModel need to work as a bridge
                //for other command in other viewmodel like Configuration View Model and LabelEditor view Model
                programViewModel.CommandsProxy.Save.RegisterCommand(programViewModel.ConfigurationViewModel.Save);
                // SaveCommand is registered last. Prism's CompositeCommand runs registered
                // commands in order, so the configuration and both labels are serialized before
                // the final save.
                programViewModel.CommandsProxy.Save.RegisterCommand(programViewModel.FactoryLabelEditorViewModel.SerializeLabelCommand);
                programViewModel.CommandsProxy.Save.RegisterCommand(programViewModel.DistributorLabelEditorViewModel.SerializeLabelCommand);

                programViewModel.CommandsProxy.WriteToMotor.RegisterCommand(programViewModel.ConfigurationViewModel.WriteToMotor);

                programViewModel.CommandsProxy.Save.RegisterCommand(programViewModel.SaveCommand);

                // Tracked before it goes into the regions; the catch blocks take it out again.
                OpenedMotorPrograms.Add(programView);

                // The program view goes into the shared ContentRegion, while the configuration
                // view and toolbars go into the program's own region manager.
                NavigationService.AddViewToRegion("ContentRegion", programView);

                var configurationView = Activator.CreateInstance(ConfigurationViewType, programViewModel.ConfigurationViewModel);
                NavigationService.AddViewToRegion(motorProgramRegionManager, "ConfigurationRegion", configurationView);

                // The factory and distributor label editors are wired the same way, each with its
                // own stored serialized label and its own visibility flag.
                ConfigureLabelEditor(programView.FactorylabelEditorSettingsView, programView.FactoryLabelEditor, programView, programViewModel.ShowFactoryLabel, motorProgramRegionManager, 
                    programViewModel.FactoryLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.FactoryLabel);

                ConfigureLabelEditor(programView.DistributorLabelEditorSettingsView, programView.DistributorLabelEditor, programView, programViewModel.ShowDistributorLabel, motorProgramRegionManager, 
                    programViewModel.DistributorLabelEditorViewModel, isEditMode, programModel, programModel.ProgramConfiguration.DistributorLabel);

                if (programViewModel.ShowLabEditor)
                {
                    NavigationService.AddViewToRegion(motorProgramRegionManager, "ToolbarRegion", new LabEditorToolBarView(programViewModel.LabEditorViewModel));
                }

                // isDirty is passed only on read-from-motor paths; otherwise the view model keeps
                // its own dirty state.
                if (isDirty != null)// only while read motor (a) load correct user ee (b) load primary default ee (c) duplicate.
                {
                    programViewModel.IsDirty = isDirty.Value;
                }

                return true;
            }
            catch (CorruptedMetadataException ex)
            {
                // Each failure removes programView from OpenedMotorPrograms (it is still null if
                // construction failed first), logs a message for that kind of failure and returns
                // false.
                OpenedMotorPrograms.Remove(programView);
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_InvalidMetadataXml, ex);
            }
            catch (CorruptedFileException ex)
            {
                OpenedMotorPrograms.Remove(programView);
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME,  Resource.Msg_InvalidProgramXml, ex);
            }
            catch (Exception ex)
            {
                OpenedMotorPrograms.Remove(programView);
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_UnableToLoadProgramData, ex);
            }
            return false;
        }

        protected void ConfigureLabelEditor(
            LabelEditorSettingsView labelEditorSettingsView, 
            LabelEditorView labelEditorView,
            MotorProgramView motorProgramView,
            bool showLabel,
            IRegionManager motorProgramRegionManager,
            LabelEditorViewModel labelEditorViewModel,
            bool isEditMode,
            MotorProgramModel programModel,
            string serializedLabel)
        {

            // The settings pane and diagram are linked both ways before any early return, so
            // hidden label editors are linked too.
            labelEditorSettingsView.SetRelatedDiagram(labelEditorView.Diagram);
            labelEditorView.SetRelatedSettingsPaneView(labelEditorSettingsView);

            SetDiagramAndSettingsRelation(motorProgramView);

            // A hidden label gets no toolbar and no content.
            if (!showLabel)
                return;

            NavigationService.AddViewToRegion(motorProgramRegionManager, "ToolbarRegion",
                new LabelEditorToolBarView(labelEditorViewModel));

            if (!isEditMode)
                return;

            // Only programs opened for editing restore their stored label. The diagram is cleared
            // first so the deserialized shapes do not add to ones already present.
            labelEditorView.Diagram.Clear();

            labelEditorViewModel.SerializedDiagramShapes = serializedLabel;
            labelEditorViewModel.DeserializeShapes();
        }

        protected void SetDiagramAndSettingsRelation(MotorProgramView view = null)
        {
            // Called without a view, this walks every tracked tab. In an unselected tab both
            // settings panes are hidden; in the selected tab each pane's visibility equals its
            // label editor's IsSelected. When a view is passed, the method returns without
            // changes.
            if (view != null)
                return;

            foreach (var motorProgramView in OpenedMotorPrograms)
            {
                var viewModel = motorProgramView?.ViewModel;
                // Tabs without a view model or without either label editor are skipped.
                if (viewModel == null || motorProgramView.FactoryLabelEditor == null || motorProgramView.DistributorLabelEditor == null)
                    continue;

                if (!viewModel.IsSelected)
                {
                    motorProgramView.FactoryLabelEditor.RelatedSettingsPaneViewVisiblity = viewModel.IsSelected;
                    motorProgramView.DistributorLabelEditor.RelatedSettingsPaneViewVisiblity = viewModel.IsSelected;
                }
                else
                {
                    if (viewModel.FactoryLabelEditorViewModel.IsSelected)
                    {
                        motorProgramView.DistributorLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.DistributorLabelEditorViewModel.IsSelected;
                        motorProgramView.FactoryLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.FactoryLabelEditorViewModel.IsSelected;
                    }
                    else if (viewModel.DistributorLabelEditorViewModel.IsSelected)
                    {
                        motorProgramView.FactoryLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.FactoryLabelEditorViewModel.IsSelected;
                        motorProgramView.DistributorLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.DistributorLabelEditorViewModel.IsSelected;
                    }
                    else
                    {
                        motorProgramView.FactoryLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.FactoryLabelEditorViewModel.IsSelected;
                        motorProgramView.DistributorLabelEditor.RelatedSettingsPaneViewVisiblity =
                            viewModel.DistributorLabelEditorViewModel.IsSelected;
                    }
                }
            }
        }

        private void OnFilePathSettingsChanged(FilePathSettingsChangedEventArgs args)
        {
            if (args.IsHandled)
                return;

            // Restarts the shared watcher on the new application path with both application file
            // patterns. The event is then claimed so other module instances do not restart it
            // again.
            FileWatcher.Restart(ApplicationSettingsService.FilePaths.ApplicationPath, "*.MELVAVEL_Application|*.X13_Application");
            args.IsHandled = true;
        }

        /// <summary>
        /// The user memory is cast with as, so memory of another type reaches
        /// InitializeProgramModel as null. The tab opens as non-edit, loaded from motor and dirty,
        /// and skips the duplicate-tab check in OpenMotorProgramConfigurationView.
        /// </summary>
        protected bool OpenNewMotorProgramView(UserMemory userMemory)
        {
            //Create ProgramModel instance, which either holds DefaultUserMemory or the user memory saved during program revert
            var programModel = InitializeProgramModel(userMemory as TUserMemory);

            //Open new motor program view loaded from the given user memory, marked as dirty
            return InitializeProgramViewModel(programModel, false, true, true);
        }

        /// <summary>
        /// Initilize the programModel with given motor memory
        /// </summary>
        /// <param name="userMemory">The user memory of motor program</param>
        /// <returns>The MotorProgramModel instance initilized with given motor memory</returns>
        protected virtual MotorProgramModel InitializeProgramModel(TUserMemory userMemory)
        {
            // TProgramConfigurationModel must have a constructor taking the user memory. The
            // result pairs the memory with the configuration built from it.
            var programConfigurationModel = (TProgramConfigurationModel)Activator.CreateInstance(typeof(TProgramConfigurationModel), userMemory);
            return new MotorProgramModel(userMemory, programConfigurationModel);
        }

        protected virtual void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Claimed before the background task starts, so no other module begins a second read.
            args.Handled = true;
            // The motor read runs off the UI thread. Only the view creation is marshalled back
            // through the dispatcher, because WPF objects must be built on the UI thread.
            Task.Run(() =>
            {
                DorsaTra.Common.MotorReadCode errorCode = 0;
                try
                {
                    bool userAbort = false;
                    NotificationId = InteractivityService.ShowNotification(Resource.MSG_READ_FROM_MOTOR);
                    // GetDataRecoveryInfo is passed as a callback to the service, and errorCode
                    // receives the read outcome. Interfaces that are not serial read the NFC tag.
                    var userMemory = (TUserMemory)MotorProgramService.CreateUserMemory(null);
                    bool success = IsSerialTypeInterface
                        ? MotorProgramService.ReadFromMotor(userMemory, out errorCode, recoveryCB: GetDataRecoveryInfo)
                        : MotorProgramService.ReadFromMotorNfc(userMemory, out errorCode, false, GetDataRecoveryInfo);
                    InteractivityService.HideNotification(NotificationId);
                    NotificationId = 0;

                    if (success)
                    {
                        bool opened = false;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var programModel = InitializeProgramModel(userMemory);
                            // Opens as non-edit and loaded from motor. args.Override makes the
                            // read replace the active tab's configuration instead of opening a new
                            // tab.
                            opened = OpenMotorProgramConfigurationView(programModel, out userAbort, false,
                                args.Override, true);
                        });
                        if (opened)
                        {
                            Logger.Info(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorSuccess);
                            return;
                        }
                    }

                    // When the read or the open fails, a user abort is logged at medium level;
                    // anything else is logged and shown to the user as an error dialog.
                    if (userAbort || errorCode == MotorReadCode.Aborted)
                    {
                        Logger.Log(LogTypes.Internal, LogLevels.Medium, Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorAborted);
                    }
                    else
                    {
                        Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_DataReadFailureOutput);
                        InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_DataReadFailure, DorsaTra.Common.CommonResource.Title_MotorReadFailure);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorError);
                    Logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                }
                finally
                {
                    args.Handled = true;
                    // Hides the notification if an exception left it visible.
                    if (NotificationId != 0)
                        InteractivityService.HideNotification(NotificationId);
                }
            });
        }

        protected void BlakBoxDataProcessed(MotorMemoryDiagnosticModelCollection processedInfo)
        {
            // Tags the result with this module's motor type id, so receivers know which memory
            // layout produced it.
            var eventArg = new BlaKBoxDataProcessedEventArgs()
            {
                MotorMemoryType = MotorTypeIdentifier,
                ProcessedInfo = processedInfo,
            };

            CommunicationService.PublishEvent<BlaKBoxDataProcessedEvent, BlaKBoxDataProcessedEventArgs>(eventArg);
        }

        /// <summary>
        /// Calls the motor program service to generate the memory output
        /// </summary>
        /// <returns></returns>
        protected virtual string GenerateMemoryOutput(
            UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, 
            MemoryMapMetaDataBase> primaryMemoryMap, UserMemory primaryMemory,
            SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, 
            SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> 
            secondaryMemoryMap = null, SecondaryUserMemory secondaryMemory = null)
        {
            try
            {
                // The primary read spans from the lowest to the highest map entry offset, both
                // shifted by BlockVEEBegin, plus two bytes. Example: entries at 0 and 100 with
                // BlockVEEBegin 512 give begin 512, end 612 and length 102. The start is sent as
                // low byte 512 & 0xFF = 0 and high byte 512 >> 8 = 2. An empty entry list throws
                // and ends in the catch.
                var entries = primaryMemoryMap.MemoryMapDefinitions.Entries;
                var firstPrimaryEntry = entries.First(x => x.Offset_Dec == entries.Min(item => item.Offset_Dec));
                int beginOffset = firstPrimaryEntry.Offset_Dec + primaryMemoryMap.MemoryMapDefinitions.MetaData.BlockVEEBegin;
                var lastPrimaryEntry = entries.First(x => x.Offset_Dec == entries.Max(item => item.Offset_Dec));
                int endOffset = lastPrimaryEntry.Offset_Dec + primaryMemoryMap.MemoryMapDefinitions.MetaData.BlockVEEBegin;
            
                byte[] vee; 
                short globalVEECRC;

                bool result = CommManager.ReadUserMemory(out vee, out globalVEECRC, (byte)(beginOffset & 0xFF), (byte)(beginOffset >> 8), 
                    (short)(endOffset - beginOffset + 2));

                // A failed read is retried once after reopening the connection. A second failure
                // drops the primary data and resets the connection again.
                if (!result)
                {
                    CommManager.CloseCommunication();
                    CommManager.OpenCommunication();
                    result = CommManager.ReadUserMemory(out vee, out globalVEECRC, (byte)(beginOffset & 0xFF), 
                        (byte)(beginOffset >> 8), (short)(endOffset - beginOffset + 2));
                }

                if(!result) 
                {
                    CommManager.CloseCommunication();
                    CommManager.OpenCommunication();
                    vee = null;
                }

                byte[] eeBytes = null;

                // Secondary memory is read only when a secondary memory object is passed. The read
                // starts at the lowest secondary entry offset, covers UserMemoryBytesToReadWrite
                // bytes, and gets the same single retry.
                if (secondaryMemory != null)
                {
                    var secondaryMMapEntries = secondaryMemoryMap.MemoryMapDefinitions.Entries;
                    var firstSecondaryEntry = secondaryMMapEntries.First(x => x.Offset_Dec == secondaryMMapEntries.Min(item => item.Offset_Dec));
                    beginOffset = firstSecondaryEntry.Offset_Dec;

                    result = CommManager.ReadSecondaryUserMemory((byte)(beginOffset & 0xFF), (byte)(beginOffset >> 8), 
                        secondaryMemory.UserMemoryBytesToReadWrite, out eeBytes);

                    if (!result)
                    {
                        CommManager.CloseCommunication();
                        CommManager.OpenCommunication();
                        result = CommManager.ReadSecondaryUserMemory((byte) (beginOffset & 0xFF), 
                            (byte) (beginOffset >> 8), secondaryMemory.UserMemoryBytesToReadWrite, out eeBytes);
                    }

                    if (!result)
                        eeBytes = null;
                }
                
                // The connection is closed after reading, whatever the outcome.
                CommManager.CloseCommunication();

                // Output continues if either part was read; only when both are missing is nothing
                // produced. Each missing part is logged, so the user knows the archive is partial.
                if (vee == null && eeBytes == null)
                {
                    Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, "Could not obtain memory data from the motor. Output aborted.");
                    return string.Empty;
                }

                if (vee == null)
                {
                    Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, "Could not obtain primary memory data from motor. Primary data will not be included in the final output.");
                }

                if (eeBytes == null && secondaryMemory != null)
                {
                    Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, "Could not obtain secondary memory data from motor. Secondary data will not be included in the final output.");
                }

                // Each part that was read is encrypted to a temp file and later moved into the
                // staging folder as vEE.bin1 or sEE.bin1, beside version.txt and the licence file.
                string veeFilename = String.Empty;
                if (vee != null)
                    veeFilename = EncyptPrimaryMemoryFile(vee, primaryMemory);
                string eeFilename = String.Empty;
                if (eeBytes != null)
                    eeFilename = EncyptSecondaryMemoryFile(eeBytes, secondaryMemory);

                var licenceProvider = ServiceLocator.Current.GetInstance<ILicenseProvider>();
                string dir = Path.Combine(Path.GetTempPath(), new Random(DateTime.Now.Millisecond + 65535).Next().ToString());
                if (Directory.Exists(dir))
                    Directory.Delete(dir);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "version.txt"), "energy-riter™ version: " + GetVersionInfo());
                if (veeFilename.Length > 0)
                    File.Move(veeFilename, Path.Combine(dir, "vEE.bin1"));
                if (eeFilename.Length > 0)
                    File.Move(eeFilename, Path.Combine(dir, "sEE.bin1"));
                File.Copy(licenceProvider.FullFilename, Path.Combine(dir, Path.GetFileName(licenceProvider.FullFilename)));

                DateTime timeCreated = DateTime.Now;

                string sFilename =
                    string.Format("{0}-{1}-{2}-{3}-{4}-MemoryOutput.zip", 
                    
                    // Static part.
                    timeCreated.Year,
                    timeCreated.Month.ToString("00"),
                    timeCreated.Day.ToString("00"),
                    timeCreated.Hour.ToString("00"),
                    timeCreated.Minute.ToString("00"));

                // The archive is left in the temp folder and its path returned. Any exception
                // returns an empty string after logging, which callers treat as no output.
                string filename = Path.Combine(Path.GetTempPath(), sFilename);
                if (File.Exists(filename))
                    File.Delete(filename);
                
                ZipFile.CreateFromDirectory(dir, filename);

                Directory.Delete(dir, true);

                return filename;
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, "Exception encountered in '" + MethodBase.GetCurrentMethod().Name + "'", ex);
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, "An error was encountered while generating the motor memory output.");
                return string.Empty;
            }
        }

        /// <summary>
        /// Emails the motor memory output file to the configured address
        /// </summary>
        /// <param name="filename"></param>
        protected virtual void EmailMotorMemoryOutput(string filename)
        {
            // Sends with an empty recipient string and the zip attached; the subject uses Major,
            // Minor and Revision. On failure the file's folder is opened so the file can be found.
            var emailService = ServiceLocator.Current.GetInstance<IEmailService>();
            var version = AssemblyHelper.GetAdjustedVersion();
            var result = emailService.SendingEmail(String.Empty, String.Format("Motor Memory Output - energy-riter™ version {0}.{1}.{2}", version.Major, version.Minor, version.Revision), new List<string>() { filename });
            if (result == EmailSendResult.Failed)
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, Resources.LOGGING_MODULE_NAME, "Could not generate an email message. The generated file is '" + filename + "'.");
                Process.Start(Path.GetDirectoryName(filename));
            }
        }

        /// <summary>
        /// Because the motor program view may be cloned, the view is not equal one opened to before
        /// so each module cannot use the reference to motor program view to compare, need to check in memory by 
        /// the view model itself.
        /// </summary>
        /// <param name="args">The argument exist in the raised event</param>
        protected virtual void OnMotorProgramClosed(DockableContentPaneClosedEventArgs args)
        {
            // Closed panes that are not program views are ignored.
            var motorProgramView = args.ClosedView as MotorProgramView;
            if (motorProgramView != null)
            {
                OpenedMotorPrograms.Remove(motorProgramView);
            }
        }

        protected virtual void OnProgramPastedToApplication(PasteProgramToApplicationEventArgs args)
        {
            //After item is pasted to application, force the reload of application to list item
            bool valid = MotorProgramService.ProgramPastedToApplication(args.DistinationApplication);
            // A successful paste publishes a refresh event so the application list reloads.
            if (valid)
            {
                CommunicationService.PublishEvent<CopyPastApplicationListItemEvent>(new CommunicationEventArgsBase());
            }
        }

        /// <summary>
        /// Triggers sending the memory data file to the configured email address and file location.
        /// </summary>
        /// <param name="args">Event data necessary to accomplish the task.</param>
        /// <param name="filename">The name of the file that was created.</param>
        protected virtual void TriggerMemoryDataSending(OutputMotorMemoryEventArgs args, string filename)
        {
            // An empty filename means no archive was made, so nothing is sent.
            if (filename.Length == 0)
                return;

            // Only the first extra file is added, as a new entry named after it, by opening the
            // archive in update mode. The using blocks dispose the writer, archive and stream in
            // reverse order, so the entry is written out before the zip is saved.
            if (args.Files != null && args.Files.Count > 0)
            {
                using(var fs = new FileStream(filename, FileMode.Open))
                using (var archive = new ZipArchive(fs, ZipArchiveMode.Update))
                using (var writer = new BinaryWriter(archive.CreateEntry(Path.GetFileName(args.Files[0])).Open()))
                {
                    var data = File.ReadAllBytes(args.Files[0]);
                    writer.Write(data);
                }
            }
            
            var emailService = ServiceLocator.Current.GetInstance<IEmailService>();
            // args.MessageTitle becomes the subject when it is given; otherwise a default subject
            // carries the version text.
            var result = emailService.SendingEmail(String.Empty, String.IsNullOrEmpty(args.MessageTitle) ? "Motor Memory Output - version " + GetVersionInfo() : args.MessageTitle, new List<string>() { filename });
            if (result == EmailSendResult.Failed)
            {
                Logger.Log(LogTypes.Internal, LogLevels.High, "Memory Output", "Could not generate an email message. The generated file is '" + filename + "'.");
                Process.Start(Path.GetDirectoryName(filename));
            }
        }

        protected virtual void OnProgrammingMotorStarting(ProgrammingMotorStartingArgs args)
        {
            // Claims the event first, so no other module starts programming too.
            args.Handled = true;

            var isCrossProgramming = false;
            // Progress from the service is republished as ProgrammingMotorProgressUpdatedEvent.
            // The callback is cleared again when programming fails.
            MotorProgramService.NotifyProgress = UpdateProgrammingProgress;
            var crossProgramming = new TCrossProgrammingConverter();
            // Picks the .MELVAVEL_Application file when it exists and otherwise uses the
            // .X13_Application name without checking that it exists.
            var filename = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, 
                args.ApplicationName + ".MELVAVEL_Application")) ? args.ApplicationName + ".MELVAVEL_Application" : args.ApplicationName + ".X13_Application"; 
                
            var fullFilename = Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, filename);

            // The converter returns a code and, on success, the path of a converted application.
            // Overrides-not-allowed, or any code other than success, not-required or
            // not-allowed-with-info, aborts with a popup and Success false.
            var result = crossProgramming.Convert(fullFilename, args.ProgramName);
            if (result.Item1 == CrossProgrammingConverterCode.XProgrammingConversionOverridesNotAllowed)
            {
                MotorProgramService.DisplayPopupErrorMessage(ErrorMessageCodes.OverridesNotSupported);
                args.Success = false;
                return;
            }
            if (result.Item1 != CrossProgrammingConverterCode.XProgrammingConversionSuccess && result.Item1 != CrossProgrammingConverterCode.XProgrammingConversionNotRequired && result.Item1 != CrossProgrammingConverterCode.XProgrammingConversionXProgrammingNotAllowedWithInfo)
            {
                MotorProgramService.DisplayPopupErrorMessage(ErrorMessageCodes.CrossProgrammingConversionFailure);
                args.Success = false;
                return;
            }

            // On success the converted path replaces the application name and marks cross
            // programming. With not-required or not-allowed-with-info, the original full path is
            // programmed as it is.
            if (result.Item1 == CrossProgrammingConverterCode.XProgrammingConversionSuccess)
            {
                args.ApplicationName = result.Item2;
                isCrossProgramming = true;
            }
            else
            {
                args.ApplicationName = fullFilename;
            }

            Func<Tuple<bool, string>> serialNumberReader = null;
            string motorSerialNumber = null;
            Guid postProgramMotorGuid = Guid.Empty;
            try
            {
                // ProgramAMotor gets callbacks for recovery data, display update and progress,
                // plus the cancellation token and the critical-operation hook. The serial number,
                // the serial number reader and the post-program GUID come back through out and are
                // copied into args; the GUID is copied only on success.
                args.Success = MotorProgramService.ProgramAMotor<TProgramConfigurationModel>(
                    args.ApplicationName, args.ProgramName, args.AllowReprogram, 
                    GetDataRecoveryInfo, UpdateDisplay, UpdateProgrammingProgress, 
                    args.CancellationToken, args.CriticalOperationStart, out serialNumberReader, 
                    out motorSerialNumber, out postProgramMotorGuid);

                args.MotorSerialNumber = motorSerialNumber;
                args.SerialNumberReader = serialNumberReader;

                if (args.Success)
                {
                    args.PostProgramMotorGuid = postProgramMotorGuid;
                }
                else
                {
                    MotorProgramService.NotifyProgress = null;
                }
            }
            finally
            {
                try
                {
                    // A converted application sits in a folder ending in tmp_app. That folder is
                    // deleted after programming whether it succeeded or not, and deletion errors
                    // are only logged.
                    if (isCrossProgramming &&
                        Path.GetDirectoryName(args.ApplicationName).EndsWith("tmp_app"))
                    {
                        Directory.Delete(Path.GetDirectoryName(args.ApplicationName), true);
                    }
                }
                catch(Exception ex)
                {
                    Logger.Error(LogTypes.Trace, Resources.LOGGING_MODULE_NAME, 
                        "Exception encountered while trying to delete the cross programming directory. Ex msg: " + ex.Message, ex);
                }
            }
        }

        protected virtual void UpdateProgrammingProgress(ProgrammingMotorProgressUpdatedArgs args)
        {
            // Forwards progress to other modules through the event bus.
            CommunicationService.PublishEvent<ProgrammingMotorProgressUpdatedEvent, ProgrammingMotorProgressUpdatedArgs>(args);
        }

        protected virtual DataRecoveryInfo GetDataRecoveryInfo()
        {
            // The prompt is shown through InteractivityService, and the method returns whatever
            // DataRecoveryInfo the notification holds afterwards.
            var notification = new MotorRecoveryNotification()
            {
                Title = Resource.Title_SerialNumberAndGroupNamePrompt
            };

            var recoveryRequestViewModel = new MotorRecoveryRequestViewModel();
            InteractivityService.ShowRecoveryWindow(recoveryRequestViewModel, notification);

            return notification.DataRecoveryInfo;
        }

        /// <summary>
        /// Update the display program loaded from motor
        /// </summary>
        /// <param name="userMemory">The memory for configurations</param>
        /// <returns>The updated user memory</returns>
        protected virtual UserMemory UpdateDisplay(UserMemory userMemory)
        {
            // The base version returns the memory unchanged. It is passed to ProgramAMotor as a
            // hook that derived modules can override.
            return userMemory;
        }

        /// <summary>
        /// Setup dependencies to be injected
        /// </summary>
        protected virtual void DependenciesSetup()
        {
            // Runs on every module construction, so each motor module registers these types again;
            // in Unity, a later registration of the same type and name replaces the earlier
            // mapping. IMotorProgramService is registered under _productTypeName with this
            // module's memory types. The file watcher is registered only once, as a singleton
            // built with the application path and both file patterns.
            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();            
            container.RegisterType(typeof(IProgramRepository), typeof(ProgramRepository));
            container.RegisterType(typeof(IApplicationRepository), typeof(ApplicationRepository));
            container.RegisterType(typeof(IMetadataRepository), typeof(MetadataRepositoryBase));
            container.RegisterType(typeof(IConfigurationBusinessLogic), typeof(ConfigurationBusinessLogicBase));
            container.RegisterType(typeof(IMotorProgramService), typeof(BusinessLogic.MotorProgramService<TUserMemory, TSecondaryUserMemory>), _productTypeName);
            container.RegisterType(typeof(IMetadataConfiguration), typeof(MetadataConfiguration));
            //RegisterType shouldn't be called more than once for the same type.

            if (!container.IsRegistered(typeof(IApplicationFilesWatcher)))
                container.RegisterType(typeof(IApplicationFilesWatcher), typeof(ApplicationFilesWatcher), new ContainerControlledLifetimeManager(),
                    new InjectionConstructor(ApplicationSettingsService.FilePaths.ApplicationPath, "*.MELVAVEL_Application|*.X13_Application"));
            
            // The label editor service is a container singleton, so all modules share one
            // instance.
            container.RegisterType(typeof(ILabelEditorService), typeof(DorsaTra.Modules.MotorProgram.Business.LabelEditor.LabelEditorService), new ContainerControlledLifetimeManager());
        }

        protected virtual void ExtractProgramData<T>(FactoryProgrammerSelectedProgramChangedArgs args, ref T model) 
            where T: ProgramConfigurationModel
        {
            // The program is loaded from disk only when the caller passed no model. The file is
            // chosen the same way as when programming: .MELVAVEL_Application if it exists, else
            // .X13_Application.
            if (model == null)
            {
                var filename = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath,
                    args.ApplicationName + ".MELVAVEL_Application")) 
                    ? args.ApplicationName + ".MELVAVEL_Application" : args.ApplicationName + ".X13_Application";
                string diskSerialNum;

                model = MotorProgramService.GetProgramData<T>(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, filename), args.ProgramName, out diskSerialNum);

                // The loaded model is decoded with the serial number read from the file before any
                // of its values are used.
                DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.Encryption.Decode<T>(model, diskSerialNum);

                ApplicationName = args.ApplicationName;

            }

            // Notes, voltage, horsepower text and the label diagram are copied into the event for
            // the factory programmer's display.
            args.Notes = model.Notes;
            args.Voltage = model.Voltage;
            args.HorsePower = model.HP.ToString();
            args.Label = GetFactoryProgrammerLabelDiagram(args);
        }


        /// <summary>
        /// Creates the factory programming label diagram for display in the ProgrammingMotorModalView
        /// From the stored information.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected virtual object GetFactoryProgrammerLabelDiagram(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            try
            {
                //Get the proper factory label from the value in the application file
                //and generate a diagram to pass to the factory programmer.

                var labelEditorService = ServiceLocator.Current.GetInstance<ILabelEditorService>();
                ApplicationDataModel loadedApplicationModel;
                ProgramConfigurationModel loadedProgramModel;
                var filename = File.Exists(Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath,
                    args.ApplicationName + ".MELVAVEL_Application")) 
                    ? args.ApplicationName + ".MELVAVEL_Application" : args.ApplicationName + ".X13_Application";

                // The application file is loaded again to reach the stored label strings. Any
                // exception on this path, including one from a program that did not load, is
                // logged and yields null.
                MotorProgramService.GetProgramWithApplicationData(
                    Path.Combine(ApplicationSettingsService.FilePaths.ApplicationPath, filename), args.ProgramName,
                    out loadedApplicationModel, out loadedProgramModel);

                DrawablePicture shapes;

                //Get the serialized diagram string from the selected label type
                if (AppSettingsService.Printing.PrintLabelType == (int)PrintLabelEnum.Factory)
                {
                    // The print-label-type setting chooses between the factory and distributor
                    // labels. An empty stored label returns null, which
                    // OnFactoryProgrammerPrintingLabel later reports as a missing label.
                    if (string.IsNullOrEmpty(loadedProgramModel.FactoryLabel))
                        return null;

                    shapes = labelEditorService.GetDrawablePicture(loadedProgramModel.FactoryLabel);
                }
                else
                {
                    if (string.IsNullOrEmpty(loadedProgramModel.DistributorLabel))
                        return null;

                    shapes = labelEditorService.GetDrawablePicture(loadedProgramModel.DistributorLabel);
                }

                var labelHShift = AppSettingsService.Printing.PrintLabelHorizontalShift;
                var labelVShift = AppSettingsService.Printing.PrintLabelVerticalShift;

                // The configured horizontal and vertical shifts are applied while building the
                // diagram.
                var labelEditorDiagram =
                    Helpers.LabelEditorHelper.GetDiagramFromDrawablePicture(shapes, labelHShift, labelVShift);
                return labelEditorDiagram;
            }
            catch (Exception ex)
            {
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_GetFactoryProgrammerLabelDiagramError, ex);
                return null;
            }
        }

       /// <summary>
       /// Fills the serial number, file text and transaction info fields of the label diagram
       /// </summary>
       /// <param name="diagram">LabelEditorDiagram</param>
       /// <param name="serialNumber">The serial number to get the label values for</param>
        public void get_LabelInfo(LabelEditorDiagram diagram, string serialNumber)
        {
            // Works on the diagram's saved XML. Label values for the serial number are computed
            // into a table, and every child of each Shapes element is checked for a ContentType
            // attribute. Matching shapes get their text replaced, and then the diagram is reloaded
            // from the edited XML.
            string sdefaultdoc = diagram.Save();
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            //Get the label values for the serial number
            var labelinfoIfc = new Infrastructure.Models.MotorMemory.LabelInfo(false);
            // Only the first row of this table is read. A missing row or column throws inside the
            // per-node try and is logged, and that shape keeps its old text.
            var dt = labelinfoIfc.CalcValuesTable(serialNumber);

            xmlDoc.LoadXml(sdefaultdoc);
            XmlNodeList nList = xmlDoc.GetElementsByTagName(@"Shapes");

            //Add serial number value to all matching nodes
            foreach (XmlNode node in nList)
            {
                foreach (XmlNode childrenNode in node.ChildNodes)
                {
                    // Convert.ToString on the attribute object is empty only when the attribute is
                    // absent, so this tests for the attribute's presence.
                    if (IsNullOrEmpty(Convert.ToString(childrenNode.Attributes["ContentType"])) == false)
                    {
                        // Matching ignores case through ToUpper. Unknown content types are left
                        // untouched.
                        string type = childrenNode.Attributes["ContentType"].Value.ToUpper();
                        try
                        {
                            switch (type)
                            {
                                case "SERIALNUMBER":
                                    {
                                        if (childrenNode.Attributes["ContentText"] != null)
                                        {
                                            childrenNode.Attributes["ContentText"].Value = Convert.ToString(dt.Rows[0]["SerialNumber"]);
                                        }
                                        if (childrenNode.Attributes["Text"] != null)
                                        {
                                            childrenNode.Attributes["Text"].Value = Convert.ToString(dt.Rows[0]["SerialNumber"]);
                                        }
                                        // BContent is set without a null check. A shape that lacks
                                        // it throws here after its text has already been replaced,
                                        // and the catch logs the error.
                                        childrenNode.Attributes["BContent"].Value = Convert.ToString(true);
                                        break;
                                    }
                                case "TEXTFROMFILE1":
                                    {
                                        if (childrenNode.Attributes["ContentText"] != null)
                                        {
                                            childrenNode.Attributes["ContentText"].Value = Convert.ToString(dt.Rows[0]["TextFromFile1"]);
                                        }
                                        if (childrenNode.Attributes["Text"] != null)
                                        {
                                            childrenNode.Attributes["Text"].Value = Convert.ToString(dt.Rows[0]["TextFromFile1"]);
                                        }
                                        childrenNode.Attributes["BContent"].Value = Convert.ToString(true);
                                        break;
                                    }
                                case "TRANSACTIONINFO":
                                    {
                                        if (childrenNode.Attributes["ContentText"] != null)
                                        {
                                            childrenNode.Attributes["ContentText"].Value = Convert.ToString(dt.Rows[0]["TransactionInfo"]);
                                        }
                                        if (childrenNode.Attributes["Text"] != null)
                                        {
                                            childrenNode.Attributes["Text"].Value = Convert.ToString(dt.Rows[0]["TransactionInfo"]);
                                        }
                                        childrenNode.Attributes["BContent"].Value = Convert.ToString(true);
                                        break;
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME, Resource.Msg_GetFactoryProgrammerLabelDiagramError, ex);
                        }
                    }
                }
            }

            // The edited XML replaces the diagram content in the steps below.
            sdefaultdoc = xmlDoc.InnerXml;
            xmlDoc = null;

            /*========
             * IMPORTANT: The diagram must be cleared before reload,
             * otherwise issues occur, such as duplicate node info being added.
             * ---------------*/
            diagram.Clear(); 

            diagram.Load(sdefaultdoc);
        }

        /// <summary>
        /// Check the given string value is not null or empty
        /// </summary>
        /// <param name="value">The given string value</param>
        /// <returns>"true" if the string is null or empty, otherwise false</returns>
        public static bool IsNullOrEmpty(string value)
        {
            // Returns true for null or the empty string.
            return value == null || value == "" || value.Length == 0;
        }

        /// <summary>
        /// Handles the print label event
        /// </summary>
        /// <param name="args">The arguments related to the request</param>
        protected virtual void OnFactoryProgrammerPrintingLabel(FactoryProgrammerPrintLabelEventArgs args)
        {
            var labelEditorService = ServiceLocator.Current.GetInstance<ILabelEditorService>();
            // Only error labels may print without a diagram; any other option without a label logs
            // a warning and stops.
            if (args.Label == null && args.PrintOption != PrintingOptions.PrintErrorLabel)
            {
                Logger.Warn(LogTypes.Internal, Resources.LOGGING_MODULE_NAME,
                    args.PrintOption == PrintingOptions.PrintPreview
                    ? Resource.Msg_PreviewProgramNoLabel : Resource.Msg_PrintProgramNoLabel);
                return;
            }

            try
            {
                if (args.Label is LabelEditorDiagram)
                {
                    // The printed serial comes from the service. An empty string falls back to the
                    // base-36 serial of a freshly created user memory.
                    var userMemory = MotorProgramService.CreateUserMemory();
                    string SerialNumber = MotorProgramService.GetMotorSerialNumber();
                    var temp = userMemory.SerialNumberAsBase36;
                    if (SerialNumber != "")
                    {
                        temp = SerialNumber;
                    }

                    //Call the get_LabelInfo to update the label fields for the serial number
                    get_LabelInfo((LabelEditorDiagram)args.Label, temp);
                }

                switch (args.PrintOption)
                {
                    case PrintingOptions.PrintLabel:
                        // A label printer name equal to the special "*Print to Text File*" entry
                        // sends output to the configured file instead of a printer.
                        if(!String.Equals(ApplicationSettingsService.Printing.LabelPrinter, "*Print to Text File*"))
                            PrintLabel(labelEditorService, (LabelEditorDiagram)args.Label, args.LabelCount, AppSettingsService.Printing.PrintLabelHorizontalShift, AppSettingsService.Printing.PrintLabelVerticalShift);
                        else
                            PrintLabelToFile(labelEditorService, (LabelEditorDiagram)args.Label);
                        break;
                    // Error label requests must be FactoryProgrammerPrintErrorLabelEventArgs;
                    // another type fails the cast and ends in the catch.
                    case PrintingOptions.PrintErrorLabel:
                        if (!String.Equals(ApplicationSettingsService.Printing.LabelPrinter, "*Print to Text File*"))
                            PrintErrorLabel(labelEditorService, ((FactoryProgrammerPrintErrorLabelEventArgs)args).ErrorMessage, ((FactoryProgrammerPrintErrorLabelEventArgs)args).MotorSerial);
                        else
                            PrintErrorLabelToFile(labelEditorService, ((FactoryProgrammerPrintErrorLabelEventArgs)args).ErrorMessage, ((FactoryProgrammerPrintErrorLabelEventArgs)args).MotorSerial);
                        break;
                    // Any other option, including preview, opens the preview window with the
                    // configured shifts.
                    default:
                        PrintPreviewLabel((LabelEditorDiagram)args.Label, AppSettingsService.Printing.PrintLabelHorizontalShift, AppSettingsService.Printing.PrintLabelVerticalShift);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with a preview message or a print message, depending on
                // the option.
                Logger.Error(LogTypes.Internal, Resources.LOGGING_MODULE_NAME,
                    args.PrintOption == PrintingOptions.PrintPreview
                    ? Resource.Msg_PreviewLabelError : Resource.Msg_PrintLabelError, ex);
            }
        }

        /// <summary>
        /// Runs the cable test.
        /// </summary>
        /// <param name="args">Event data</param>
        protected virtual void OnRunCableTest(RunCableTestEventArgs args)
        {
            string message;
            // The service result and message are copied into args, and the event is claimed so no
            // other module runs the test.
            args.Success = MotorProgramService.RunCableTest(out message);
            args.Handled = true;
            args.Message = message;
        }

        protected virtual void OnRunExpressCableTest(RunCableTestEventArgs args)
        {
            string message;
            args.Success = MotorProgramService.RunExpressCableTest(out message);
            args.Handled = true;
            args.Message = message;
        }

        /// <summary>
        /// A missing CommInterface counts as serial.
        /// </summary>
        protected static bool IsSerialTypeInterface =>
            AppSettingsService.CommInterface == null || AppSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial;

        /// <summary>
        /// Resolved lazily into a static field shared by all instances. Some methods use it, while
        /// others use the injected ApplicationSettingsService.
        /// </summary>
        private static IApplicationSettingsServiceBase AppSettingsService =>
            _appSettingsService ?? (_appSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>());
        private static IApplicationSettingsServiceBase _appSettingsService;
        #endregion
    }
}
