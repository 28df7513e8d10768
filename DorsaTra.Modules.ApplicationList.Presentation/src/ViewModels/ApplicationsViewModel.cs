/*
 * Backs a dockable tree panel of registered motor types, their applications and their programs,
 * and keeps that tree in step with a shared motor list and with events from other modules. Each
 * motor type in the shared list goes through UpdateRegisteredMotorsList. That method filters the
 * motor's preserved applications by licence and validity on a background task, then adds a
 * MotorTypeViewModel to the tree on the UI dispatcher. When the appearance settings hide deleted
 * or archived programs, those programs are moved out of the tree into two holding lists, and they
 * are put back when the settings show them again. Copy, paste, delete, email, expand, collapse,
 * filter, open and drag-move commands all act on the selected tree node. RaiseCanExecuteChanged
 * must be called after any change that can alter which of those commands are enabled.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Models;
using DorsaTra.Common;
using DorsaTra.Common.Interfaces;
using DorsaTra.Modules.ApplicationList.Infrastructure.Exceptions;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.ApplicationList.Presentation.Helpers;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.ApplicationList.Presentation.Properties;
using DorsaTra.Modules.ApplicationList.Resources;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
    /// <summary>
    /// Derives from DockablePaneViewModelBase; the overrides below fix the pane's docking side,
    /// header, serialization tag and its float, pin and close behaviour.
    /// </summary>
    public class ApplicationsViewModel : DockablePaneViewModelBase
    {

        #region private dep props

        private readonly ICommunicationService _communicationService;
        private readonly IMotorTypesService _motorTypesService;
        private readonly IAppLogger _logger;
        private readonly IMotorProgramService _motorProgramService;
        private readonly ISharedVariablesService _sharedVariableService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        /// <summary>
        /// Consulted for every preserved application in UpdateRegisteredMotorsList to decide which
        /// customers' applications may appear in the tree.
        /// </summary>
        private readonly ILicenseProvider _licenseProvider;
        /// <summary>
        /// Guards Dispose so the motor types service is disposed at most once, however many times
        /// Dispose is called.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Incremented on every folder change so that per-motor loads started before it do not add
        /// their nodes to the rebuilt tree.
        /// </summary>
        private int _treeLoadGeneration;
        /// <summary>
        /// Holds programs with Deleted status that RemoveDeletedProgramsFromTree took out of the
        /// tree while the setting hides them, so ChangeDeletedProgramsAppearanceAppearance can put
        /// them back later.
        /// </summary>
        private List<MotorProgramInformationViewModel> DeletedPrograms { get; set; }
        /// <summary>
        /// Holds programs with Archived status taken out of the tree by
        /// RemoveArchivedProgramsFromTree, for the same purpose as DeletedPrograms.
        /// </summary>
        private List<MotorProgramInformationViewModel> ArchivedPrograms { get; set; }
        private readonly IHelpService _helpService;
        protected readonly INavigationService _navigationService;

        #endregion

        #region Default Layout properties

        /// <summary>
        /// Applied in the constructor and again when panel defaults are restored, so the pane
        /// starts pinned and returns to pinned on a reset.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of type <see cref="ApplicationsViewModel" />
        /// </summary>
        public ApplicationsViewModel(
            ICommunicationService communicationService,
            ISharedVariablesService sharedVariablesService,
            IMotorTypesService motorTypesService,
            IAppLogger logger,
            IApplicationSettingsService applicationSettingsService,
            IMotorProgramService motorProgramService,
            IHelpService helpService,
            ILicenseProvider licenseProvider,
            INavigationService navigationService)
        {
            // Exceptions from the steps below, including the argument checks, go to the catch
            // blocks, which log them; every step after the failing one is skipped.
            try
            {
                if (communicationService == null)
                    throw new ArgumentNullException(nameof(communicationService));
                _communicationService = communicationService;

                if (motorTypesService == null)
                    throw new ArgumentNullException(nameof(motorTypesService));
                _motorTypesService = motorTypesService;

                if (sharedVariablesService == null)
                    throw new ArgumentNullException(nameof(sharedVariablesService));
                _sharedVariableService = sharedVariablesService;

                if (applicationSettingsService == null)
                    throw new ArgumentNullException(nameof(applicationSettingsService));
                _applicationSettingsService = applicationSettingsService;



                if (navigationService == null)
                    throw new ArgumentNullException(nameof(navigationService));
                _navigationService = navigationService;


                // The tree collection is created before HandleCommunications and
                // GetApplicationsOnLoad run, because both can lead to UpdateRegisteredMotorsList
                // adding nodes to it.
                _registeredMotors = new ObservableCollection<MotorTypeViewModel>();
                if (logger == null)
                    throw new ArgumentNullException(nameof(logger));
                _logger = logger;

                if (motorProgramService == null)
                    throw new ArgumentNullException(nameof(motorProgramService));
                _motorProgramService = motorProgramService;

                _licenseProvider = licenseProvider;

                if (helpService == null)
                    throw new ArgumentNullException(nameof(helpService));
                _helpService = helpService;

                IsPinned = DEFAULT_ISPINNED_STATE;

                // Both holding lists must exist before the subscriptions and the initial load,
                // because RemoveDeletedProgramsFromTree and RemoveArchivedProgramsFromTree append
                // to them.
                DeletedPrograms = new List<MotorProgramInformationViewModel>();
                ArchivedPrograms = new List<MotorProgramInformationViewModel>();

                // hook up communications
                HandleCommunications();

                // A folder change rebuilds the whole tree through OnApplicationFolderChanged.
                _communicationService.SubscribeToEvent<ApplicationFolderNameChangedEvent, CommunicationEventArgsBase>(
                    OnApplicationFolderChanged);

                // These are the choices IsIncludedInFilter switches on: All matches the name or
                // the notes, AppNames matches only the name, and AppNotes matches only the notes.
                FilterOptions = new ObservableCollection<FilterOption>
                {
                    new FilterOption(ApplicationsFilter.All),
                    new FilterOption(ApplicationsFilter.AppNames),
                    new FilterOption(ApplicationsFilter.AppNotes)
                };

                // Starts on the All option, so the first search looks in both names and notes.
                SelectedFilterOption = FilterOptions.First();

                // Builds the tree from the motors already in the shared list; each motor's node
                // appears later, once its background check finishes on the dispatcher.
                GetApplicationsOnLoad();

                // Subscribed after the initial load, so motors added to the shared list from now
                // on are loaded by RegisteredMotors_CollectionChanged, while motors already
                // present were handled by GetApplicationsOnLoad.
                _sharedVariableService.RegisteredMotors.CollectionChanged += RegisteredMotors_CollectionChanged;
            }
            catch (ApplicationListException ex)
            {
                _logger.Error(LogTypes.SystemLog, Resource.LOGGING_MODULE_NAME, Properties.Resources.Msg_LoadingApplicationsListError, ex);
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.SystemLog, Resource.LOGGING_MODULE_NAME, Properties.Resources.Msg_LoadingApplicationsListError, ex);
            }
        }

        #endregion
        #region event handlers and publishers
        /// <summary>
        /// This is the method called when an application folder path is changed
        /// </summary>
        /// <param name="args"></param>
        private void OnApplicationFolderChanged(CommunicationEventArgsBase args)
        {
            // Without a shared motor list there is nothing to rebuild, and the current tree and
            // loaded data are left untouched.
            if (_sharedVariableService.RegisteredMotors == null)
            {
                return;
            }

            // clear the registered motors viewmodel
            _treeLoadGeneration++;
            _registeredMotors.Clear();

            // clear the motor type service stored data
            _motorTypesService.ClearLoadedApplications();

            // attempt to reload the motor types service stored data
            List<string> invalidFolders;
            // Runs after both the tree and the service's loaded applications have been cleared, so
            // the per-motor rebuild below starts from an empty tree.
            _motorTypesService.LoadAllApplications(out invalidFolders);
            // Each motor is re-added asynchronously, so the tree fills in motor by motor as each
            // background check completes.
            foreach (MotorType motorType in _sharedVariableService.RegisteredMotors)
            {
                UpdateRegisteredMotorsList(motorType);
            }
        }

        private void RegisteredMotors_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Change notifications without new items, such as removals and resets, are ignored, so
            // nodes are never removed from the tree through this path.
            if (e.NewItems == null || e.NewItems.Count == 0)
            {
                return;
            }

            // Only the first of the new items is passed on, cast to MotorType.
            UpdateRegisteredMotorsList(e.NewItems[0] as MotorType);
        }

        private void Applications_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// When the setting is turned off, the holding list is reset and then refilled by
        /// RemoveDeletedProgramsFromTree. When it is turned on, each held program is added back to
        /// the first application in the tree whose name and motor type id match those of the
        /// program's own application.
        /// </summary>
        private void ChangeDeletedProgramsAppearanceAppearance(AppearanceShowProgramEventArgs args)
        {
            if (args.ShowDeletedProgramsInProgramsTree == false)
            {
                // The reset keeps programs from an earlier removal from being held twice.
                // RemoveDeletedProgramsFromTree reads the setting from the settings service, not
                // from args, so it only removes programs once that service already reports deleted
                // programs as hidden.
                DeletedPrograms = new List<MotorProgramInformationViewModel>();
                RemoveDeletedProgramsFromTree();
            }
            else
            {
                // The holding list is not cleared after programs are re-added, so they stay held;
                // the Contains check below is what stops a program from being added to an
                // application twice.
                foreach (MotorProgramInformationViewModel deletedProgram in DeletedPrograms)
                {

                    // Matches by application name and motor type id, so an application of the same
                    // name under another motor type does not receive the program.
                    MotorApplicationInformationViewModel correspondingApplicationToAddIn = RegisteredMotors.SelectMany(q => q.Applications)
                                                                                                  .Where(a => a.MotorApplication.Name == deletedProgram.Application.Name && a.MotorApplication.MotorTypeId == deletedProgram.Application.MotorTypeId)
                                                                                                  .ToList()
                                                                                                  .FirstOrDefault();

                    // Skips programs whose application is no longer in the tree, and programs that
                    // are already back in it.
                    if (correspondingApplicationToAddIn != null && !correspondingApplicationToAddIn.Programs.Contains(deletedProgram))
                    {
                        correspondingApplicationToAddIn.Programs.Add(deletedProgram);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ChangeDeletedProgramsAppearanceAppearance, using the archived setting,
        /// ArchivedPrograms and RemoveArchivedProgramsFromTree.
        /// </summary>
        private void ChangeArchivedProgramsAppearanceAppearance(AppearanceShowProgramEventArgs args)
        {
            if (args.ShowArchivedProgramsInProgramsTree == false)
            {
                ArchivedPrograms = new List<MotorProgramInformationViewModel>();
                RemoveArchivedProgramsFromTree();
            }
            else
            {
                foreach (MotorProgramInformationViewModel archivedProgram in ArchivedPrograms)
                {

                    MotorApplicationInformationViewModel correspondingApplicationToAddIn = RegisteredMotors.SelectMany(q => q.Applications)
                                                                                                  .Where(a => a.MotorApplication.Name == archivedProgram.Application.Name && a.MotorApplication.MotorTypeId == archivedProgram.Application.MotorTypeId)
                                                                                                  .ToList()
                                                                                                  .FirstOrDefault();

                    if (correspondingApplicationToAddIn != null && !correspondingApplicationToAddIn.Programs.Contains(archivedProgram))
                    {
                        correspondingApplicationToAddIn.Programs.Add(archivedProgram);
                    }
                }
            }
        }




        #endregion

        #region Overrides of PaneViewModelBase
        /// <summary>
        /// Gets the inner dock state of the Sub Menu <see cref="DockingInnerState" />
        /// </summary>
        public override DockingInnerState? InnerDockPosition => null;

        /// <summary>
        /// Gets the title of the current tool view model
        /// </summary>
        public override string Header => Properties.Resources.ApplicationListTitle;

        /// <summary>
        /// Gets the serialization tag.
        /// </summary>
        /// <value>The serialization tag.</value>
        public override string SerializationTag => "Applications";

        /// <summary>
        /// The user may float, close and pin the pane; because HideOnClose returns true, closing it
        /// hides it.
        /// </summary>
        public override bool CanFloat => true;

        public override bool CanUserClose => true;

        public override bool CanUserPin => true;

        public override float OrderIndex => 10.0f;
        #endregion

        #region public application bind properties

        private ObservableCollection<MotorTypeViewModel> _registeredMotors;

        /// <summary>
        /// This is the tree root that the view binds to. Replacing the whole collection
        /// re-evaluates command states, but nodes added through _registeredMotors do not trigger
        /// that refresh.
        /// </summary>
        public ObservableCollection<MotorTypeViewModel> RegisteredMotors
        {
            get
            {
                return _registeredMotors;
            }
            set
            {
                // Assigning the same instance returns early, so command states are not raised
                // again for nothing.
                if (_registeredMotors == value)
                {
                    return;
                }

                SetProperty(ref _registeredMotors, value);
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Get the position preference to the PaneViewModel,, right now all tools need to be docked to the left
        /// </summary>
        public override DockingState Position => DockingState.Left;

        private ITreeViewItem _selectedApplicationListItem;

        /// <summary>
        /// Every change of selection re-evaluates all command states, because each command's
        /// CanExecute depends on which kind of node is selected.
        /// </summary>
        public ITreeViewItem SelectedApplicationListItem
        {
            get
            {
                return _selectedApplicationListItem;
            }

            set
            {
                SetProperty(ref _selectedApplicationListItem, value);
                RaiseCanExecuteChanged();
            }
        }

        public object ItemInOrder;

        /// <summary>
        /// Publishes the model behind the selected node rather than its view model, so receivers
        /// get a MotorType, a MotorApplicationInformation or a MotorProgramInformation; when the
        /// selection is none of the three node types, nothing is published.
        /// </summary>
        private void PublishSelectedItemChanged()
        {
            var selectedItem = GetSelectedItem();
            object selectedObj = null;

            if (selectedItem is MotorTypeViewModel)
            {
                selectedObj = (selectedItem as MotorTypeViewModel).MotorType;
            }
            else if (selectedItem is MotorApplicationInformationViewModel)
            {
                selectedObj = (selectedItem as MotorApplicationInformationViewModel).MotorApplication;
            }
            else if (selectedItem is MotorProgramInformationViewModel)
            {
                selectedObj = (selectedItem as MotorProgramInformationViewModel).MotorProgram;
            }

            if (selectedObj != null)
            {
                _communicationService.PublishEvent<ApplicationListSelectedItemChangedEvent, ApplicationListSelectedItemChangedEventArgs>(
                    new ApplicationListSelectedItemChangedEventArgs(selectedObj));
            }
        }

        /// <summary>
        /// These three cast the same selected item to different node types, so at most one of them
        /// is non-null at a time; the commands use them to tell what kind of node is selected.
        /// </summary>
        public MotorTypeViewModel MotorEntityIfSelected => SelectedApplicationListItem as MotorTypeViewModel;

        public MotorApplicationInformationViewModel ApplicationEntityIfSelected => SelectedApplicationListItem as MotorApplicationInformationViewModel;

        public MotorProgramInformationViewModel ProgramEntityIfSelected => SelectedApplicationListItem as MotorProgramInformationViewModel;

        public ObservableCollection<MotorTypeViewModel> FilteredMotors
        {
            get { return _filteredMotors; }
            set
            {
                if (_filteredMotors == value)
                {
                    return;
                }

                SetProperty(ref _filteredMotors, value);
            }
        }

        private ObservableCollection<MotorTypeViewModel> _filteredMotors;

        public ObservableCollection<FilterOption> FilterOptions
        {
            get { return _filterOptions; }
            set
            {
                if (_filterOptions == value)
                {
                    return;
                }

                SetProperty(ref _filterOptions, value);
            }
        }

        private ObservableCollection<FilterOption> _filterOptions;

        /// <summary>
        /// Setting the option only stores it. IsIncludedInFilter reads it the next time the filter
        /// runs, which a FilterText change or FilterApplicationsCommand triggers.
        /// </summary>
        public FilterOption SelectedFilterOption
        {
            get { return _selectedFilterOption; }
            set
            {
                if (_selectedFilterOption == value)
                {
                    return;
                }

                SetProperty(ref _selectedFilterOption, value);
            }
        }

        private FilterOption _selectedFilterOption;

        /// <summary>
        /// Every change of the text immediately reapplies the filter to the application list of
        /// every motor type.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                SetProperty(ref _filterText, value);
                OnFilterApplicationsExecute();
            }
        }

        private string _filterText;

        public override bool HideOnClose
        {
            get
            {
                return true;
            }
        }


        #endregion

        #region Commands

        private Command _copyCommand;
        /// <summary>
        /// Gets and sets the command which executes when a copy is requested.
        /// </summary>
        public Command CopyCommand
        {
            get
            {
                // The command is created on first read and then cached; the setter can replace it.
                return this._copyCommand ?? (this._copyCommand = new Command(() =>
                {
                    // With an application selected, the application is copied; otherwise the
                    // CanExecute below only lets a program reach this point, so the program is
                    // copied.
                    var workItemType = ApplicationEntityIfSelected != null ? WorkItemType.MotorApplication : WorkItemType.MotorProgramConfiguration;
                    var copiedItem = ApplicationEntityIfSelected != null ? (ICopy)ApplicationEntityIfSelected.MotorApplication : ProgramEntityIfSelected.MotorProgram;
                    // Copying only records a CopiedWorkItem in the shared service; nothing is
                    // duplicated until PastCopiedApplicationOrProgram runs.
                    _sharedVariableService.CopiedWorkItem = new CopiedWorkItem
                    {
                        WorkItemType = workItemType,
                        CopiedItem = copiedItem
                    };

                    RaiseCanExecuteChanged();
                },
                () =>
                {
                    // Copy is enabled for an application or a program, never for a motor type or
                    // an empty selection.
                    if (SelectedApplicationListItem == null || MotorEntityIfSelected != null)
                        return false;

                    return true;
                }));
            }
            set
            {
                this._copyCommand = value;
            }
        }

        private Command _pastCommand;
        /// <summary>
        /// Gets and sets the command which executes when a paste is requested.
        /// </summary>
        public Command PastCommand
        {
            get
            {
                return this._pastCommand ?? (this._pastCommand = new Command(PastCopiedApplicationOrProgram,
                () =>
                {
                    // Paste needs a copied item whose kind fits the selected node: an application
                    // onto a motor type with the same TypeIdentifier, or a program onto an
                    // application with the same MotorTypeId. For example, an application copied
                    // with MotorTypeId 3 can be pasted only onto a motor type whose TypeIdentifier
                    // is 3.
                    var workItem = _sharedVariableService.CopiedWorkItem;
                    if (workItem == null)
                    {
                        return false;
                    }

                    // Uses an exact type comparison, so an instance of a subclass of either model
                    // never enables paste.
                    var copiedItem = workItem.CopiedItem.GetType();

                    if ((copiedItem == typeof(MotorApplicationInformation) &&
                        MotorEntityIfSelected != null &&
                        ((MotorApplicationInformation)workItem.CopiedItem).MotorTypeId == MotorEntityIfSelected.TypeIdentifier) ||
                        (copiedItem == typeof(MotorProgramInformation) &&
                        ApplicationEntityIfSelected != null &&
                        ((MotorProgramInformation)workItem.CopiedItem).Application.MotorTypeId == ApplicationEntityIfSelected.MotorTypeId))
                    {
                        return true;
                    }

                    return false;
                }));
            }
            set
            {
                this._pastCommand = value;
            }
        }

        /// <summary>
        /// This is the method called when a copied application gets pasted in the application list vm
        /// </summary>
        private void PastCopiedApplicationOrProgram()
        {
            // Relies on the paste CanExecute having held: an application paste needs a motor type
            // selected, and a program paste needs an application selected.
            MotorApplicationInformation pastedApplication;
            // we are trying to paste an application
            if (_sharedVariableService.CopiedWorkItem.WorkItemType == WorkItemType.MotorApplication)
            {
                // check if the paste was successful and returned an object
                if (_motorProgramService.PasteCopiedApplication(MotorEntityIfSelected.MotorType, out pastedApplication))
                {
                    if (pastedApplication != null)
                    {
                        // The programs are copied into an array and the collection is cleared;
                        // only the programs that ApplicationsHelper.ProgramIsValid accepts for the
                        // new application's motor type and file path are then added back.
                        var copiedItemPrograms = pastedApplication.Programs.ToArray();
                        pastedApplication.Programs.Clear();

                        var programsToValdiate = copiedItemPrograms.Where(item => ApplicationsHelper.ProgramIsValid(_communicationService, pastedApplication.MotorTypeId, pastedApplication.FilePath, item.Name));
                        foreach (var program in programsToValdiate)
                        {
                            pastedApplication.Programs.Add(program);
                        }

                        // The pasted application is added to the Applications list of the
                        // MotorType that the paste service attached to it.
                        pastedApplication.MotorType.Applications.Add(pastedApplication);
                    }
                }
            }
            else // we are trying to paste a program
            {
                // A program paste is handed to the service with the selected application as its
                // target.
                _motorProgramService.PasteCopiedProgram(ApplicationEntityIfSelected.MotorApplication);
            }

            // The copied item is cleared after either kind of paste, even when the application
            // paste returned false, so each copy can be pasted only once.
            _sharedVariableService.CopiedWorkItem = null;
            RaiseCanExecuteChanged();
        }

        private Command _emailApplicationItem;
        public Command EmailApplicationItem
        {
            get
            {
                return _emailApplicationItem ?? (_emailApplicationItem = new Command(EmailApplicationItemExecute,
                () =>
                {
                    // Email is offered only when an application is selected.
                    if (ApplicationEntityIfSelected == null)
                    {
                        return false;
                    }

                    return true;
                }));
            }
        }

        private Command _deleteApplicationListItem;
        public Command DeleteApplicationListItem
        {
            get
            {
                return _deleteApplicationListItem ?? (_deleteApplicationListItem = new Command(DeleteApplicationListItemExecute,
                () =>
                {
                    // Delete is offered for an application that still has at least one program not
                    // in Deleted status, or for a program that is not yet deleted. An application
                    // with no programs counts as fully deleted, because All returns true on an
                    // empty list.
                    if (MotorEntityIfSelected != null || (ApplicationEntityIfSelected == null && ProgramEntityIfSelected == null))
                    {
                        return false;
                    }

                    if (ApplicationEntityIfSelected != null)
                    {
                        if (ApplicationEntityIfSelected.Programs.All(p => p.Status == MotorProgramPublicationStatus.Deleted))
                        {
                            return false;
                        }
                    }

                    if (ProgramEntityIfSelected != null)
                    {
                        if (ProgramEntityIfSelected.Status == MotorProgramPublicationStatus.Deleted)
                        {
                            return false;
                        }
                    }

                    return true;
                }));
            }
            set
            {
                this._deleteApplicationListItem = value;
            }
        }

        /// <summary>
        /// Expand and collapse act on the selected node and its direct child applications, or on
        /// the whole tree when nothing is selected.
        /// </summary>
        private ICommand _expandTreeItemsCommand;
        public ICommand ExpandTreeItemsCommand
        {
            get { return _expandTreeItemsCommand ?? (_expandTreeItemsCommand = new Command(ExpandTreeItemsCommandExecute)); }
            set { _expandTreeItemsCommand = value; }
        }

        private ICommand _collapseTreeItemsCommand;
        public ICommand CollapseTreeItemsCommand
        {
            // Bound to ExpandTreeItemsExecute, which passes false and therefore collapses.
            get { return _collapseTreeItemsCommand ?? (_collapseTreeItemsCommand = new Command(ExpandTreeItemsExecute)); }
            set { _collapseTreeItemsCommand = value; }
        }

        private GenericCommand<object> _openProgramCommand;
        public GenericCommand<object> OpenProgramCommand
        {
            get
            {
                return _openProgramCommand ?? (_openProgramCommand = new GenericCommand<object>(OnOpenProgramCommandExecute));
            }
            set { _openProgramCommand = value; }
        }

        private ICommand _programMoveCommand;
        public ICommand ProgramMoveCommand
        {
            get
            {
                // The move command for drag and drop; OnProgramMoveCanExecute validates the
                // DragDropParameter for it.
                return _programMoveCommand ?? (_programMoveCommand = new GenericCommand<DragDropParameter>(OnProgramMoveExecute, OnProgramMoveCanExecute));
            }
            set { _programMoveCommand = value; }
        }

        private ICommand _filterApplicationsCommand;
        public ICommand FilterApplicationsCommand
        {
            get { return _filterApplicationsCommand ?? (_filterApplicationsCommand = new Command(OnFilterApplicationsExecute)); }
            set { _filterApplicationsCommand = value; }
        }

        private Command _helpCommand;
        public Command HelpCommand
        {
            get
            {
                return _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute));
            }
            set
            {
                _helpCommand = value;
            }
        }

        private Command _addNewCommand;
        public Command AddNewCommand
        {
            get { return _addNewCommand ?? (_addNewCommand = new Command(AddNewCommandExecute, AddNewCommandCanExecute)); }
            set { _addNewCommand = value; }
        }


        #endregion

        #region command state methods

        /// <summary>
        /// Performs the same per-motor load as a folder change, but without clearing the tree or
        /// reloading the service's data first.
        /// </summary>
        private void GetApplicationsOnLoad()
        {
            if (_sharedVariableService.RegisteredMotors == null)
            {
                return;
            }

            foreach (MotorType motorType in _sharedVariableService.RegisteredMotors)
            {
                UpdateRegisteredMotorsList(motorType);
            }
        }

        private void EmailApplicationItemExecute()
        {
            ApplicationEntityIfSelected.SendingEmail();
            EmailApplicationItem.RaiseCanExecuteChanged();
        }

        private void DeleteApplicationListItemExecute()
        {
            // At most one of these two runs, since only one cast of the selection can succeed;
            // each node's own DeleteCommand carries out the deletion.
            ApplicationEntityIfSelected?.DeleteCommand.Execute();
            ProgramEntityIfSelected?.DeleteCommand.Execute();

            DeleteApplicationListItem.RaiseCanExecuteChanged();
        }

        private void ExpandTreeItemsCommandExecute()
        {
            var selectedItem = GetSelectedItem();
            if (selectedItem != null)
            {
                ExpandOrCollapseTreeViewItem(selectedItem);
            }
            else
            {
                ExpandOrCollapseAll();
            }
        }

        private void ExpandTreeItemsExecute()
        {
            var selectedItem = GetSelectedItem();
            if (selectedItem != null)
            {
                ExpandOrCollapseTreeViewItem(selectedItem, false);
            }
            else
            {
                ExpandOrCollapseAll(false);
            }
        }

        /// <summary>
        /// Returns the selection only when it is one of the three tree node types, and null
        /// otherwise; the expand and collapse commands treat null as "act on the whole tree".
        /// </summary>
        private ITreeViewItem GetSelectedItem()
        {
            var motorType = (_selectedApplicationListItem as MotorTypeViewModel);
            if (motorType != null)
            {
                return motorType;
            }


            var motorApplication = (_selectedApplicationListItem as MotorApplicationInformationViewModel);
            if (motorApplication != null)
            {
                return motorApplication;
            }

            return (_selectedApplicationListItem as MotorProgramInformationViewModel);
        }

        private void ExpandOrCollapseAll(bool expand = true)
        {

            // Goes two levels deep, setting motor types and their applications; program nodes are
            // left as they are, as ExpandOrCollapseTreeViewItem also does.
            foreach (var motorType in RegisteredMotors)
            {
                motorType.IsExpanded = expand;
                foreach (var application in motorType.Applications)
                {
                    application.IsExpanded = expand;
                }
            }
        }

        private void ExpandOrCollapseTreeViewItem(ITreeViewItem treeViewItem, bool expand = true)
        {
            // Program nodes are left unchanged.
            if (treeViewItem is MotorProgramInformationViewModel)
            {
                return;
            }

            treeViewItem.IsExpanded = expand;

            // A motor type also sets every one of its applications, so expanding it opens two
            // levels at once.
            var motorType = treeViewItem as MotorTypeViewModel;
            if (motorType != null)
            {
                foreach (var application in motorType.Applications)
                {
                    application.IsExpanded = expand;
                }
            }
        }

        private bool AddNewCommandCanExecute()
        {
            var selectedItem = GetSelectedItem();
            // Enabled only for motor type and application nodes.
            return (selectedItem is MotorTypeViewModel) || (selectedItem is MotorApplicationInformationViewModel);
        }

        protected void AddNewCommandExecute()
        {
        }

        private void OnOpenProgramCommandExecute(object clickedItem)
        {
            // Only an exact MotorProgramInformationViewModel that is active gets opened; any other
            // item, including an inactive program, is ignored.
            if (clickedItem.GetType() != typeof(MotorProgramInformationViewModel))
            {
                return;
            }

            if (clickedItem is MotorProgramInformationViewModel && !((MotorProgramInformationViewModel)clickedItem).IsActive)
            {
                return;
            }

            var parameter = clickedItem as MotorProgramInformationViewModel;
            if (parameter != null)
            {
                // Opening is left to whichever module handles OpenProgramEvent; the event carries
                // the program model, not the view model.
                _communicationService.PublishEvent<OpenProgramEvent, OpenProgramEventArgs>(
                    new OpenProgramEventArgs
                    {
                        ProgramInformation = parameter.MotorProgram
                    });
            }

            return;
        }

        private void OnProgramMoveExecute(DragDropParameter parameter)
        {
            // Moves the program's data file through the service, then refreshes command states,
            // announces the move and logs success. Any failure is logged as critical, and in that
            // case no event is published.
            try
            {
                //move program data file
                _motorProgramService.MoveProgramData(parameter.DraggedProgramInformation.Name, parameter.DraggedProgramInformation.Application.Name, parameter.DestinationApplicationInformation.Name);

                RaiseCanExecuteChanged();
                // Published only after MoveProgramData returns, so listeners only hear about moves
                // the service has completed.
                PublishProgramMovedEvent(parameter);
                _logger.Log(LogTypes.SystemLog, LogLevels.Information, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.MoveProgramSuccessMessage, parameter.DraggedProgramInformation.Name, parameter.DestinationApplicationInformation.Name));
            }
            catch (Exception ex)
            {
                _logger.Log(LogTypes.SystemLog, LogLevels.Critical, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.MoveProgramErrorMessage, parameter.DraggedProgramInformation.Name, parameter.DestinationApplicationInformation.Name), ex);
            }
        }
        /// <summary>
        /// Raises the can execute event for the inherited commands.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Refreshes this pane's commands and also the matching commands on the selected node
            // view model, since those have their own CanExecute.
            EmailApplicationItem.RaiseCanExecuteChanged();
            DeleteApplicationListItem.RaiseCanExecuteChanged();

            if (ApplicationEntityIfSelected != null)
                ApplicationEntityIfSelected.DeleteCommand.RaiseCanExecuteChanged();
            if (ProgramEntityIfSelected != null)
                ProgramEntityIfSelected.DeleteCommand.RaiseCanExecuteChanged();
            // The paste and copy commands are refreshed only if they already exist, because
            // reading their properties would otherwise create them.
            _pastCommand?.RaiseCanExecuteChanged();
            if (ApplicationEntityIfSelected != null)
                ApplicationEntityIfSelected.PastCommand.RaiseCanExecuteChanged();
            if (MotorEntityIfSelected != null)
                MotorEntityIfSelected.PastCommand.RaiseCanExecuteChanged();
            _copyCommand?.RaiseCanExecuteChanged();
            if (ApplicationEntityIfSelected != null)
                ApplicationEntityIfSelected.CopyCommand.RaiseCanExecuteChanged();

            AddNewCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs its checks in order: same application, same motor type, name clash in the tree,
        /// name clash in the destination's data file, and finally a veto from other modules. The
        /// first check that fails returns false.
        /// </summary>
        private bool OnProgramMoveCanExecute(DragDropParameter parameter)
        {
            // check if current application is the same as dragged application
            if (parameter.DestinationApplicationInformation.Name.ToLower().Equals(parameter.DraggedProgramInformation.Application.Name.ToLower()))
            {
                // Dropping a program onto its own application, with names compared ignoring case,
                // is refused without logging.
                return false;
            }

            //check if dest application belongs to the same motor type as the source
            if (parameter.DraggedProgramInformation.Application.MotorTypeId != parameter.DestinationApplicationInformation.MotorTypeId)
            {
                // A move to an application of a different motor type is refused and logged.
                _logger.Log(LogTypes.SystemLog, LogLevels.Critical, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.MoveProgramValidateMotorTypeMessage, parameter.DraggedProgramInformation.Name, parameter.DestinationApplicationInformation.Name));
                return false;
            }

            //check if dest application has a program with the same name

            if (parameter.DestinationApplicationInformation.Programs.Any(p => p.Name.ToLower().Equals(parameter.DraggedProgramInformation.Name.ToLower())))
            {
                // Names are compared case-insensitively, so "Prog1" and "PROG1" count as a clash.
                _logger.Log(LogTypes.SystemLog, LogLevels.Critical, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.MoveProgramValidateProgramName, parameter.DraggedProgramInformation.Name, parameter.DestinationApplicationInformation.Name));
                return false;
            }

            // read data file from destination application and check if there is a program with the same name. Basically double check
            if (((ApplicationDataModelBase)_motorProgramService.GetApplicationData<ApplicationDataModel>(parameter.DestinationApplicationInformation.FilePath)).ProgramConfigurations.Any(p => ((ProgramConfigurationModelBase)p).Name.ToLower().Equals(parameter.DraggedProgramInformation.Name.ToLower())))
            {
                // Reads the destination's data file through the service on every evaluation; this
                // can differ from the tree, for example while deleted or archived programs are
                // taken out of it.
                _logger.Log(LogTypes.SystemLog, LogLevels.Critical, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.MoveProgramValidateProgramName, parameter.DraggedProgramInformation.Name, parameter.DestinationApplicationInformation.Name));
                return false;
            }

            // publish a validation event so that other modules can veto the move
            var eventArgs = new ProgramCanMoveValidationEventArgs(parameter.DraggedProgramInformation, parameter.DestinationApplicationInformation.Name);
            // Subscribers answer by setting CanMove on the shared args object, and the value is
            // read right after publishing, so only answers given during PublishEvent count.
            _communicationService.PublishEvent<ProgramCanMoveValidationEvent, ProgramCanMoveValidationEventArgs>(eventArgs);
            return eventArgs.CanMove;
        }

        /// <summary>
        /// Installs a new filter predicate on each motor type's default collection view; assigning
        /// Filter makes WPF re-evaluate that view, so the current text takes effect at once.
        /// </summary>
        private void OnFilterApplicationsExecute()
        {
            foreach (MotorTypeViewModel motorType in RegisteredMotors)
            {
                // Only each motor type's application list is filtered; motor type nodes and
                // program nodes are not hidden by this filter.
                CollectionViewSource.GetDefaultView(motorType.Applications).Filter = obj =>
                {
                    var motorApplication = obj as MotorApplicationInformationViewModel;
                    return IsIncludedInFilter(motorApplication.MotorApplication.Name, motorApplication.MotorApplication.Notes);
                };
            }
        }

        /// <summary>
        /// Performs a case-insensitive substring test. For the text "pump" with AppNames, an
        /// application named "MainPump" matches; with AppNotes, it matches only if its notes
        /// contain "pump". Null notes never match a notes search.
        /// </summary>
        private bool IsIncludedInFilter(string name, string notes)
        {
            // Empty or whitespace-only text shows every application.
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                return true;
            }

            switch (SelectedFilterOption.Option)
            {
                case ApplicationsFilter.All:
                    {
                        return name.ToLower().Contains(FilterText.ToLower()) || (notes != null && notes.ToLower().Contains(FilterText.ToLower()));
                    }
                case ApplicationsFilter.AppNames:
                    {
                        return name.ToLower().Contains(FilterText.ToLower());
                    }
                case ApplicationsFilter.AppNotes:
                    {
                        return notes != null && notes.ToLower().Contains(FilterText.ToLower());
                    }
                default:
                    {
                        return true;
                    }
            }
        }
        #endregion


        #region commands execute method

        protected void HelpCommandExecute()
        {
            // Opens this panel's help page through the help service.
            _helpService.OpenHelp(Resource.ApplicationListHelpPageUrl);
        }

        #endregion
        #region private methods

        /// <summary>
        /// Called once from the constructor. Handlers registered with ThreadOption.PublisherThread
        /// run on the thread that publishes the event.
        /// </summary>
        private void HandleCommunications()
        {
            // sub menu settigns changed events handling
            _communicationService.SubscribeToEvent<AppearanceShowDeletedProgramChangedEvent, AppearanceShowProgramEventArgs>(ChangeDeletedProgramsAppearanceAppearance);
            _communicationService.SubscribeToEvent<AppearanceShowArchivedProgramsChangedEvent, AppearanceShowProgramEventArgs>(ChangeArchivedProgramsAppearanceAppearance);

            // applications copy past handling
            _communicationService.SubscribeToEvent<CopyPastApplicationListItemEvent>((args) =>
            {
                RaiseCanExecuteChanged();
            }, ThreadOption.PublisherThread);

            // program saved event handling
            _communicationService.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>(OnProgramSaved, ThreadOption.PublisherThread);

            // navigation Handling
            _communicationService.SubscribeToEvent<ApplicationsNavigationStateEvent>(OnApplicationsNavigationStateEvent, ThreadOption.PublisherThread);

            // deleting handling
            _communicationService.SubscribeToEvent<ApplicationListItemDeletedEvent, ApplicationListItemDeletedEventArgs>(
                OnApplicationListItemDeletedEvent, ThreadOption.PublisherThread);

            _communicationService.SubscribeToEvent<ApplicationListItemArchivedEvent>(
                OnApplicationListItemArchivedEvent, ThreadOption.PublisherThread);

            // Restoring panel defaults only re-pins this pane.
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        private void OnProgramSaved(ProgramSavedEventArgs obj)
        {
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// After a deletion, programs that are now deleted are taken out of the tree if the setting
        /// hides them, and command states are refreshed because delete may no longer apply.
        /// </summary>
        private void OnApplicationListItemDeletedEvent(ApplicationListItemDeletedEventArgs args)
        {
            RemoveDeletedProgramsFromTree();
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// After archiving, archived programs are taken out of the tree if the setting hides them,
        /// and command states are refreshed.
        /// </summary>
        private void OnApplicationListItemArchivedEvent(CommunicationEventArgsBase args)
        {
            RemoveArchivedProgramsFromTree();
            RaiseCanExecuteChanged();
        }

        private void OnApplicationsNavigationStateEvent(CommunicationEventArgsBase args)
        {
        }

        /// <summary>
        /// Does nothing while deleted programs are shown. Otherwise it moves every program with
        /// Deleted status from the tree into DeletedPrograms, across all motor types and
        /// applications.
        /// </summary>
        private void RemoveDeletedProgramsFromTree()
        {
            if (_applicationSettingsService.Appearance.ShowDeletedProgramsInProgramsTree)
            {
                return;
            }

            foreach (MotorTypeViewModel motorType in RegisteredMotors)
            {
                foreach (MotorApplicationInformationViewModel motorApplication in motorType.Applications)
                {
                    // Materialized with ToList so that Programs is not modified while it is being
                    // enumerated.
                    var programsToDelete = motorApplication.Programs.Where(q => q.Status == MotorProgramPublicationStatus.Deleted).ToList();
                    DeletedPrograms.AddRange(programsToDelete);

                    for (var i = programsToDelete.Count - 1; i >= 0; i--)
                    {
                        motorApplication.Programs.Remove(programsToDelete[i]);
                    }
                }
            }
        }

        private void RemoveArchivedProgramsFromTree()
        {
            // Works like RemoveDeletedProgramsFromTree, but for Archived status and
            // ArchivedPrograms.
            if (_applicationSettingsService.Appearance.ShowArchivedProgramsInProgramsTree)
            {
                return;
            }

            foreach (MotorTypeViewModel motorType in RegisteredMotors)
            {
                foreach (MotorApplicationInformationViewModel motorApplication in motorType.Applications)
                {
                    var programsToArchive = motorApplication.Programs.Where(q => q.Status == MotorProgramPublicationStatus.Archived).ToList();
                    ArchivedPrograms.AddRange(programsToArchive);

                    for (var i = programsToArchive.Count - 1; i >= 0; i--)
                    {
                        motorApplication.Programs.Remove(programsToArchive[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the motor's preserved applications on a background task. Then, on the UI
        /// dispatcher, it replaces the motor model's application list, appends a new node to the
        /// tree, selects the first motor type, and hides deleted and archived programs as the
        /// settings require. Only GetPreservedApplications and starting the task run inside the
        /// try; the continuation runs even if the background loop throws, and it then adds whatever
        /// applications had passed so far.
        /// </summary>
        private void UpdateRegisteredMotorsList(MotorType motor)
        {
            try
            {
                var loadGeneration = _treeLoadGeneration;
                Stopwatch sw = new Stopwatch();
                var preservedApplications = _motorTypesService.GetPreservedApplications(motor);
                var validApplications = new List<MotorApplicationInformation>();
                sw.Start();
                Task tasc = Task.Factory.StartNew(() =>
                {
                    // An application is kept when the licence is for internal use, when its
                    // Customer equals the licence's customer name exactly, or when its lowercased
                    // Customer appears among the alternative names; it must then also pass
                    // ApplicationsHelper.ApplicationIsValid. For example, Customer "Abc" passes
                    // the alternative check only if the list holds "abc".
                    foreach (var application in preservedApplications)
                    {
                        // make sure checks for cusomters are done based on application file - motor file
                        if (_licenseProvider.IsInternalUse || application.Customer.Equals(_licenseProvider.CustomerName) ||
                            _licenseProvider.AlternativeCustomerNames.Contains(application.Customer.ToLower()))
                        {
                            if (ApplicationsHelper.ApplicationIsValid(_communicationService, application.MotorTypeId, application))
                            {
                                // validApplications is filled only by this task and is read in the
                                // continuation after the task ends.
                                validApplications.Add(application);
                            }
                        }
                    }

                }).ContinueWith(testc =>
                {
                    if (testc.Exception != null)
                    {
                        _logger.Error(LogTypes.SystemLog, Resource.LOGGING_MODULE_NAME, Properties.Resources.Msg_UpdatingApplicationsListError, testc.Exception);
                    }

                    // The model and tree collections are changed on the UI thread, because the
                    // view binds to them.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (loadGeneration != _treeLoadGeneration)
                        {
                            return;
                        }

                        // Replaces the list instead of merging into it, so the motor model ends up
                        // holding only the applications that passed the checks.
                        motor.Applications.Clear();
                        motor.Applications.AddRange(validApplications);

                        // add motor type view model
                        AddMotorType(motor);

                        // Each completed load selects the first motor type in the tree, which
                        // replaces whatever node was selected before.
                        SelectedApplicationListItem = RegisteredMotors.FirstOrDefault();

                        // Runs after the motor has been added, so its newly loaded programs are
                        // checked as well.
                        RemoveDeletedProgramsFromTree();
                        RemoveArchivedProgramsFromTree();
                    }));
                });
            }
            catch (Exception ex)
            {
                _logger.Error(LogTypes.SystemLog, Resource.LOGGING_MODULE_NAME, Properties.Resources.Msg_UpdatingApplicationsListError, ex);
            }
        }

        /// <summary>
        /// Gets a new MotorTypeViewModel from the service locator for each call and appends it;
        /// OnApplicationFolderChanged clears the tree before it reloads, so a rebuild does not
        /// repeat nodes.
        /// </summary>
        private MotorTypeViewModel AddMotorType(MotorType motor)
        {
            MotorTypeViewModel motorTypeViewModelItem = ServiceLocator.Current.GetInstance<MotorTypeViewModel>();
            motorTypeViewModelItem.MotorType = motor;

            _registeredMotors.Add(motorTypeViewModelItem);
            return motorTypeViewModelItem;
        }

        #endregion

        /// <summary>
        /// Disposes the motor types service only on explicit disposal and only once, then hands
        /// over to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_sharedVariableService?.RegisteredMotors != null)
                {
                    _sharedVariableService.RegisteredMotors.CollectionChanged -= RegisteredMotors_CollectionChanged;
                }

                _motorTypesService.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds fresh models instead of passing the dragged ones. The program keeps its id, name,
        /// status and part number, is stamped with the current Windows user and the local time, and
        /// points to a new application object for the destination. LastEdited joins the current
        /// culture's short date with a 24-hour HH:mm:ss time.
        /// </summary>
        private void PublishProgramMovedEvent(DragDropParameter parameter)
        {
            //create copy of program info
            var programInfo = new MotorProgramInformation
            {
                Id = parameter.DraggedProgramInformation.Id,
                Name = parameter.DraggedProgramInformation.Name,
                Status = parameter.DraggedProgramInformation.Status,
                EditedBy = Environment.UserName,
                LastEdited = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToString("HH:mm:ss"),
                PartNumber = parameter.DraggedProgramInformation.PartNumber
            };

            programInfo.Application = new MotorApplicationInformation
            {
                Name = parameter.DestinationApplicationInformation.Name,
                MotorTypeId = parameter.DestinationApplicationInformation.MotorTypeId,
                FilePath = parameter.DestinationApplicationInformation.FilePath
            };

            // SourceApplicationName is the only part of the event that identifies the old
            // location, because programInfo now points to the destination.
            var programMovedEventArgs = new ProgramMovedEventArgs
            {
                Program = programInfo,
                SourceApplicationName = parameter.DraggedProgramInformation.Application.Name
            };

            _communicationService.PublishEvent<ProgramMovedEvent, ProgramMovedEventArgs>(programMovedEventArgs);
        }

        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsPinned = DEFAULT_ISPINNED_STATE;
        }
    }
}
