/*
 * Starts the application and wires its services. Container setup registers logging, communication,
 * settings and licensing services, mostly as singletons. Shell startup then shows a splash window,
 * applies the theme, checks the licence and activation, fills the module catalog, applies a
 * profile file left on disk and purges old logs in the background. Container setup must run first,
 * because the settings service and licence provider it creates are read during shell startup.
 * Overrides for panel visibility, panel reset and shutdown events keep the Tools and Utilities
 * panels in the content region and dispose the communication manager on exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using MELVAVEL.Shared.Communication.Nfc.Base.Implemenation;
using MELVAVEL.Shared.Shell;
using MELVAVEL.Shared.Shell.Views;
using MELVAVEL.Shared.Shell.ViewModels;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog;
using MELVAVELFactoryProgrammer.Modules.ProgrammingLog.DataAccess;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.AdvancedDiagnostics;
using DorsaTra.Modules.AirflowCharacterization;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Interfaces;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Models;
using DorsaTra.Modules.ApplicationFileUpload;
using DorsaTra.Modules.ApplicationFileUpload.BusinessLogic;
using DorsaTra.Modules.ApplicationList;
using DorsaTra.Modules.BlakBoxReport;
using DorsaTra.Modules.ConnectedMotors;
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer;
using DorsaTra.Modules.MiscModules;
using DorsaTra.Modules.Output;
using DorsaTra.Modules.SerialLog;
using DorsaTra.Modules.SoftwareUpdater;
using DorsaTra.Modules.TorqueController;
using DorsaTra.Motors._142R;
using DorsaTra.Motors._142RR;
using DorsaTra.Motors.Common;
using DorsaTra.Motors.Common.Implementation;
using DorsaTra.Motors.EnduraPro;
using DorsaTra.Motors.EnduraProII;
using DorsaTra.Motors.EnduraProII460;
using DorsaTra.Motors.MELVAVEL142RII460;
using DorsaTra.Motors.MELVAVEL30;
using DorsaTra.Motors.Ensite;
using DorsaTra.Motors.EnsiteAir;
using DorsaTra.Motors.EnsiteAir460;
using DorsaTra.Motors.Eon;
using DorsaTra.Motors.EonPlus;
using DorsaTra.Motors.EonC;
using DorsaTra.Motors.MPT51;
using DorsaTra.Motors.Outdoor460;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Communication.SerialLog;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.EmailService;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.Navigation;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ReportingService;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Resources;
using DorsaTra.Shared.Resources.Interfaces;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Utilities.LegacyLabelConverter;
using FentaFen.Reports;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Miscellaneous.Implementation;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Views;
using DorsaTra.Views.ToolboxPanelMenuItems;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Modularity;
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming

namespace DorsaTra
{
    /// <summary>
    /// Overrides the shared bootstrapper's hooks. It holds one settings instance that the theme,
    /// profile and licence steps all read after container setup has created it.
    /// </summary>
    internal class Bootstrapper : BootstrapperBase
    {
        /// <summary>
        /// Created in ConfigureContainer and registered under two interfaces, so every consumer
        /// sees the same settings object. It is null until ConfigureContainer runs, so
        /// SetDefaultTheme and HandleStartAfterInstall depend on that order.
        /// </summary>
        private ApplicationSettingsService _applicationSettingsService;
        private bool _ctrlKeyDown = false;

        /// <summary>
        /// Creates the shell.
        /// </summary>
        /// <returns>The shell.</returns>
        protected override DependencyObject CreateShell()
        {
            // Resolving through the service locator lets the container build the shell view and
            // inject its registered dependencies, so the registrations in ConfigureContainer must
            // already exist.
            return ServiceLocator.Current.GetInstance<ShellView>();
        }

        /// <summary>
        /// Initializes the shell.
        /// </summary>
        protected override void InitializeShell()
        {
            try
            {
                // Records whether Ctrl was held at launch; a non-zero result of the mask means the
                // Control flag is among the current modifiers.
                _ctrlKeyDown = ((Keyboard.Modifiers & ModifierKeys.Control) > 0);

                base.InitializeShell();

                //show the splash window so the user knows everything is busy loading and isn't hung.
                var splashWindow = new SplashView();
                // The splash becomes the application's main window before any check that may take
                // time or show a dialog.
                Application.Current.MainWindow = splashWindow;
                Application.Current.MainWindow.Show();

                // Runs before the licence and activation checks, so any dialogs they open already
                // use the chosen theme.
                SetDefaultTheme();

                // The provider is passed by reference, so the validator may replace it. On failure
                // the application shuts down before any module is added to the catalog.
                if (!LicenseValidator.IsLicenseValid(ref LicenseProvider, _applicationSettingsService, ServiceLocator.Current.GetInstance<IInteractivityService>()))
                {
                    Shutdown();
                    return;
                }

                // Registers whichever provider instance the validator left, so later resolves get
                // that one rather than the one created in ConfigureContainer.
                Container.RegisterInstance<ILicenseProvider>(LicenseProvider);

                ISharedVariablesService sharedVariablesService = Container.Resolve<ISharedVariablesService>();
                // Verbose logging is encrypted for every licence not marked for internal use, and
                // left plain only for internal-use licences.
                sharedVariablesService.EncryptVerboseLogging = !LicenseProvider.IsInternalUse;

                //Look to see if the license activation is OK
                if (!ActivationKeyValidator.IsActivationKeyValid())
                {
                    // This is reached only when the stored activation key fails; the dialog must
                    // return true or startup ends here.
                    var licenseActivationViewModel = new LicenseActivationViewModelBase();
                    var licenseActivationView = new LicenseActivationWindow(licenseActivationViewModel);
                    if (licenseActivationView.ShowDialog() != true)
                    {
                        Shutdown();
                        return;
                    }
                }

                // Points the main window back at the splash after the activation path, so startup
                // continues from the splash window.
                Application.Current.MainWindow = splashWindow;

                // Lists the product types for which the shared variables service reports that
                // creating an application is supported.
                sharedVariablesService.ApplicationCreationSupported = new List<ProductTypes>
                {
                    ProductTypes.RBEnduraPro, ProductTypes.MELVAVEL30, ProductTypes.Eon2, ProductTypes.Ensite, ProductTypes.EnsiteAir, ProductTypes.MELVAVEL142R, ProductTypes._115Vac, ProductTypes.Outdoor460, ProductTypes.EonPlus, ProductTypes.EonC, ProductTypes.EnsiteAir460
                };

                // The catalog is filled only after both checks pass. An unlicensed or unactivated
                // start therefore never loads a module.
                ConfigureModuleCatalogPerLicense();
                HandleStartAfterInstall();
                PurgeOldLogFiles();
            }
            catch (Exception ex)
            {
                // Logs only the message, then rethrows with the original stack trace intact, so
                // the failure still ends startup.
                AppLogger.Error(LogTypes.Trace, "Bootstrapper", "Exception: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the container's registrations in dependency order. RegisterTypeIfMissing with
        /// true registers a singleton, and it leaves any existing registration for that interface
        /// untouched.
        /// </summary>
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();

            //Register the logger.  Needs to happen before any other type registration in order to catch major failures since that will cause the application to exit.
            RegisterTypeIfMissing(typeof(ICallbackLogger), typeof(AppLogger), true);
            // Resolved at once, so every later step in this method and in shell startup can log
            // through the same instance.
            RegisterTypeIfMissing(typeof(IAppLogger), typeof(AppLogger), true);
            AppLogger = Container.Resolve<IAppLogger>();

            RegisterTypeIfMissing(typeof(IProgrammingLog), typeof(ProgrammingLogStub), true);
            RegisterTypeIfMissing(typeof(IModuleTracker), typeof(ModuleTracker), true);
            RegisterTypeIfMissing(typeof(IInteractivityService), typeof(InteractivityService), true);
            RegisterTypeIfMissing(typeof(INavigationService), typeof(NavigationService), true);
            RegisterTypeIfMissing(typeof(ICommunicationService), typeof(CommunicationService), true);
            RegisterTypeIfMissing(typeof(IMiscellaneous), typeof(Miscellaneous), true);
            RegisterTypeIfMissing(typeof(IIntegrityVerification), typeof(FletcherChecksum), true);
            RegisterTypeIfMissing(typeof(ILegacyLabelConverter), typeof(Report), true);
            RegisterTypeIfMissing(typeof(IEmailService), typeof(EmailService), true);
            RegisterTypeIfMissing(typeof(IHelpService), typeof(DorsaTra.Shared.HelpService.HelpService), true);

            //Create the Modularity Handler - needs to occur before any modules are registered so the events are subscribed to.
            ModuleInitializationHandler = new ModuleInitializationHandler(ModuleCatalog);
            // The handler is built on the module catalog and registered as an instance, so
            // consumers share this one object.
            Container.RegisterInstance<IModuleInitializationHandler>(ModuleInitializationHandler);

            RegisterTypeIfMissing(typeof(IResourceProvider), typeof(ResourceProvider), true);
            RegisterTypeIfMissing(typeof(ISharedVariablesService), typeof(SharedVariablesService), true);
            RegisterTypeIfMissing(typeof(IReportingService), typeof(ReportingService), true);
            RegisterTypeIfMissing(typeof(ISerialLogService), typeof(SerialLogService), true);
            RegisterTypeIfMissing(typeof(ICommManager), typeof(DorsaTra.Shared.Communication.SerialBox.Implementation.CommManager), true);
            RegisterTypeIfMissing(typeof(INfcCommManager), typeof(NfcCommManager), true);
            RegisterTypeIfMissing(typeof(IAdvancedDiagnosticsService), typeof(AdvancedDiagnosticsService), true);

            // this is required to play nice with the BaseApplicationType's propery requirement of IApplicationsSettingsServiceBase as the base
            // and the ToolboxApplcationsSettingsService's setter requires a IApplicationSettingsService.  It would be better if we could
            // use ENR's ApplicationSettings componet, but that's a whole other rat hole of awesome and utter destruction....
            _applicationSettingsService = new ApplicationSettingsService();
            // One instance serves both settings interfaces. A change made through either one is
            // visible to code that reads the other.
            Container.RegisterInstance<IApplicationSettingsService>(_applicationSettingsService);
            if (!Container.IsRegistered<IApplicationSettingsServiceBase>())
            {
                Container.RegisterInstance<IApplicationSettingsServiceBase>(_applicationSettingsService);
            }

            // The provider reads its data from the settings instance, which is why it is created
            // only after that instance exists.
            LicenseProvider = new LicenseProvider(_applicationSettingsService);
            Container.RegisterInstance<ILicenseProvider>(LicenseProvider);

            //subscribe to the motor type registered event - this is for all other modules.
            ICommunicationService communicationService = Container.Resolve<ICommunicationService>();
            // The subscription is made here, before any module loads, so no motor type
            // announcement published during module setup is missed.
            communicationService.SubscribeToEvent<MotorTypeRegisteredEvent, MotorTypeRegisteredEventArgs>(OnMotorTypeRegisteredEvent);

            // Registered under its concrete type with an already built instance; it receives the
            // settings, logger and licence provider created above.
            Container.RegisterInstance(new ApplicationFileUploadService(_applicationSettingsService, AppLogger, LicenseProvider));
            RegisterTypeIfMissing(typeof(IAirflowDataRepository), typeof(AirflowDataRepository), true);

            //Create the Modularity Handler - needs to occur before any modules are registered so the events are subscribed to.
            ModuleInitializationHandler = new ModuleInitializationHandler(ModuleCatalog);
            Container.RegisterInstance<IModuleInitializationHandler>(ModuleInitializationHandler);

            // Writes the running assembly's version to the trace log once, at the end of container
            // setup.
            AppLogger.Info(LogTypes.Trace, "ENERRGY-RITER", $"Version {AssemblyHelper.GetVersionString(AssemblyHelper.AssemblyName.Version)}");
        }

        /// <summary>
        /// Every tool and motor module is added unconditionally, and no licence value is read in
        /// this method. Each entry uses the type's short name as the module name and the
        /// assembly-qualified name so the catalog can locate the type at load time.
        /// </summary>
        private void ConfigureModuleCatalogPerLicense()
        {
            Type moduleType = typeof(ApplicationListModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(SoftwareUpdaterModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(OutputModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(OutputMotorMemoryModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(LinkToLogFolderModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(SerialLogModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(ToolboxDowngradeModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(BlakBoxReportModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(TorqueControllerModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(AdvancedDiagnosticsModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(ApplicationFileUploadModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(AirflowCharacterizationModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(DevelopmentUnitAndAnalyzerModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(DorsaTra.Modules.PWM.PWMModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(ConnectedMotorsModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnduraProMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(DorsaTra.Motors.MELVAVEL30.MELVAVEL30MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EonMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(MELVAVEL142RMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnsiteMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnsiteAirMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnsiteAir460MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(DorsaTra.Motors._142RR.MELVAVEL142RRProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(Outdoor460MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EonPlusMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EonCProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnduraProIIMotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(EnduraProII460MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(MELVAVEL142RII460MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));

            moduleType = typeof(MPT51MotorProgramModule);
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));
        }

        /// <summary>
        /// Invoked prior to modules being registered.
        /// </summary>
        /// <remarks>
        /// This is where views are registered for the regions they consume.  The ViewCounter for a view is incremented for the region the view is added to.
        /// </remarks>
        protected override void PreModuleRegistration()
        {
            // Registers the Tools and Utilities panels before any module, so their menu items
            // exist with the correct visibility state when modules add their own entries.
            base.PreModuleRegistration();

            //these two views MUST be loaded first to ensure the VisibilityState is set before the item is discovered.  If the items are inappropriately
            //set to Closed, they'll not appear in the view menu.
            INavigationService navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            // Each panel is paired with a menu item in the view menu region; the content view goes
            // first, then its menu item.
            navigationService.RegisterViewWithRegion("ContentRegion", typeof(ToolsView));
            navigationService.RegisterViewWithRegion("ViewMenuRegion", typeof(ToolsPanelMenuItemView));

            navigationService.RegisterViewWithRegion("ContentRegion", typeof(UtilitiesView));
            navigationService.RegisterViewWithRegion("ViewMenuRegion", typeof(UtilitiesPanelMenuItemView));
        }

        protected override void SetDefaultTheme()
        {
            base.SetDefaultTheme();

            // The preferred theme is read from the shared settings, so this method depends on
            // ConfigureContainer having run.
            string prefTheme = _applicationSettingsService.LookAndFeel.PreferredTheme;
            // A null or empty preference falls back to the built-in default theme name. Any other
            // value is passed to the resource provider as is.
            Container.Resolve<IResourceProvider>().SetTheme(!string.IsNullOrEmpty(prefTheme) ? prefTheme : "Windows8Touch");
        }

        protected override void HandleApplicationPanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            // Only the Tools and Utilities panels are handled here; any other view type returns
            // after the base handling.
            base.HandleApplicationPanelVisibilityChanged(args);

            if ((args.ViewType != typeof(ToolsView)) && (args.ViewType != typeof(UtilitiesView))) return;

            // Opening a panel adds it to the content region, or activates it if it is already
            // there.
            if (!args.IsClosed)
                ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", args.ViewType);
            else
            {
                //Clean out the items within the Tools and Utilities views so the change is detectable when they are re-added.  This only happens if pref is to have
                //the groups open but they don't have any menu items active.

                if ((args.ViewType == typeof(ToolsView)) || (args.ViewType == typeof(UtilitiesView)))
                {
                    // Maps the panel to its inner region, ToolsRegion or UtilitiesRegion, and
                    // empties it so that re-adding the items later counts as a change.
                    ServiceLocator.Current.GetInstance<INavigationService>().RemoveAllViewsFromRegion(args.ViewType == typeof(ToolsView) ? "ToolsRegion" : "UtilitiesRegion");
                }

                //finally, close the panel
                ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", args.ViewType, true);
            }
        }

        protected override void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            // After the base reset, both panels are re-registered in the content region, so their
            // visibility menu items exist and are not left closed.
            base.HandleRestoreApplicationPanelsDefaultsEvent(param);

            //When the application panels defaults are restored, we want to explicitly create a 'close'd view for these two
            //to ensure the associated menu item for visibility is available and unclosed.
            INavigationService navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            navigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(ToolsView));
            navigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(UtilitiesView));
        }

        protected override void HandleApplicationShutdownEvent(object param)
        {
            // The communication manager is resolved from the container; because it was registered
            // as a singleton, this is the same instance the modules used.
            base.HandleApplicationShutdownEvent(param);

            //Need to insure that the disposable item is disposed.
            (ServiceLocator.Current.GetInstance<ICommManager>() as IDisposable)?.Dispose();
        }

        private void HandleStartAfterInstall()
        {
            // Starts empty so the finally block can tell whether a path was ever built; if
            // Path.Combine throws, nothing is deleted.
            string filePath = String.Empty;
            try
            {
                // The profile file sits in the machine-wide application data folder, under the
                // configured application subfolder.
                filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    _applicationSettingsService.SystemSettings.ApplicationDataFolder, "ToolboxProfile.xml");
                if (!File.Exists(filePath))
                {
                    return;
                }

                XDocument xDocument = XDocument.Load(filePath);
                // Expects a root element named xml with a child named profile; a file with another
                // layout is ignored, but it is still deleted.
                XElement xElement = xDocument.Element("xml")?.Element("profile");
                if (xElement == null)
                {
                    return;
                }

                var profiles = xElement.Value;
                // Picks the first description that starts with the file's text, ignoring case. For
                // example, a file value of tech selects the first description beginning with Tech.
                // An empty value matches every description, so the first one in the list is
                // chosen.
                foreach (string profile in EnumUtils<UserProfileTypes>.GetAllEnumDescriptionList())
                {
                    if (profile.StartsWith(profiles, StringComparison.OrdinalIgnoreCase))
                    {
                        _applicationSettingsService.UserProfile.UserProfileSelection = EnumUtils<UserProfileTypes>.FromDescription(profile);
                        // The selection is saved right away, so it persists even though the source
                        // file is removed below.
                        _applicationSettingsService.SaveApplicationSettings();
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Load and parse errors are logged and not rethrown, so a bad profile file never
                // stops startup.
                AppLogger.Error(LogTypes.Trace, "Bootstrapper", exception.Message, exception);
            }
            finally
            {
                // The file is deleted whether or not it was applied, so a profile is applied on
                // the first start only.
                if (filePath.Length > 0 && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        private void PurgeOldLogFiles()
        {
            // The purge runs on a thread pool task that is not awaited, so startup does not wait
            // for the file scan.
            Task.Run(() =>
            {
                try
                {
                    //need to get the pertinant log files and check the date on them.  Anything older than 45 days needs to be whacked.
                    string[] fileList = Directory.GetFiles(FilePaths.LogsFolder, "ENR-G-RITER.*.log",
                        SearchOption.TopDirectoryOnly);
                    // The cutoff is 45 days before now, compared with each file's last write time.
                    // If now is noon, a file last written at 11:59 forty-five days earlier is
                    // deleted, and one written at 12:01 that day is kept.
                    DateTime compareTime = DateTime.Now.AddDays(-45); //45 days is an eternity
                    // Only files matching the log name pattern in the top-level log folder are
                    // scanned; subfolders are never touched.
                    foreach (string file in fileList)
                    {
                        FileInfo t = new FileInfo(file);
                        if (t.LastWriteTime < compareTime)
                        {
                            // An exception from any file, such as one that is locked, ends the
                            // whole loop, and the remaining files wait for the next start.
                            t.Delete();
                        }
                    }

                }
                catch (Exception)
                {
                    //doesn't matter what happens, don't barf
                }
            });
        }


        /// <summary>
        /// Runs for each motor type registered event published through the communication service.
        /// </summary>
        private void OnMotorTypeRegisteredEvent(MotorTypeRegisteredEventArgs args)
        {
            ISharedVariablesService service = Container.Resolve<ISharedVariablesService>();
            // Each event appends its motor type to the shared service's list.
            service.RegisteredMotors.Add(args.MotorType);
        }
    }
}
