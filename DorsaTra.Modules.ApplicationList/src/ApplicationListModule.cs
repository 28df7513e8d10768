/*
 * Wires the applications panel into the toolbox and keeps each registered motor type's application
 * and program lists in step with events from other modules. The constructor subscribes to save,
 * move, panel-state and restore-defaults events. Initialization registers repository and service
 * types in the Unity container, loads and caches every application file, and then registers the
 * panel view and its menu item. The save and move handlers edit the shared RegisteredMotors
 * collection in place, so views bound to it see the changes. Container registration must come
 * before caching, because caching resolves IMotorTypesService from the service locator.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList.BusinessLogic;
using DorsaTra.Modules.ApplicationList.DataAccess;
using DorsaTra.Modules.ApplicationList.Resources;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.DataAccess;
using DorsaTra.Shared.Modularity;
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.DataAccess;
using DorsaTra.Modules.ApplicationList.Presentation.Helpers;
using DorsaTra.Modules.ApplicationList.Presentation.Views;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Utilities.Logging;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Modularity;


namespace DorsaTra.Modules.ApplicationList
{
    /// <summary>
    /// This literal matches Constants.MODULE_NAME; changing only one would make the catalog name
    /// differ from the name the base class and tracker record.
    /// </summary>
    [Module(ModuleName = "ApplicationListModule")]
    public class ApplicationListModule : ModuleBase
    {
        protected readonly ICommunicationService _communicationService;
        /// <summary>
        /// Its RegisteredMotors collection is the shared state that the save and move handlers read
        /// and change.
        /// </summary>
        protected readonly ISharedVariablesService _sharedVariablesService;
        protected readonly IAppLogger _logger;

        public ApplicationListModule(INavigationService navigationService, ICommunicationService communicationService,
                                     ISharedVariablesService sharedVariablesService, IModuleTracker moduleTracker, IAppLogger logger) 
            : base(Constants.MODULE_NAME, navigationService, moduleTracker)
        {
            ModuleTracker.RecordModuleConstructed(Constants.MODULE_NAME);

            if (communicationService == null) throw new ArgumentNullException("communicationService");
            _communicationService = communicationService;

            if (sharedVariablesService == null) throw new ArgumentNullException("sharedVariablesService");
            _sharedVariablesService = sharedVariablesService;

            if (logger == null) throw new ArgumentNullException("logger");
            _logger = logger;

            // The fields are assigned before subscribing because the handlers use them, and
            // subscribing here means events are handled from construction onward, even before
            // OnInitialization runs.
            HandelCommunications();
            Trace.WriteLine("ApplicationsModule Constructor");
        }

        /// <summary>
        /// The views are registered only after the caching attempt has finished, whether it
        /// succeeded or logged an error.
        /// </summary>
        protected override void OnInitialization()
        {
            ModuleTracker.RecordModuleInitialized(Constants.MODULE_NAME);
            Trace.WriteLine("ApplicationsModule OnInitialized");
            DependanciesSetup();
            CachAllApplicationFiles();
            NavigationService.RegisterViewWithRegion("ContentRegion", typeof(ApplicationsView));
            NavigationService.RegisterViewWithRegion("ViewMenuRegion", typeof(ApplicationListMenuItem));
        }

        private void DependanciesSetup()
        {
            var unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();
            // With PerThreadLifetimeManager, each thread that resolves one of these interfaces
            // gets its own instance, and that instance is reused on the same thread.
            unityContainer.RegisterType<IMotorTypesService, MotorTypesService>(new PerThreadLifetimeManager());
            unityContainer.RegisterType<IMotorTypeRepository, MotorTypeRepository>(new PerThreadLifetimeManager());
            unityContainer.RegisterType<MotorProgram.Infrastructure.Interfaces.DataAcccess.IProgramRepository, ProgramRepository>(new PerThreadLifetimeManager());
            unityContainer.RegisterType<MotorProgram.Infrastructure.Interfaces.DataAcccess.IApplicationRepository, ApplicationRepository>(new PerThreadLifetimeManager());
            // No lifetime manager is given here, so Unity's default transient behaviour creates a
            // new program service on each resolve.
            unityContainer.RegisterType(typeof(MotorProgram.Infrastructure.Interfaces.BusinessLogic.IMotorProgramService),
                                        typeof(MotorProgramService<UserMemory, SecondaryUserMemory>));
        }

        private void HandelCommunications()
        {
            // PublisherThread runs these handlers synchronously on the thread that publishes the
            // event.
            _communicationService.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>(OnProgramSaved, ThreadOption.PublisherThread);
            _communicationService.SubscribeToEvent<ProgramMovedEvent, ProgramMovedEventArgs>(OnProgramMoved, ThreadOption.PublisherThread);
            _communicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(HandelApplicationPanelVisibilityChanged);
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        private void OnProgramSaved(ProgramSavedEventArgs args)
        {
            UpdateApplicationsList(args.ProgramInformation);
        }

        /// <summary>
        /// Finds the motor whose type matches the program's application, then creates a new
        /// application entry or merges the program into an existing entry with the same name.
        /// </summary>
        private void UpdateApplicationsList(MotorProgramInformation programInformation)
        {
            MotorApplicationInformation application;
            // SingleOrDefault throws if two registered motors share a type identifier; if no motor
            // matches, the save is ignored.
            var motor = _sharedVariablesService.RegisteredMotors.SingleOrDefault(m => m.TypeIdentifier == programInformation.Application.MotorTypeId);

            if (motor == null)
                return;

            // Names are compared case-insensitively here, so a saved application named "Pump"
            // matches an existing "pump".
            if (!motor.Applications.Any(a => a.Name.ToLower().Equals(programInformation.Application.Name.ToLower())))
            {
                application = new MotorApplicationInformation
                {
                    Name = programInformation.Application.Name,
                    MotorType = motor,
                    MotorTypeId = motor.TypeIdentifier,
                    FilePath = programInformation.Application.FilePath,
                    Notes = programInformation.Application.Notes
                };

                // The program is added only when the helper accepts it, so a new application can
                // still be listed with zero programs.
                if (ApplicationsHelper.ProgramIsValid(_communicationService, application.MotorTypeId, application.FilePath, programInformation.Name))
                    application.Programs.Add(programInformation);

                // On this early return, programInformation keeps the Application object it arrived
                // with.
                if (!ApplicationsHelper.ApplicationIsValid(_communicationService, application.MotorTypeId, application))
                    return;

                // Repointing the program at the listed instance lets a later move event find it by
                // name and type.
                programInformation.Application = application;
                motor.Applications.Add(application);

                // An application belongs to one motor type, so the first other type holding the
                // same name loses it. This comparison is case-sensitive: an existing "pump" under
                // another type stays when "Pump" is added.
                foreach (var m in _sharedVariablesService.RegisteredMotors)
                {
                    if (m.TypeIdentifier == motor.TypeIdentifier)
                        continue;

                    // Found the application in another type so remove it from that type
                    if (m.Applications.Any(app => app.Name.Equals(application.Name)))
                    {
                        m.Applications.Remove(m.Applications.First(app => app.Name.Equals(application.Name)));
                        break;
                    }
                }
            }
            else
            {
                // Reuses the existing entry, so the program and the list share one application
                // object.
                application = motor.Applications.SingleOrDefault(a => a.Name.ToLower().Equals(programInformation.Application.Name.ToLower()));
                programInformation.Application = application;
                AddPRogramToExistingApplicationInTheList(application, programInformation);
            }
        }

        /// <summary>
        /// Adds a program to an application when no program with that name exists yet, compared
        /// case-insensitively. Otherwise it updates only the Status of the existing entry. A null
        /// application is ignored.
        /// </summary>
        private void AddPRogramToExistingApplicationInTheList(MotorApplicationInformation applicationInformation, MotorProgramInformation programInformation)
        {
            if (applicationInformation == null)
                return;

            if (!applicationInformation.Programs.Any(p => p.Name.ToLower().Equals(programInformation.Name.ToLower())))
            {
                if (ApplicationsHelper.ProgramIsValid(_communicationService, applicationInformation.MotorTypeId, applicationInformation.FilePath, programInformation.Name))
                    applicationInformation.Programs.Add(programInformation);

                // Refreshing the default collection view makes controls bound to RegisteredMotors
                // re-read it after the nested list changes.
                CollectionViewSource.GetDefaultView(_sharedVariablesService.RegisteredMotors).Refresh();
                return;
            }

            var program = applicationInformation.Programs.First(p => p.Name.ToLower().Equals(programInformation.Name.ToLower()));
            // For a program that is already listed, only Status is copied from the incoming
            // program; its other fields stay as they were.
            program.Status = programInformation.Status;
        }

        /// <summary>
        /// The event's program already names its target application, so its MotorTypeId picks the
        /// motor. The source application is found by SourceApplicationName within that same motor.
        /// </summary>
        private void OnProgramMoved(ProgramMovedEventArgs args)
        {
            var motor = _sharedVariablesService.RegisteredMotors.SingleOrDefault(m => m.TypeIdentifier == args.Program.Application.MotorTypeId);

            if (motor == null)
                return;

            var application = motor.Applications.SingleOrDefault(a => a.Name.ToLower().Equals(args.SourceApplicationName.ToLower()));
            // Program names are matched case-sensitively here, unlike the case-insensitive
            // matching in AddPRogramToExistingApplicationInTheList.
            var programInformation = application.Programs.SingleOrDefault(p => p.Name == args.Program.Name);

            application.Programs.Remove(programInformation);

            var targetApp = motor.Applications.SingleOrDefault(a => a.Name.ToLower().Equals(args.Program.Application.Name.ToLower()));
            args.Program.Application = targetApp;
            // If no target application matches, targetApp is null, so the program is removed from
            // the source but not added anywhere.
            AddPRogramToExistingApplicationInTheList(targetApp, args.Program);
        }

        private void HandelApplicationPanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            // Only state changes for the applications panel are handled; events for other view
            // types are ignored.
            if (args.ViewType == typeof(ApplicationsView))
            {
                if (args.IsClosed)
                {
                    ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", args.ViewType, true);
                    return;
                }

                // When the panel is reopened, the view is added to ContentRegion or, if it is
                // already there, activated.
                ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", args.ViewType);
            }
        }

        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            // Restoring defaults puts the panel back into ContentRegion or activates it, whatever
            // its earlier state was.
            NavigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(ApplicationsView));
        }

        private void CachAllApplicationFiles()
        {
            try
            {
                var corruptedApplicationFiles = new System.Collections.Generic.List<string>();
                // LoadAllApplications fills the list passed by ref with the names of files it
                // could not read, and continues with the remaining files.
                ServiceLocator.Current.GetInstance<IMotorTypesService>().LoadAllApplications(out corruptedApplicationFiles);
                if (corruptedApplicationFiles.Count > 0)
                {
                    foreach (var corruptedApplicationFile in corruptedApplicationFiles)
                    {
                        // Each corrupted file produces one warning with its name formatted into
                        // the resource message.
                        _logger.Warn(LogTypes.Log, Resource.LOGGING_MODULE_NAME, string.Format(Resource.Msg_CorruptedApplicationFile, corruptedApplicationFile), String.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so initialization still goes on to
                // register the views.
                _logger.Error(LogTypes.Log, Resource.LOGGING_MODULE_NAME, ex.Message, ex, String.Empty);
            }
        }
    }
}
