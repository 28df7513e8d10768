/*
 * Presents the motor types that support application creation and, for the chosen type, a list of
 * its non-archived programs headed by a "New Program" placeholder. Choosing a program loads either
 * default values or that program's stored configuration into the summary and graph view models,
 * then announces the loaded data. Those two view models are resolved by motor type name and cached
 * until the motor changes. Event subscriptions made in the constructor keep the program list in
 * step with renames, moves, saves, status changes, pastes and deletions elsewhere in the
 * application. Power-on events lock program selection, and analysis events update the shown
 * analysis text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Interfaces;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer;

namespace DorsaTra.ViewModels
{
    public class AnalyzerViewModel : DockablePaneViewModelBase, IMotorSelection
    {
        private readonly ICommunicationService _communicationService;
        private readonly INavigationService _navigationService;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IMotorProgramService _motorProgramService;
        private readonly IApplicationSettingsService _applicationSettingsService;

        /// <summary>
        /// Holds the selected program when a deletion event targets it, so it stays in the list
        /// until the next selection change, when CheckProgramFromDeletetion removes it. Only one
        /// pending entry is kept, and a later deletion of the selected program overwrites it.
        /// </summary>
        private MotorProgramInformation toBeDeleted;
        private readonly IHelpService _helpService;
        private readonly ICommManager _commManager;

        public AnalyzerViewModel(ICommunicationService communicationService, INavigationService navigationService,
            ISharedVariablesService sharedVariablesService, IConfigurationBusinessLogic configurationBusinessLogic,
            IMotorProgramService motorProgramService, IApplicationSettingsService applicationSettingsService, IHelpService helpService, ICommManager commManager)
        {
            _communicationService = communicationService;
            _navigationService = navigationService;
            _sharedVariablesService = sharedVariablesService;
            _motorProgramService = motorProgramService;
            _applicationSettingsService = applicationSettingsService;
            _commManager = commManager;
            _helpService = helpService;

            // Builds RegisteredMotors in the order of ApplicationCreationSupported, copying each
            // matching registered motor into a new MotorType. A supported type with no registered
            // motor of the same TypeIdentifier is skipped, and a type listed twice is added twice.
            foreach (var supported in sharedVariablesService.ApplicationCreationSupported)
            {
                var motor = sharedVariablesService.RegisteredMotors.FirstOrDefault(x => x.TypeIdentifier == (int)supported);
                if (motor != null)
                {
                    RegisteredMotors.Add(new MotorType()
                    {
                        Title = motor.Title,
                        Applications = motor.Applications,
                        TypeIdentifier = motor.TypeIdentifier,
                        IconPath = motor.IconPath
                    }
                    );
                }
            }

            // RegisteredMotors must hold at least one entry, or this indexing throws. Running the
            // SelectedMotor setter here also fills the program list, selects the placeholder and
            // publishes the motor-changed event.
            SelectedMotor = RegisteredMotors[0];
            ProgramSummaryViewModelBase.LoadDefaultValues();
            FillProgramList();
            // After FillProgramList, index 0 is always the "New Program" placeholder, so the pane
            // opens on default values.
            SelectedProgram = MotorProgramInformations[0];

            // The command's CanExecute depends on IsPowerOn, so this refreshes any control bound
            // to it after the initial state is set.
            SelectedProgramChangedCommand.RaiseCanExecuteChanged();

            // This text is shown until a PerformProgramAnalysisEvent supplies an analysis, and it
            // is restored on every motor or program change.
            ProgramAnalysis = "Power is OFF";

            communicationService.SubscribeToEvent<PerformProgramAnalysisEvent, PerformProgramAnalysisEventArgs>((args) =>
            {
                ProgramAnalysis = args.ProgramAnalysis;
            });

            communicationService.SubscribeToEvent<ProgramRenamedEvent, ProgramRenamedEventArgs>((a) =>
            {
                // A program matches only when both its application name and its program name equal
                // the event's source values. Only the first match is renamed.
                var toRename = MotorProgramInformations.Where(pro => pro.Application.Name == a.SourceApplicationName && pro.Name == a.Program.Name);
                if (toRename.Any())
                    toRename.First().Name = a.NewProgramName;
            });

            communicationService.SubscribeToEvent<ApplicationRenamedEvent, ApplicationRenamedEventArgs>((a) =>
            {
                // Every listed program of the renamed application receives the new application
                // object. The collection itself is not changed, so the lazy query can be
                // enumerated while the items are updated.
                var toChange = MotorProgramInformations.Where(pro => pro.Application.Name == a.SourceApplicationName);

                if (toChange.Any())
                {
                    foreach (var program in toChange)
                    {
                        program.Application = a.MotorApplication;
                    }
                }
            });

            _communicationService.SubscribeToEvent<ApplicationListItemDeletedEvent, ApplicationListItemDeletedEventArgs>((a) =>
            {
                // An empty ProgramName means a whole application was deleted. Otherwise only the
                // single named program is affected.
                if (string.IsNullOrEmpty(a.ProgramName))
                {
                    // When the selected program belongs to the deleted application, its sibling
                    // programs are removed now, but the selected entry stays until the next
                    // selection change removes it. This keeps the current selection present in the
                    // list.
                    if (SelectedProgram != null && SelectedProgram.Application.Name == a.ApplicationName)
                    {
                        var applicationMotorPrograms = MotorProgramInformations.Where(pro => pro.Application.Name == a.ApplicationName);

                        if (applicationMotorPrograms.Any(x => x != null && x.Application != null))
                        {
                            // The lazy query is copied first because removing items while
                            // enumerating it would change the underlying ObservableCollection
                            // during enumeration and throw.
                            var itemsToDelete = applicationMotorPrograms.ToList();
                            foreach (var motorProgramInformation in itemsToDelete)
                            {
                                if (SelectedProgram != motorProgramInformation)
                                {
                                    MotorProgramInformations.Remove(motorProgramInformation);
                                }
                            }
                        }

                        toBeDeleted = SelectedProgram;
                        return;
                    }

                    var applicationPrograms = MotorProgramInformations.Where(pro => pro.Application.Name == a.ApplicationName);

                    if (applicationPrograms.Any(x => x != null && x.Application != null))
                    {
                        var itemsToDelete = applicationPrograms.ToList();
                        foreach (var motorProgramInformation in itemsToDelete)
                        {
                            MotorProgramInformations.Remove(motorProgramInformation);
                        }
                    }
                }
                else
                {
                    // Deleting the selected program itself is deferred in the same way as deleting
                    // its whole application.
                    if (SelectedProgram != null && SelectedProgram.Application.Name == a.ApplicationName && SelectedProgram.Name == a.ProgramName)
                    {
                        toBeDeleted = SelectedProgram;
                        return;
                    }

                    var progToDelete = MotorProgramInformations.Where(pro => pro.Application.Name == a.ApplicationName && pro.Name == a.ProgramName);

                    if (progToDelete.Any(x => x != null && x.Application != null))
                    {
                        var itemsToDelete = progToDelete.ToList();
                        foreach (var motorProgramInformation in itemsToDelete)
                        {
                            MotorProgramInformations.Remove(motorProgramInformation);
                        }
                    }
                }
            });

            _communicationService.SubscribeToEvent<DevUnitAnalyzerDataReadedEvent>((a) =>
            {
                // Refreshes the summary from the shared model after new data has been read,
                // without touching the program list.
                ProgramSummaryViewModelBase.UpdateDataFromSharedModel();
            });

            _communicationService.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>((arg) =>
            {
                // A saved program is added only when it belongs to the selected motor type, is not
                // archived and is not already listed under the same program and application name.
                // For example, saving "P1" in application "A" twice adds one entry. An entry
                // already present is left unchanged.
                if (arg.ProgramInformation.Application.MotorTypeId == SelectedMotor.TypeIdentifier &&
                    arg.ProgramInformation.Status != MotorProgramPublicationStatus.Archived &&
                    !MotorProgramInformations.Where(prog => prog.Name == arg.ProgramInformation.Name &&
                    prog.Application.Name == arg.ProgramInformation.Application.Name).Any())
                    MotorProgramInformations.Add(new MotorProgramInformation() { Name = arg.ProgramInformation.Name, Application = arg.ProgramInformation.Application });
            });
            _communicationService.SubscribeToEvent<DevelopmentUnitAndAnalyzerClosedEvent>((arg) => 
            {
                // Resets the selection to the "New Program" placeholder at index 0 when the
                // development unit and analyzer closes.
                SelectedProgram = MotorProgramInformations[0];
            });

            _communicationService.SubscribeToEvent<DevelopmentUnitAndAnalyzerPowerOnEvent, DevelopmentUnitAndAnalyzerPowerOnEventArgs>((arg) =>
            {
                IsPowerOn = arg.IsPowerOn;
                // Re-evaluating CanExecute here disables program changes while power is on and
                // enables them again when it goes off.
                SelectedProgramChangedCommand.RaiseCanExecuteChanged();
            });

            _communicationService.SubscribeToEvent<OperatingModeChangedEvent, OperatingModeChangedEventArgs>((arg) =>
            {
                ProgramSummaryViewModelBase.SetOperatingMode(arg.OperatingMode);
            });

            _communicationService.SubscribeToEvent<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(arg =>
            {
                // Removes the program on a change to archived when it belongs to the selected motor
                // type, deferring removal of the selected entry. Otherwise adds it when not yet listed.
                if (arg.ProgramInformation.Application.MotorTypeId == SelectedMotor.TypeIdentifier &&
                    arg.ProgramInformation.Status == MotorProgramPublicationStatus.Archived)
                {
                    foreach (var archivedProgram in MotorProgramInformations.Where(prog => prog.Name == arg.ProgramInformation.Name &&
                            prog.Application.Name == arg.ProgramInformation.Application.Name).ToList())
                    {
                        if (archivedProgram == SelectedProgram)
                            toBeDeleted = archivedProgram;
                        else
                            MotorProgramInformations.Remove(archivedProgram);
                    }
                }
                else if (arg.ProgramInformation.Application.MotorTypeId == SelectedMotor.TypeIdentifier &&
                    !MotorProgramInformations.Where(prog => prog.Name == arg.ProgramInformation.Name &&
                            prog.Application.Name == arg.ProgramInformation.Application.Name).Any())
                {
                    MotorProgramInformations.Add(new MotorProgramInformation() { Name = arg.ProgramInformation.Name, Application = arg.ProgramInformation.Application });
                }
            });

            _communicationService.SubscribeToEvent<PastApplicationListItemEvent, PastApplicationListItemEventArgs>(arg =>
            {
                // Pasted programs are appended without a duplicate check, so a program already
                // listed under the same names gets a second entry. Archived programs are skipped.
                if (arg.MotorApplicationInformation.MotorTypeId == SelectedMotor.TypeIdentifier)
                {
                    foreach (var motorProgramInformation in arg.MotorApplicationInformation.Programs)
                    {
                        if (motorProgramInformation.Status != MotorProgramPublicationStatus.Archived)
                            MotorProgramInformations.Add(new MotorProgramInformation() { Name = motorProgramInformation.Name, Application = motorProgramInformation.Application });
                    }
                }
            });
            _communicationService.SubscribeToEvent<ProgramMovedEvent, ProgramMovedEventArgs>((arg) =>
            {
                // A moved program keeps its entry and only takes the target application, matched
                // by program name and source application name. Moves of archived programs or of
                // other motor types are ignored.
                if (arg.Program.Application.MotorTypeId == SelectedMotor.TypeIdentifier && arg.Program.Status != MotorProgramPublicationStatus.Archived)
                {
                    var progToReplace = MotorProgramInformations.Where(prog => prog.Name == arg.Program.Name && prog.Application.Name == arg.SourceApplicationName);

                    if (progToReplace.Any())
                    {
                        foreach (var motorProgramInformation in progToReplace.ToList())
                        {
                            motorProgramInformation.Application = arg.Program.Application;
                        }
                    }
                }
            });
        }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
            }
        }
        /// <summary>
        /// The pane docks at the bottom, with inner position right. It can float but cannot be
        /// pinned or closed by the user.
        /// </summary>
        public override DockingState Position
        {
            get { return DockingState.Bottom; }

        }

        public override DockingInnerState? InnerDockPosition
        {
            get
            {
                return DockingInnerState.Right;
            }
        }
        public override string Header
        {
            get { return Modules.DevelopmentUnitAndAnalyzer.Presentation.Properties.Resources.Analyzer; }
        }

        public override string SerializationTag
        {
            get { return @"Analyzer"; }
        }

        public override bool CanFloat
        {
            get { return true; }
        }
        public override bool IsPinned
        {
            get { return false; }
        }
        public override bool CanUserClose
        {
            get { return false; }
        }
        public override bool CanUserPin
        {
            get
            {
                return false;
            }

        }
        public ObservableCollection<MotorType> RegisteredMotors
        {
            get { return _registeredMotors ?? (_registeredMotors = new ObservableCollection<MotorType>()); }

        }
        public MotorType SelectedMotor
        {
            get
            {
                return _selectedMotor;
            }

            set
            {
                // The order matters. The cached summary and graph view models are dropped so their
                // getters resolve instances for the new motor type. The list is then rebuilt and
                // the placeholder selected. After that, change notifications make bindings fetch
                // the new view models, and only then is the motor change published.
                ProgramAnalysis = "Power is OFF";
                SetProperty(ref _selectedMotor, value);
                _programSummaryViewModelBase = null;
                _programAnalysisGraphViewModel = null;
                FillProgramList();
                SelectedProgram = MotorProgramInformations[0];

                OnPropertyChanged(() => ProgramSummaryViewModelBase);
                OnPropertyChanged(() => ProgramAnalysisGraphViewModel);

                // The event carries the motor as its MotorTypeEnum name, the same key used to
                // resolve the per-motor view models.
                _communicationService.PublishEvent<DevUnitAnalyzerSelectedMotorChangedEvent, SelectedMotorChangedEventArgs>(
                                new SelectedMotorChangedEventArgs()
                                {
                                    Motor = SelectedMotor.MotorTypeEnum.ToString()
                                });
            }
        }


        public MotorProgramInformation SelectedProgram
        {
            get { return _SelectedProgram; }

            set { SetProperty(ref _SelectedProgram, value); }
        }

        // programs with the motor type corresponding to the selected motor
        public ObservableCollection<MotorProgramInformation> MotorProgramInformations
        {
            // Rebuilt by FillProgramList whenever the motor changes. Index 0 is always the
            // placeholder until something removes it.
            get { return _MotorProgramInformation ?? (_MotorProgramInformation = new ObservableCollection<MotorProgramInformation>()); }

        }

        public MetadataConfiguration MetadataConfigurations { get; set; }

        public bool IsPowerOn
        {
            get { return _isPowerOn; }

            set { SetProperty(ref _isPowerOn, value); }
        }

        public ProgramSummaryViewModelBase ProgramSummaryViewModelBase
        {
            get
            {
                // Resolves a named instance from the service locator, keyed by
                // SelectedMotor.MotorTypeEnum.ToString(). SelectedMotor must therefore be set
                // before first access. The instance is cached until the SelectedMotor setter
                // clears it.
                return _programSummaryViewModelBase ?? (_programSummaryViewModelBase = ServiceLocator.Current.GetInstance<ProgramSummaryViewModelBase>(SelectedMotor.MotorTypeEnum.ToString()));
            }
        }

        public string ProgramAnalysis
        {
            get { return _programAnalysis; }

            set { SetProperty(ref _programAnalysis, value); }
        }

        public ProgramAnalysisGraphViewModelBase ProgramAnalysisGraphViewModel
        {
            get
            {
                // Resolved and cached the same way as ProgramSummaryViewModelBase, so both always
                // belong to the same motor type.
                return _programAnalysisGraphViewModel ?? (_programAnalysisGraphViewModel = ServiceLocator.Current.GetInstance<ProgramAnalysisGraphViewModelBase>(SelectedMotor.MotorTypeEnum.ToString()));
            }
        }

        public Command SelectedProgramChangedCommand
        {
            get
            {
                // The command runs only while power is off. It first applies any deferred
                // deletion, then loads defaults for the placeholder or the stored configuration
                // for a real program. It shares the resulting model between the graph and summary
                // view models and publishes the summary values.
                return _selectedProgramChangedCommand ?? (_selectedProgramChangedCommand = new Command(() =>
                       {
                           ProgramAnalysis = "Power is OFF";
                           if (SelectedProgram != null)
                           {
                               CheckProgramFromDeletetion();
                               ProgramConfigurationModel model = null;
                               // Only an Id exactly equal to the string form of Guid.Empty counts
                               // as the placeholder. FillProgramList gives that Id only to "New
                               // Program".
                               if (SelectedProgram.Id == Guid.Empty.ToString())
                               {
                                   model = ProgramSummaryViewModelBase.LoadDefaultValues();
                               }

                               else
                               {
                                   model = ProgramSummaryViewModelBase.LoadProgramInformation(SelectedProgram.Application.Name, SelectedProgram.Name);
                               }
                               // A null model leaves both shared models with their previous
                               // configuration. The loaded event below is still published with the
                               // summary's current values.
                               if (model != null)
                               {
                                   ProgramAnalysisGraphViewModel.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = model;
                                   ProgramSummaryViewModelBase.DevelopmentUnitAndAnalyzerSharedModel.ProgramConfigurationModel = model;
                               }

                               _communicationService.PublishEvent<DevUnitAnalyzerDataLoadedEvent, DevUnitAnalyzerDataLoadedEventArgs>(
                            new DevUnitAnalyzerDataLoadedEventArgs()
                            {
                                HorsePower = ProgramSummaryViewModelBase.HorsePower,
                                OperatingMode = ProgramSummaryViewModelBase.OperatingMode,
                                Voltage = ProgramSummaryViewModelBase.Volts,
                                IsDefaultValuesLoaded = SelectedProgram.Id == Guid.Empty.ToString(),
                                ProductType = SelectedMotor.MotorTypeEnum,
                                Program = SelectedProgram
                            }
                            );

                               int status = 0;
                               _commManager.IsConnectedMotorChanged(out status);
                           }
                       },
                        () => !IsPowerOn));
            }
        }

        public ICommand LoadedCommand
        {
            get
            {
                return _LoadedCommand ?? (_LoadedCommand = new Command(() =>
                                                           {

                                                           }));
            }
        }

        public Command HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute)); }
            set { _helpCommand = value; }
        }

        public virtual void HelpCommandExecute()
        {
            // Opens the help service at the page whose address is read from the module's
            // resources. The method is virtual, so a derived view model can open a different page.
            _helpService.OpenHelp(Resource.DevUnitAnalysisHelpPageUrl);
        }

        public override void OnClose()
        {
            base.OnClose();
        }
        public override void OnRemoving()
        {
            base.OnRemoving();
        }

        #region Properties

        private ObservableCollection<MotorType> _registeredMotors = null;
        private MotorType _selectedMotor = null;
        private MotorProgramInformation _SelectedProgram = null;
        private ObservableCollection<MotorProgramInformation> _MotorProgramInformation = null;
        private bool _isPowerOn;
        private ProgramSummaryViewModelBase _programSummaryViewModelBase;
        private string _programAnalysis;
        private ProgramAnalysisGraphViewModelBase _programAnalysisGraphViewModel;

        private Command _selectedProgramChangedCommand;

        private ICommand _LoadedCommand;
        private Command _helpCommand;

        #endregion
        private void LoadDefaultValues()
        {

        }

        private void CheckProgramFromDeletetion()
        {
            // Matches the pending entry by application and program name, not by reference, and
            // removes only the first match. The pending value is cleared whether or not a match
            // was found.
            if (toBeDeleted != null)
            {
                var motorProgramInfo = MotorProgramInformations.Where(pro => pro.Application.Name == toBeDeleted.Application.Name
                      && pro.Name == toBeDeleted.Name);

                if (motorProgramInfo.Any(x => x != null && x.Application != null))
                {
                    var motorProgram = motorProgramInfo.First();
                    MotorProgramInformations.Remove(motorProgram);
                }

                toBeDeleted = null;
            }
        }

        private void FillProgramList()
        {
            // Clearing first means nothing from the previous motor survives, including entries
            // added by events.
            MotorProgramInformations.Clear();

            // The placeholder gets a new, non-null MotorApplicationInformation, so the handlers'
            // pro.Application.Name comparisons can read it without a null check.
            MotorProgramInformations.Add(new MotorProgramInformation() { Name = "New Program", Id = Guid.Empty.ToString(), Application = new MotorApplicationInformation() });

            foreach (MotorApplicationInformation motorApplicationInformation in SelectedMotor.Applications)
            {
                // Archived programs are excluded. For an application with programs "A" (archived)
                // and "B" (not archived), the list becomes "New Program", "B". Each entry is a new
                // object carrying only Name and Application.
                var motorPrograms = motorApplicationInformation.Programs
                                             .Where(p => p.Status != MotorProgramPublicationStatus.Archived);

                if (motorPrograms.Any())
                {
                    foreach (var motorProgram in motorPrograms.ToList())
                    {
                        MotorProgramInformations.Add(new MotorProgramInformation() { Name = motorProgram.Name, Application = motorProgram.Application });
                    }
                }
            }
        }
    }
}
