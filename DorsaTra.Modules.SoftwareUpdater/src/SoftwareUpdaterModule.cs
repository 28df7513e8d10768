/*
 * Runs the software update workflow as a Prism module: initialization merges view templates,
 * places the check-for-update view, resolves the updater service and subscribes to inter-module
 * events. A one-shot timer or an explicit check request asks the service whether a newer release
 * exists. A newer version raises a toast whose handlers show the changes, download the installer
 * or dismiss alerts. One static semaphore lets only one check-and-toast sequence run at a time,
 * and the timer path holds it while the toast is open. A static flag set by a check or download
 * makes the closing handler start the installer.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Constants;
using DorsaTra.Modules.SoftwareUpdater.BusinessLogic;
using DorsaTra.Modules.SoftwareUpdater.Infrastructure;
using DorsaTra.Modules.SoftwareUpdater.Presentation;
using DorsaTra.Modules.SoftwareUpdater.Presentation.ViewModels;
using DorsaTra.Modules.SoftwareUpdater.Presentation.Views;
using DorsaTra.Modules.SoftwareUpdater.Resources;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Timer = System.Timers.Timer;

namespace DorsaTra.Modules.SoftwareUpdater
{
    [Module(ModuleName = Constants.MODULE_NAME)]
    public class SoftwareUpdaterModule : ModuleBase
    {
        #region Fields

        /// <summary>
        /// Static, so it is shared with every instance and reachable from code that runs on
        /// background tasks.
        /// </summary>
        private static IAppLogger _logger;
        private readonly IInteractivityService _interactivityService;
        private readonly IApplicationSettingsServiceBase _settingsService;
        private ISoftwareUpdaterService _softwareUpdaterService;
        private readonly ICommunicationService _communicationService;
        private Timer _softwareUpdateTimer;
        private string _updatedVersion;
        /// <summary>
        /// Set by an explicit check or a finished download and read when the application closes;
        /// true means the installer is launched then.
        /// </summary>
        private static bool _executeInstaller;
        /// <summary>
        /// Interval of the first timer tick, so the automatic check runs about 30 seconds after
        /// startup rather than during it.
        /// </summary>
        private const int SW_CHECK_DELAY_AFTER_STARTUP = 30000; // miliseconds - 30 sec

        #endregion

        /// <summary>
        /// Constructor for the SoftwareUpdater module.
        /// </summary>
        public SoftwareUpdaterModule(IInteractivityService interactivityService,
                                     INavigationService navigationService, IModuleTracker moduleTracker,
                                     ICommunicationService communicationService, IApplicationSettingsServiceBase settingsService,
                                     IAppLogger logger)
            : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);
            _logger = logger;
            _interactivityService = interactivityService;
            _settingsService = settingsService;
            _communicationService = communicationService;

            // Set languge
            Resources.Resources.Culture = new CultureInfo(Languages.GetCode(_settingsService.MiscellaneousSettings.Language));
        }

        /// <summary>
        /// Take care of events that the module is interested in handling related to comminications between modules
        /// </summary>
        private void HandleCommunication()
        {
            // A new version of the software is available - automatically update if user wants
            _communicationService.SubscribeToEvent<CheckToolboxUpdateEvent>(OnCheckToolboxUpdateEvent);

            // Settings changed - start the update check timer if automatic checks are enabled
            _communicationService.SubscribeToEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>(OnMiscellaneousSettingsChangedEvent);

            // Application is closing - kick off the installer if needed
            _communicationService.SubscribeToEvent<ApplicationClosingEvent>(OnApplicationClosingEvent);

            // New header just got loaded - add new icon to indicate that a new version of software
            // is available
            _communicationService.SubscribeToEvent<ShellLoadedEvent>(OnFactoryProgrammerHeaderTemplateLoadedEvent);            

            // Subscriptions are made first, so a settings change that arrives later can still
            // start the timer through OnMiscellaneousSettingsChangedEvent.
            if (_settingsService.MiscellaneousSettings.CheckUpdatesAutomatically)
            {
                SetupSoftwareUpdateTimer();
            }
        }

        private void SetupSoftwareUpdateTimer()
        {
            // Creates the timer only on the first call; later calls leave an existing timer as it
            // is, whether it is enabled or disabled.
            if (_softwareUpdateTimer == null)
            {
                _softwareUpdateTimer = new Timer();
                _softwareUpdateTimer.Elapsed += OnSoftwareUpdateTimerElapsedEvent;
                _softwareUpdateTimer.Interval = SW_CHECK_DELAY_AFTER_STARTUP;
                _softwareUpdateTimer.Enabled = true;

            }
        }

        private void OnMiscellaneousSettingsChangedEvent(MiscellaneousSettingsChangedEventArgs args)
        {
            // Only enabling reacts here; turning automatic checks off does not stop a timer that
            // is already running.
            if (_settingsService.MiscellaneousSettings.CheckUpdatesAutomatically)
            {
                SetupSoftwareUpdateTimer();
            }
        }

        private void OnApplicationClosingEvent(CommunicationEventArgsBase args)
        {
            // check if we need to execute the installer
            if (_executeInstaller)
            {
                // The flag is cleared before launching, so a second closing event cannot start the
                // installer twice.
                _executeInstaller = false;
                try
                {
                    // Execute the software install and have the installer wait for this to close before overwriting the 
                    // files
                    Process.Start(_softwareUpdaterService.ExecutableInstallerFullFilename);
                }
                catch (Exception e)
                {
                    _logger.Warn(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, $"Exception while kicking off the new installer. Ex: {e.ToString()}");
                }
            }
        }

        private void OnFactoryProgrammerHeaderTemplateLoadedEvent(CommunicationEventArgsBase args)
        {
            // The toolbar button is added only once the shell is loaded, because that is when its
            // toolbar region exists; OnInitialization uses the utilities region in the other case.
            if (_settingsService.SoftwareUpdater.ShowUpdateButtonInToolbar)
            {
                // Check Software Update toolbar item
                NavigationService.RegisterViewWithRegion("ShellViewToolBarRegion", typeof(CheckSoftwareUpdateToolbarItemView));
            }
        }

        private void OnCheckToolboxUpdateEvent(CommunicationEventArgsBase args)
        {
            // Runs on the thread pool so the publisher of the event is not blocked while the
            // service checks and possibly downloads.
            Task.Run(async () =>
            {
                // Tries for 10 ms; failure means the timer check or an open toast still holds the
                // semaphore, so this request is logged and dropped.
                if (!SynchSema.Wait(10))
                {
                    _logger.Warn(LogTypes.Human, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.MSG_AUTOMATIC_CHECK_INPROGRESS);
                    return;
                }                    

                try
                {
                    // A true result arms the installer to be launched by
                    // OnApplicationClosingEvent.
                    _executeInstaller = await _softwareUpdaterService.CheckToolboxUpdate();
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
                }
                finally
                {
                    SynchSema.Release();
                }
            });
        }

        #region Event handlers

        private void OnSoftwareUpdateTimerElapsedEvent(object sender, ElapsedEventArgs e)
        {
            // check if the number of days has passed - if not then return, otherwise continue; only want to do this once per 'numOfDaysToCheckPerUpdate'
            _softwareUpdateTimer.Enabled = false;
            // Disabling first makes the timer one-shot, since a System.Timers.Timer keeps firing
            // on pool threads while it is enabled; if the service says the check interval has not
            // passed, nothing else happens.
            if (!_softwareUpdaterService.ShouldAutomaticUpdateCheckOccur())
            {
                return;
            }
            // The same semaphore as explicit checks, so a manual check and the timed check never
            // overlap.
            if (!SynchSema.Wait(10))
            {
                _logger.Warn(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, "Update already in progress.");
                return;
            }

            try
            {
                var t = _softwareUpdaterService.CheckForToolboxSoftwareUpdateAsync();
                // Result blocks this pool thread until the service finishes; an empty version
                // string is treated as a failed check and releases the semaphore.
                if (t.Result.Length == 0)
                {
                    _logger.Log(LogTypes.Human, LogLevels.Verbose, Resources.Resources.LOGGING_MODULE_NAME, Resources.Resources.MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK, null);
                    SynchSema.Release();
                    return;
                }
                _updatedVersion = t.Result;
                // Only a newer version keeps the semaphore held; it stays taken while the toast is
                // shown, until a dismiss or download handler releases it.
                if (_softwareUpdaterService.IsNewerSoftware(t.Result, false))
                {
                    ShowToastNotification();
                }
                else
                {
                    SynchSema.Release();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
                SynchSema.Release();
            }
        }

        /// <summary>
        /// Display new software is available
        /// </summary>
        private void ShowToastNotification()
        {
            // Removing handlers that are not attached does nothing in C#, so detaching first keeps
            // each handler attached exactly once when the locator returns the same view model
            // again.
            var vm = ServiceLocator.Current.GetInstance<SoftwareUpdaterViewModel>();

            // Remove from toast
            vm.ViewListofChangesRequest -= ViewModel_ViewListOfChangesRequest;
            vm.DownloadLatestSoftwareRequest -= ViewModel_DownloadLatestSoftwareRequest;
            vm.DismissAllUpdateAlertsRequest -= ViewModel_DismissAllUpdateAlertsRequest;
            vm.DismissUpdateAlertRequest -= ViewModel_DismissUpdateAlertRequest;

            // Add to toast
            vm.ViewListofChangesRequest += ViewModel_ViewListOfChangesRequest;
            vm.DownloadLatestSoftwareRequest += ViewModel_DownloadLatestSoftwareRequest;
            vm.DismissAllUpdateAlertsRequest += ViewModel_DismissAllUpdateAlertsRequest;
            vm.DismissUpdateAlertRequest += ViewModel_DismissUpdateAlertRequest;

            // The handlers below run when the user acts on this toast.
            _interactivityService.ShowToastNotification(vm);
        }

        private void ViewModel_DismissUpdateAlertRequest(object sender, EventArgs e)
        {
            // Ends the sequence that the timer started and stores the current time, formatted with
            // the invariant culture so it does not depend on the selected UI language.
            SynchSema.Release();
            _settingsService.Breadcrumbs.ToolboxSoftwareUpdateCheckTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            _settingsService.SaveApplicationSettings();
        }

        private void ViewModel_DismissAllUpdateAlertsRequest(object sender, EventArgs e)
        {
            // Turns automatic checks off and saves the setting, so SetupSoftwareUpdateTimer is not
            // reached from the settings handler until the user turns them on again.
            SynchSema.Release();
            _settingsService.MiscellaneousSettings.CheckUpdatesAutomatically = false;
            _settingsService.SaveApplicationSettings();
        }

        private void ViewModel_ViewListOfChangesRequest(object sender, EventArgs e)
        {
            // Fetches the changelog on the thread pool and opens the returned path with its
            // associated program through the shell.
            Task.Run(async () =>
            {
                try
                {
                    var toolboxPathChangelogTextFile = await _softwareUpdaterService.GetListOfChangesAsync();
                    Process.Start(toolboxPathChangelogTextFile);
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
                }
            });
        }

        private void ViewModel_DownloadLatestSoftwareRequest(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    var toolboxPathInstaller = await _softwareUpdaterService.DownloadToolboxInstallerAsync(_updatedVersion);
                    // A null result leaves any earlier value of _executeInstaller unchanged.
                    if (toolboxPathInstaller != null)
                    {
                        // If true, then the installer will be kicked off on application shutdown
                        _executeInstaller = (bool)toolboxPathInstaller;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Both, Resources.Resources.LOGGING_MODULE_NAME, ex.Message, ex, "");
                }
                finally
                {
                    // Released whether or not the download succeeds, which ends the sequence
                    // started by the timer check.
                    SynchSema.Release();
                }
            });
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when the module needs to be initialized.
        /// </summary>
        protected override void OnInitialization()
        {
            // Add header icons resource
            var headerResources = new ResourceDictionary { Source = new Uri("pack://application:,,,/DorsaTra.Modules.SoftwareUpdater.Presentation;component/Templates/SoftwareUpdaterTemplates.xaml", UriKind.RelativeOrAbsolute) };
            // Merged into the application resources before any view of this module is created, so
            // their templates can find these resources.
            Application.Current.Resources.MergedDictionaries.Add(headerResources);

            // All good when we get here - need to add the view to the region
            if (!_settingsService.SoftwareUpdater.ShowUpdateButtonInToolbar)
            {
                // When the toolbar button is not wanted, the check view goes into the utilities
                // region right away.
                NavigationService.RegisterViewWithRegion("UtilitiesRegion", typeof(CheckSoftwareUpdateItemView));
            }
                
            // Must run before HandleCommunication, because the timer and event handlers it sets up
            // call _softwareUpdaterService.
            DependenciesSetup();
            HandleCommunication();
        }

        #endregion

        #region Setup

        /// <summary>
        /// Setup dependency injection
        /// </summary>
        private void DependenciesSetup()
        {
            // Instantiate SoftwareUpdaterService          
            ServiceLocator.Current.GetInstance<IUnityContainer>().RegisterType<ISoftwareUpdaterService, SoftwareUpdaterService>();
            // Resolved only after registration, so the container can build SoftwareUpdaterService
            // with its own dependencies.
            _softwareUpdaterService = ServiceLocator.Current.GetInstance<ISoftwareUpdaterService>();
        }

        #endregion
        /// <summary>
        /// Count 1 and maximum 1 make it a mutex shared by every instance; releasing it while it is
        /// free throws SemaphoreFullException.
        /// </summary>
        private static readonly SemaphoreSlim SynchSema = new SemaphoreSlim(1, 1);
    }
}
