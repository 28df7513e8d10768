/*
 * Adds one motor family, type identifier 42, to the motor programming host. The constructor
 * describes the motor type and resolves its services. DependenciesSetup registers this family's
 * services and view models in Unity, mostly under the name built from ProductTypes 42. Programs
 * reach the configuration view along two paths: a saved file is validated, or user memory read
 * from the motor is wrapped in a configuration model. Both paths end in
 * OpenMotorProgramConfigurationView, which reuses, overwrites or creates a tab. The remaining
 * overrides filter the factory programming list and decide which files may be loaded or written,
 * using the same identifier 42.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.Views;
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
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Prism.Modularity;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Business_logic;
using DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Presentation.ViewModels;
using DorsaTra.Motors._142RR.Presentation.ViewModels.DevUnit;
using DorsaTra.Motors._142RR.Presentation.Views;
using DorsaTra.Shared.ApplicationSettings;

namespace DorsaTra.Motors._142RR
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class MELVAVEL142RRProgramModule : MotorProgramModuleBase<DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel, DorsaTra.Modules.MotorProgram.CrossProgramming.CrossProgrammingConverterBase, DorsaTra.Motors._142RR.Presentation.ViewModels.MELVAVEL142RRMotorProgramViewModel, DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory.UserMemory142RR, DorsaTra.Motors._142RR.Presentation.ViewModels.MELVAVEL142RRConfigurationViewModel, DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory.SecondaryUserMemory142RR>
    {
        /// <summary>
        /// Holds the configuration model from the last program-list update that read motor data.
        /// Later list updates reuse it while a motor stays connected.
        /// </summary>
        private DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel _configurationModel;
        #region Constructor
        /// <summary>
        /// The base receives the module name, type identifier 42 and the black box type as an int.
        /// MotorType below repeats the identifier and the black box type as a byte.
        /// </summary>
        public MELVAVEL142RRProgramModule(INavigationService navigationService, ICommunicationService communicationService, IModuleTracker moduleTracker, ICommManager commManager, IInteractivityService interactivityService, ISharedVariablesService sharedVariablesService, IAppLogger logger, IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider) : base("142RRMotorProgramModule", 42, navigationService, communicationService, moduleTracker, commManager, interactivityService, sharedVariablesService, logger, applicationSettingsService, licenseProvider, (int)DorsaTra.Motors._142RR.Infrastructure.Constants.BlakBoxType)
        {
            NewButtonsViewType = typeof(DorsaTra.Modules.MotorProgram.Views.NewButtonsDefault);
            MotorType = new DorsaTra.Common.MotorType
            {
                TypeIdentifier = 42,
                Title = "EONk",
                DefinitionFile = DorsaTra.Motors._142RR.Infrastructure.Constants.MOTOR_TYPE_DEFINITION_FILE,
                SecondaryMemoryDefinitionFile = DorsaTra.Motors._142RR.Infrastructure.Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE,
                BlaKBoxType = (byte)DorsaTra.Motors._142RR.Infrastructure.Constants.BlakBoxType
            };

            // Bind the configuration business logic
            _configurationBusinessLogic = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(_productTypeName);
            // The file watcher is taken from the service locator, not injected, so it must be
            // registered before this module is built.
            FileWatcher = ServiceLocator.Current.GetInstance<IApplicationFilesWatcher>();
            // The service is resolved through the family interface and cast to the base interface.
            // Family-specific calls elsewhere cast it back to I142RRMotorProgramService.
            MotorProgramService = (DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IMotorProgramService)ServiceLocator.Current.GetInstance<I142RRMotorProgramService>();
            // The list starts empty, so each cross-programming check in CanIHandleThisProgram
            // fails until something adds type identifiers to it.
            MotorProgramService.CrossProgrammingTypesSupported = new System.Collections.Generic.List<int>();
            ConfigurationViewType = typeof(ConfigurationView);
        }
        #endregion

        #region override methods

        /// <summary>
        /// Opens a saved program for editing. It returns without opening anything if reading the
        /// file fails or validation fails.
        /// </summary>
        protected override void OpenExistingMotorProgramConfigurationView(OpenProgramEventArgs args)
        {
            ApplicationDataModel applicationDataModel;
            DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel configurationModel;
            // Looks up the program by application file path and program name, filling both out
            // values. A false result means neither can be used.
            if (!GetMotorProgramWithApplication(args.ProgramInformation.Application.FilePath,
                args.ProgramInformation.Name, out applicationDataModel, out configurationModel))
            {
                Logger.Log(DorsaTra.Utilities.Logging.LogTypes.Error, DorsaTra.Utilities.Logging.LogLevels.Error, 
                    DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, DorsaTra.Modules.MotorProgram.Resource.Msg_UnableToReadApplicationData);
                return;
            }
            try
            {
                // A null configuration model skips validation here, and its user-memory set-up is
                // skipped by the null-conditional call below.
                if (configurationModel != null && !configurationModel.Validate())
                {
                    Logger.Log(DorsaTra.Utilities.Logging.LogTypes.Error, DorsaTra.Utilities.Logging.LogLevels.Error, 
                        DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, DorsaTra.Modules.MotorProgram.Resource.Msg_InvalidProgramXml);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Validate throwing is treated the same as Validate returning false: the error is
                // logged with the exception and nothing opens.
                Logger.Error(DorsaTra.Utilities.Logging.LogTypes.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, DorsaTra.Modules.MotorProgram.Resource.Msg_InvalidProgramXml, ex);
                return;
            }
            configurationModel?.InitializeUserMemory();
            var newProgramModel = new DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorProgramModel
            {
                Application = applicationDataModel,
                ProgramConfiguration = configurationModel
            };
            bool userAbort;
            // The abort flag is ignored. OpenMotorProgramConfigurationView never sets it to true.
            OpenMotorProgramConfigurationView(newProgramModel, out userAbort, isEditMode: true);
        }

        protected override void RegisterMotorTemplates()
        {
            base.RegisterMotorTemplates();

            // Set up the template locations
            var templatesUri = new Uri("pack://application:,,,/DorsaTra.Motors.142RR.Presentation;component/Templates/MELVAVEL142RRTemplates.xaml", UriKind.RelativeOrAbsolute);
            var rd = new ResourceDictionary { Source = templatesUri };
            // Merging into the application-wide resources makes the family's templates resolvable
            // from any view. It requires Application.Current to exist when this runs.
            Application.Current.Resources.MergedDictionaries.Add(rd);
        }

        protected override void DependenciesSetup()
        {
            base.DependenciesSetup();
            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();
           
            // This unnamed registration is what the constructor and the view-model wiring below
            // resolve when they ask for I142RRMotorProgramService without a name.
            unityContainer.RegisterType(typeof(I142RRMotorProgramService), typeof(MELVAVEL142RRMotorProgramService));

            // The named registrations use ((ProductTypes)42).ToString() as the key. The enum
            // member name is used if one exists, otherwise the text 42, so lookups elsewhere must
            // build the name the same way.
            unityContainer.RegisterType(typeof(IDevUnitDescriptor), typeof(MELVAVEL142RRDevUnitBusinessLogic), ((ProductTypes)42).ToString());
            unityContainer.RegisterType(typeof(IMotorProgramService), typeof(MELVAVEL142RRMotorProgramService), ((ProductTypes)42).ToString());
            unityContainer.RegisterType(typeof(IMotorPWMSupport), typeof(MELVAVEL142RRMotorProgramService), ((ProductTypes)42).ToString());
            // Registered without a lifetime manager, so Unity builds a new
            // MELVAVEL142RRMotorProgramService on each resolve.
            unityContainer.RegisterType(typeof(MotorProgramService<UserMemory142RR, SecondaryUserMemory142RR>), typeof(MELVAVEL142RRMotorProgramService), ((ProductTypes)42).ToString());

            // Only the repository is resolved per construction. The license provider and logger
            // are resolved once, here, and the same instances are passed to every configuration
            // business logic built from this registration.
            unityContainer.RegisterType<IConfigurationBusinessLogic, MELVAVEL142RRConfigurationBusinessLogic>(((ProductTypes)42).ToString(), new InjectionConstructor(
                new ResolvedParameter<MELVAVEL142RRMetadataRepository>("repository"), 
                unityContainer.Resolve<ILicenseProvider>(),
                unityContainer.Resolve<IAppLogger>()));
            unityContainer.RegisterType<IMetadataRepository, MELVAVEL142RRMetadataRepository>(((ProductTypes)42).ToString());

            var container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // The container-controlled lifetime makes the shared model a singleton. The summary,
            // graph and dev-unit view models below therefore see one instance. This line must stay
            // ahead of those registrations, because they resolve the model immediately.
            container.RegisterType(typeof(DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit.DevelopmentUnitAndAnalyzerSharedModel), new ContainerControlledLifetimeManager());
            // Every GetInstance argument is evaluated now, at registration, so all instances share
            // these objects. The named IConfigurationBusinessLogic, IDevUnitDescriptor and
            // IMotorPWMSupport registrations above must come first, or these lookups fail.
            unityContainer.RegisterType<DevUnitContentViewModelBase, DevUnitContentViewModel>(((ProductTypes)42).ToString(),
                new InjectionConstructor(
                    ServiceLocator.Current.GetInstance<IAppLogger>(),
                    ServiceLocator.Current.GetInstance<ICommunicationService>(),
                    ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(((ProductTypes)42).ToString()),
                    ServiceLocator.Current.GetInstance<INavigationService>(),
                    ServiceLocator.Current.GetInstance<IInteractivityService>(),
                    ServiceLocator.Current.GetInstance<ICommManager>(),
                    ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                    ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                    ServiceLocator.Current.GetInstance<IDevUnitDescriptor>(((ProductTypes)42).ToString()),
                    ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                    ServiceLocator.Current.GetInstance<IHelpService>(),
                    ServiceLocator.Current.GetInstance<I142RRMotorProgramService>(),
                    ServiceLocator.Current.GetInstance<DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit.DevelopmentUnitAndAnalyzerSharedModel>(),
                    ServiceLocator.Current.GetInstance<ApplicationSettingsService>(),
                    ServiceLocator.Current.GetInstance<IMotorPWMSupport>(((ProductTypes)42).ToString()))
            );
            // Same eager resolution as above. The configuration business logic and motor program
            // service passed in are resolved once and shared by every summary view model built
            // from this registration.
            unityContainer.RegisterType<ProgramSummaryViewModelBase, MELVAVEL142RRProgramSummaryViewModel>(((ProductTypes)42).ToString(),
                        new InjectionConstructor(
                            ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(((ProductTypes)42).ToString()),
                            ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                            ServiceLocator.Current.GetInstance<I142RRMotorProgramService>(),
                            ServiceLocator.Current.GetInstance<DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit.DevelopmentUnitAndAnalyzerSharedModel>()
                        )
            );
            unityContainer.RegisterType<ProgramAnalysisGraphViewModelBase, ProgramAnalysisGraphViewModel>(((ProductTypes)42).ToString(),
                           new InjectionConstructor(
                               ServiceLocator.Current.GetInstance<DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit.DevelopmentUnitAndAnalyzerSharedModel>()
                           )
               );




        }

        protected override void OnReadFromMotor(ReadFromMotorEventArgs args)
        {
            // Marked handled before the background work starts, so the event is claimed even if
            // reading the motor later fails.
            args.Handled = true;
            // Reading runs off the calling thread. The open result and the abort flag are not
            // used, and nothing waits for the task.
            Task.Run(() =>
            {
                var userMemory = (UserMemory142RR)MotorProgramService.ReadFromMotor(out _, GetDataRecoveryInfo);
                var newProgramModel = InitializeProgramModel(userMemory);
                bool userAbort;
                var opened = OpenMotorProgramConfigurationView(newProgramModel, out userAbort, overWrite: args.Override, loadFromMotor: true);
            });
        }

        /// <summary>
        /// Opens the applicationDataModel view
        /// </summary>
        /// <param name="programModel"></param>
        /// <param name="userAbort"></param>
        /// <param name="isEditMode"></param>
        /// <param name="overWrite"></param>
        /// <param name="loadFromMotor"></param>
        /// <returns></returns>
        private bool OpenMotorProgramConfigurationView(MotorProgramModel programModel, out bool userAbort, bool isEditMode = false, bool overWrite = false, bool loadFromMotor = false)
        {
            // Nothing in this method sets the flag to true.
            userAbort = false;
            // A program counts as already open when its configuration Id matches and its
            // application name matches, ignoring case under the current culture. In that case it
            // is activated instead of opened again.
            if (OpenedMotorPrograms != null && OpenedMotorPrograms.Any(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                // Activation takes the first open program with the same configuration Id and
                // application name.
                OpenedMotorPrograms.FirstOrDefault(p => p.ViewModel.ApplicationDataViewModel.ProgramModel.Id == programModel.ProgramConfiguration.Id && string.Equals(p.ViewModel.ApplicationDataViewModel.ApplicationName, programModel.Application.Name, StringComparison.CurrentCultureIgnoreCase)).ViewModel.IsActive = true;
                return true;
            }
            // Overwrite reloads the active tab in place. For example, reading from the motor with
            // override set replaces the active program's contents instead of adding a tab.
            if (overWrite)
            {
                var openedMotorProgram = OpenedMotorPrograms.FirstOrDefault(mp => mp.ViewModel.IsActive);
                if (openedMotorProgram != null)
                {
                    // Only a tab backed by this family's view model can be overwritten. Any other
                    // active tab makes the method return false.
                    if (openedMotorProgram.DataContext is DorsaTra.Motors._142RR.Presentation.ViewModels.MELVAVEL142RRMotorProgramViewModel viewModel)
                    {
                        if (!(programModel.ProgramConfiguration is DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel configurationModel))
                        {
                            return false;
                        }

                        // After rebinding, the program is marked dirty so the replaced contents
                        // count as unsaved. The lab editor is then pointed at the new user memory
                        // so it doesn't keep showing the old one.
                        viewModel.ConfigurationViewModel.BindModel(configurationModel, true);
                        viewModel.IsDirty = true;
                        viewModel.LabEditorViewModel.UserMemory = configurationModel.UserMemory;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // With overwrite requested but no active tab, the method returns false and opens
                // nothing.
                return false;
            }
            // Only reached when the program isn't already open and overwrite is off.
            return InitializeProgramViewModel(programModel, isEditMode, loadFromMotor);
        }

        /// <summary>
        /// Wraps raw user memory read from the motor in a configuration model, then pairs both in a
        /// MotorProgramModel.
        /// </summary>
        protected override DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorProgramModel InitializeProgramModel(DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory.UserMemory142RR userMemory)
        {
            var programModel = new DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel(userMemory);

            return new DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorProgramModel(userMemory, programModel);
        }

        protected override void HandleOnUpdateProgramsList(UpdateProgramsListEventArgs args)
        {
            base.HandleOnUpdateProgramsList(args);
            // If the base class already handled the update, the family-specific filtering is
            // skipped.
            if (args.Handled) return;

            if (args.ReadMotorData)
            {
                // Clearing first means FilterPrograms receives null rather than a model left over
                // from a previously connected motor. Its result becomes the new cache.
                _configurationModel = null;
                _configurationModel = ((I142RRMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel, GetDataRecoveryInfo);
            }
            else if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier > 0)
            {
                if (SharedVariablesService.ConnectedMotor?.MotorTypeIdentifier != 255 && _configurationModel != null) // if not Blak Box
                {
                    // The cached model is reused without reading the motor again. For example,
                    // with identifier 42 and a model cached from an earlier read, the list is
                    // refiltered. With identifier 255, or with no cached model, the list is left
                    // as it is.
                    _configurationModel = ((I142RRMotorProgramService)MotorProgramService).FilterPrograms(args, _configurationModel);
                }
                
            }
            else
            {
                // Reached when no motor is connected, because a null ConnectedMotor makes the
                // lifted comparison above false. All programs are then listed unfiltered.
                LoadAllProgramsList(args);
            }
        }
        /// <summary>
        /// Handle the selected program change
        /// </summary>
        /// <param name="args"></param>
        protected override void HandleFactoryProgrammerSelectedProgramChanged(FactoryProgrammerSelectedProgramChangedArgs args)
        {
            base.HandleFactoryProgrammerSelectedProgramChanged(args);
            // A base class that already handled the change stops this family from also claiming
            // it.
            if (args.Handled) return;
            // Determine if this is a applicationDataModel we can read from
            args.Handled = true;
            DorsaTra.Motors._142RR.Infrastructure.Models.MELVAVEL142RRConfigurationModel outVariable = null;
            // The extracted configuration model is discarded. Only the side effects of
            // ExtractProgramData matter here.
            ExtractProgramData(args, ref outVariable);
        }
        /// <summary>
        /// Determines whether the selected program can be programmed to the motor
        /// </summary>
        /// <param name="args">Programming arguments</param>
        /// <returns>True if the selected program can be programmed to the motor</returns>
        protected override bool CanIHandleThisProgram(ProgrammingMotorStartingArgs args)
        {
            // With the 16-bit breakout box or 16-bit media download interface, only the file's
            // motor type is checked, not the connected motor's.
            if (ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.MELVAVELBreakoutBox_16BIT || ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.MELVAVELMediaDownload_16BIT)
            {
                // For example, a file of type 42 passes over these interfaces even when the
                // connected motor reports type 7.
                if (args.FileMotorTypeIdentifier == 42 || MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier)) return true;
            }
            // Over any other interface, the connected motor must be type 42, and the file must be
            // type 42 or a supported cross-programming type. A motor of type 7 is always rejected.
            return args.MotorTypeIdentifier == 42 && (args.MotorTypeIdentifier == args.FileMotorTypeIdentifier || MotorProgramService.CrossProgrammingTypesSupported.Contains(args.FileMotorTypeIdentifier));
        }
        /// <summary>
        /// Handles the motor program loading event
        /// </summary>
        /// <param name="args">Motor application loading arge</param>
        protected override void HandleOnMotorProgramLoading(MotorProgramLoadingEventArgs args)
        {
            // Events for other motor families are ignored, so their handlers decide.
            if (args.MotorTypeId != MotorTypeIdentifier) return;
            // An invalid program cancels the load. A valid one leaves Cancel untouched, so another
            // handler's cancellation stands.
            if (!MotorProgramService.ProgramIsValid(args.ApplicationPath, args.ProgramName))
            {
                args.Cancel = true;
            }
        }
        /// <summary>
        /// Handle the motor application loading events
        /// </summary>
        /// <param name="args">Motor application loading arg</param>
        protected override void HandleOnMotorApplicationLoading(MotorApplicationLoadingEventArgs args)
        {
            if (args.MotorTypeId != MotorTypeIdentifier) return;
            // The casts only choose which interface's ApplicationIsValid gets called. If the
            // service does not implement I142RRMotorProgramService, the first cast throws an
            // InvalidCastException.
            if (!((IMotorProgramService)((I142RRMotorProgramService)MotorProgramService)).ApplicationIsValid(args.Application.FilePath)) args.Cancel = true;
        }

        protected override void HandleOnApplicationListMotorTypeAdded(ApplicationListMotorTypeAddedEventArgs args)
        {
            // A null MotorType also returns here, because the null-conditional comparison is then
            // not equal.
            if (args.MotorType?.TypeIdentifier != MotorTypeIdentifier)
                return;
            // The default tree-node template key is set only when no region manager is supplied.
            // Otherwise the key is left for other code to set.
            if (args.RegionManager == null)
                args.ItemTemplateKey = Constants.DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY;
        }
        #endregion override methods

    }
}
