/*
 * Backs one motor program editor tab. It holds the program model and coordinates its child view
 * models: application data, configuration, lab editor, factory and distributor label editors, and
 * the toolbar. Save validates the application data and persists it through the motor program
 * service. Read and write run on background tasks over either the serial box or NFC, and marshal
 * model changes back to the UI dispatcher. Dirty state from the children and from user memory GUID
 * changes flows up into IsDirty. IsDirty updates the tab header's asterisk and publishes events
 * through the communication service, which also delivers status, move and settings events back to
 * this tab.
 */
using System;
using DorsaTra.Modules.MotorProgram.Commands;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using DorsaTra.Shared.ReportingService.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using MELVAVEL.Shared.Communication.Nfc;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Modules.MotorProgram.Notifications;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Common;
using DorsaTra.Shared.HelpService.Interfaces;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    /// <summary>
    /// Tab view model for one motor program. It implements the data form and expandable contracts
    /// so the hosting shell can save, close and expand it.
    /// </summary>
    public class MotorProgramViewModel : DockableContentPaneViewModelBase, IDataForm, IExpandable
    {
        #region Services
        /// <summary>
        /// Event aggregator wrapper used both to publish this tab's state changes and to receive
        /// program status, move and settings events.
        /// </summary>
        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// Resolved per motor type, so save, read and write calls go to the implementation
        /// registered under that type's name.
        /// </summary>
        protected IMotorProgramService _motorProgramService;
        private readonly IApplicationSettingsServiceBase _settingsService;
        protected readonly IMiscellaneous Miscellaneous;
        /// <summary>
        /// Assigned again by the chaining constructor after the main constructor has already set
        /// it.
        /// </summary>
        protected readonly MotorType MotorType;
        protected readonly ISharedVariablesService _sharedVariablesService;
        protected readonly IAppLogger Logger;
        protected readonly IReportingService ReportingService;
        protected readonly IInteractivityService InteractivityService;
        private readonly IHelpService _helpService;
        protected readonly ILicenseProvider LicenseProvider;
        private readonly ICommManager _commManager;
        #endregion

        #region Fields
        /// <summary>
        /// One-shot veto flag read by CanWriteToMotor: a declined confirmation sets it false, and
        /// the next check consumes it and re-arms it to true.
        /// </summary>
        protected bool _canWriteToMotor = true;
        /// <summary>
        /// Same one-shot pattern as _canWriteToMotor, consumed by CanLoadToAldaza.
        /// </summary>
        protected bool _canLoadToAldaza = true;
        private bool _isExpanded;
        private string _header;
        private bool _showLabEditor;
        private bool _showFactoryLabel;
        private bool _isEditMode;
        private int _selectedDataSection;
        private bool _isRemoving;
        private MotorProgramModel _model;
        private MotorProgramToolBarViewModel _motorProgramToolBarViewModel;
        private LabEditorViewModel _labEditorViewModel;
        private LabelEditorViewModel _factoryLabelEditorViewModel;
        private LabelEditorViewModel _distributorLabelEditorViewModel;
        #endregion

        #region "events"
        #region "Motor Programs"
        /// <summary>
        /// Request to open this viewmodel in a new program tab with the provided userMemory. 
        /// </summary>
        public event Func<UserMemory, bool> RequestOpeningNewProgramView;
        #endregion
        #endregion

        #region Constructors
        public MotorProgramViewModel()
        {
        }

        /// <summary>
        /// Convenience constructor for a new, unsaved program. It has no model and resolves every
        /// dependency from the service locator. The motor program service is looked up by the name
        /// of the motor type enum value, so each motor type gets its own registered implementation.
        /// </summary>
        public MotorProgramViewModel(MotorType motorType)
            : this(null, ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IMotorProgramService>(motorType.MotorTypeEnum.ToString()),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                ServiceLocator.Current.GetInstance<IAppLogger>(),
                ServiceLocator.Current.GetInstance<IReportingService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(), motorType,
                ServiceLocator.Current.GetInstance<IHelpService>(), ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                ServiceLocator.Current.GetInstance<ICommManager>())
        {
            MotorType = motorType;
        }

        /// <summary>
        /// The form the family view models (EON+, 142RR) call: their model and motor type, every
        /// service resolved from the service locator as the convenience constructor above does.
        /// </summary>
        public MotorProgramViewModel(MotorProgramModel model, MotorType motorType, bool isEditMode = false, bool loadFromModel = false)
            : this(model, ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IMotorProgramService>(motorType.MotorTypeEnum.ToString()),
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<IMiscellaneous>(),
                ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                ServiceLocator.Current.GetInstance<IAppLogger>(),
                ServiceLocator.Current.GetInstance<IReportingService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(), motorType,
                ServiceLocator.Current.GetInstance<IHelpService>(), ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                ServiceLocator.Current.GetInstance<ICommManager>(), isEditMode, loadFromModel)
        {
        }

        /// <summary>
        /// Constructor for the MotorProgramViewModel
        /// </summary>
        /// <param name="model">Model.</param>
        /// <param name="isEditMode">If set to <c>true</c> this instance is in edit mode.</param>
        public MotorProgramViewModel(MotorProgramModel model, ICommunicationService communicationService,
                                    IMotorProgramService motorProgramService, IApplicationSettingsServiceBase settingsService,
                                    IMiscellaneous miscellaneous, ISharedVariablesService sharedVariablesService, IAppLogger logger,
                                    IReportingService reportingService, IInteractivityService interactivityService,
                                    MotorType motorType, IHelpService helpService, ILicenseProvider licenseProvider,
                                    ICommManager commManager, bool isEditMode = false, bool loadFromModel = false)
        {
            // Dependencies are stored first because the property setters called later in this
            // constructor (Model, MotorProgramToolBarViewModel, ShowLabEditor, IsEditMode) read
            // them.
            ReportingService = reportingService;
            InteractivityService = interactivityService;
            this._helpService = helpService;
            LicenseProvider = licenseProvider;
            MotorType = motorType;
            _sharedVariablesService = sharedVariablesService;
            _communicationService = communicationService;
            _motorProgramService = motorProgramService;
            _settingsService = settingsService;
            Miscellaneous = miscellaneous;
            Logger = logger;
            _commManager = commManager;
            // The proxy must exist before the toolbar view model is assigned, because the toolbar
            // setter copies the proxy's Save, SaveAs and WriteToMotor commands into the toolbar.
            CommandsProxy = new CommandsProxy();

            // Registering this tab's commands with the shared proxy lets a proxy-level command
            // reach the write, load and read handlers defined here.
            CommandsProxy.WriteToMotor.RegisterCommand(WriteToMotorCommand);
            CommandsProxy.LoadAldazaCommand.RegisterCommand(LoadAldazaCommand);
            CommandsProxy.ReadFromMotor.RegisterCommand(ReadFromMotorCommand);
            Model = model;
            // With no model, an empty application data view model is used. Otherwise the
            // application and program configuration are cast to their concrete model types for
            // editing.
            ApplicationDataViewModel = (model == null) ? new ApplicationDataViewModel() :
                                        new ApplicationDataViewModel(model.Application as ApplicationDataModel,
                                        model.ProgramConfiguration as ProgramConfigurationModel, communicationService);
            MotorProgramToolBarViewModel = new MotorProgramToolBarViewModel(_sharedVariablesService, settingsService, motorType.TypeIdentifier);
            // The lab editor is offered only when the license provider reports internal use.
            ShowLabEditor = LicenseProvider.IsInternalUse;
            ShowFactoryLabel = true;
            ShowDistributorLabel = true;
            MotorType = motorType;

            _sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
            ApplicationDataViewModel.PropertyChanged += ApplicationDataViewModel_PropertyChanged;

            // Detaching before attaching keeps exactly one GUID handler on the user memory even if
            // the same instance was already wired.
            ApplicationDataViewModel.ProgramModel.UserMemory.GuidValueChanged -= UserMemory_GuidValueChanged;
            ApplicationDataViewModel.ProgramModel.UserMemory.GuidValueChanged += UserMemory_GuidValueChanged;

            _communicationService.SubscribeToEvent<ProgramMovedEvent, ProgramMovedEventArgs>(HandleProgramMovedEvent);

            _communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(
                delegate { OnPropertyChanged("IsAldazaInterface"); });

            // IsEditMode is set after the application data and toolbar view models exist, because
            // its setter pushes the flag into both. When true, the setter also reads
            // Model.ProgramConfiguration.Name, so edit mode expects a model.
            IsEditMode = isEditMode;
            if (isEditMode)
            {
                // An opened, already saved program starts clean: the baseline for change tracking
                // is the state just loaded.
                ResetChangedTrackingState();
            }
            _communicationService.SubscribeToEvent<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(ProgramStatusChanged);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the configuration view model.
        /// </summary>
        /// <value>The configuration view model.</value>
        public virtual ConfigurationViewModelBase ConfigurationViewModel { get; set; }

        /// <summary>
        /// One-way expander: the setter ignores false, so bindings can only open it.
        /// SetExpanderValue is the path that can collapse it.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value == false) return;
                SetProperty(ref _isExpanded, true);
            }
        }

        /// <summary>
        /// Keeps the tab title's dirty marker in step with IsDirty. For example, with IsDirty true,
        /// "Pump A" becomes "Pump A*" and "Pump A*" is left alone. With IsDirty false, "Pump A**"
        /// is stripped to "Pump A". A null title is stored as is.
        /// </summary>
        public override string Header
        {
            get { return _header; }
            set
            {
                if (value == null)
                {
                    SetProperty(ref _header, value);
                    return;
                }
                if (IsDirty && !value.EndsWith("*"))
                {
                    value += "*";
                }
                else if (!IsDirty)
                {
                    // Removes every trailing asterisk, not just one, so repeated appends from
                    // earlier states are fully cleared.
                    while (value.EndsWith("*"))
                        value = value.Substring(0, value.Length - "*".Length);
                }
                SetProperty(ref _header, value);
            }
        }

        /// <summary>
        /// Constant tag under which the shell serializes this pane, the same for every program tab.
        /// </summary>
        public override string SerializationTag
        {
            get { return "Application"; }
        }

        /// <summary>
        /// Only activation publishes the navigation state event. Deactivation just updates the base
        /// flag.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
                if (value == false)
                    return;

                _communicationService.PublishEvent<ApplicationsNavigationStateEvent>();
            }
        }

        /// <summary>
        /// The equality check prevents re-publishing the properties panel visibility when the
        /// selection does not actually change.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;

                OnPropertyChanged("IsSelected");
                // Tab selection affects whether the label properties panel should be visible, so
                // the visibility event is recalculated.
                LabelEditorTabSelectionChanged();
            }
        }

        /// <summary>
        /// Showing the lab editor hands it the program's user memory, saved overrides and read-only
        /// state. Hiding it clears memory and overrides to null.
        /// </summary>
        public bool ShowLabEditor
        {
            get { return _showLabEditor; }
            set
            {
                SetProperty(ref _showLabEditor, value);
                if (LabEditorViewModel != null) LabEditorViewModel.UserMemory = value ? Model.ProgramConfiguration.UserMemory : null;
                if (LabEditorViewModel != null) LabEditorViewModel.SavedOverrides = value ? Model?.ProgramConfiguration?.Overrides : null;
                if (LabEditorViewModel != null) LabEditorViewModel.IsReadOnlyMode = IsReadOnlyMode;
            }
        }

        public bool ShowFactoryLabel
        {
            get { return _showFactoryLabel; }
            set { SetProperty(ref _showFactoryLabel, value); }
        }

        public bool ShowDistributorLabel { get; set; }

        public CommandsProxy CommandsProxy { get; set; }

        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is edit mode.
        /// </summary>
        /// <value><c>true</c> if this instance is edit mode; otherwise, <c>false</c>.</value>
        public virtual bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                ApplicationDataViewModel.IsEditMode = value;
                MotorProgramToolBarViewModel.IsEditMode = value;
                SetProperty(ref _isEditMode, value);
                if (!_isEditMode)
                {
                    ApplicationDataViewModel.ProgramModel.UserMemory.GUID_EE = Guid.NewGuid();
                }
                if (value)
                {
                    _header = string.IsNullOrEmpty(Model.ProgramConfiguration.Name) ?
                        string.Format(Resource.ReadFromMotor, _sharedVariablesService.ConnectedMotor.MotorName) : Model.ProgramConfiguration.Name;
                    OnPropertyChanged(()=>Header);
                }
            }
        }

        /// <summary>
        /// Enables Read From Motor. It is true whenever the connected motor object reports it is
        /// not busy.
        /// </summary>
        public bool MotorTypeConnected
        {
            get { return _sharedVariablesService.ConnectedMotor.IsBusy == false; }
        }

        /// <summary>
        /// Used by the view to offer the Aldaza load. A missing interface setting counts as not
        /// Aldaza.
        /// </summary>
        public bool IsAldazaInterface
        {
            get { return _settingsService.CommInterface != null && _settingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Aldaza; }
        }

        /// <summary>
        /// The SelectedDataSection for tracking the factory, distributor and lab editors
        /// </summary>
        public virtual int SelectedDataSection
        {
            get { return _selectedDataSection; }
            set
            {
                SetProperty(ref _selectedDataSection, value);
                LabelEditorTabSelectionChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is removing.
        /// </summary>
        /// <value><c>true</c> if this instance is removing; otherwise, <c>false</c>.</value>
        public bool IsRemoving
        {
            get { return _isRemoving; }
            set { SetProperty(ref _isRemoving, value); }
        }

        /// <summary>
        /// With no model, the null-conditional comparison yields false, so a new program is never
        /// in published mode.
        /// </summary>
        public bool IsPublishedMode
        {
            get { return Model?.ProgramConfiguration.PublicationStatus == MotorProgramPublicationStatus.Published; }
        }

        /// <summary>
        /// Published and Locked programs are both read-only. This decides which read dialog is
        /// shown and whether the lab editor accepts edits.
        /// </summary>
        public bool IsReadOnlyMode
        {
            get { return Model?.ProgramConfiguration.PublicationStatus == MotorProgramPublicationStatus.Published || Model?.ProgramConfiguration.PublicationStatus == MotorProgramPublicationStatus.Locked; }
        }

        /// <summary>
        /// Setting the flag reapplies the current Header so the asterisk appears or disappears. It
        /// then broadcasts the new state with the program and application names, so other views can
        /// match it to this program.
        /// </summary>
        public override bool IsDirty
        {
            get { return base.IsDirty; }
            set
            {
                base.IsDirty = value;
                Header = Header;
                var args = new ProgramIsDirtyEventArgs
                {
                    SourceProgramName = ApplicationDataViewModel.ProgramName,
                    SourceApplicationName = ApplicationDataViewModel.ApplicationName,
                    SourceIsDirty = value
                };
                _communicationService.PublishEvent<ProgramIsDirtyEvent, ProgramIsDirtyEventArgs>(args);
            }
        }
        
        /// <summary>
        /// Opposite default to IsAldazaInterface: with no interface setting, communication is
        /// treated as serial.
        /// </summary>
        protected bool IsSerialTypeInterface
        {
            get { return _settingsService.CommInterface == null || _settingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial; }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public MotorProgramModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                if (_model?.ProgramConfiguration?.Overrides != null && LabEditorViewModel != null)
                {
                    LabEditorViewModel.SavedOverrides = _model?.ProgramConfiguration?.Overrides;
                    LabEditorViewModel.IsReadOnlyMode = IsReadOnlyMode;
                }
            }
        }

        /// <summary>
        /// Gets or sets the application data view model.
        /// </summary>
        /// <value>The application data view model.</value>
        public ApplicationDataViewModel ApplicationDataViewModel { get; set; }

        /// <summary>
        /// Gets or sets the motor program tool bar view model.
        /// </summary>
        /// <value>The motor program tool bar view model.</value>
        public MotorProgramToolBarViewModel MotorProgramToolBarViewModel
        {
            get { return _motorProgramToolBarViewModel; }
            set
            {
                _motorProgramToolBarViewModel = value;
                if (_motorProgramToolBarViewModel != null)
                {
                    InitiateMotorProgramToolBarViewModel();
                }
            }
        }

        /// <summary>
        /// Gets or sets the lab editor view model.
        /// </summary>
        /// <value>The lab editor view model.</value>
        public LabEditorViewModel LabEditorViewModel
        {
            get { return _labEditorViewModel; }
            set
            {
                if (_labEditorViewModel != null) _labEditorViewModel.OnUserMemoryUpdating -= LabEditorViewModelOnOnUserMemoryUpdating;
                SetProperty(ref _labEditorViewModel, value);
                if (ShowLabEditor && _labEditorViewModel != null)
                {
                    LabEditorViewModel.UserMemory = Model.ProgramConfiguration.UserMemory;
                    LabEditorViewModel.SavedOverrides = Model?.ProgramConfiguration?.Overrides;
                    LabEditorViewModel.IsReadOnlyMode = IsReadOnlyMode;
                }

                if (_labEditorViewModel != null)
                {
                    _labEditorViewModel.OnUserMemoryUpdating -= LabEditorViewModelOnOnUserMemoryUpdating;
                }

                if (value == null) return;

                // Detach then attach, so assigning the same instance twice leaves a single
                // handler.
                value.OnUserMemoryUpdating -= LabEditorViewModelOnOnUserMemoryUpdating;
                value.OnUserMemoryUpdating += LabEditorViewModelOnOnUserMemoryUpdating;
            }
        }

        /// <summary>
        /// Gets or sets the factory label editor view model.
        /// </summary>
        /// <value>The factory label editor view model.</value>
        public LabelEditorViewModel FactoryLabelEditorViewModel
        {
            get { return _factoryLabelEditorViewModel; }
            set
            {
                _factoryLabelEditorViewModel = value;
                _factoryLabelEditorViewModel.PropertyChanged -= LabelEditorViewModelOnPropertyChanged;
                _factoryLabelEditorViewModel.PropertyChanged += LabelEditorViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the distributor label editor view model.
        /// </summary>
        /// <value>The distributor label editor view model.</value>
        public LabelEditorViewModel DistributorLabelEditorViewModel
        {
            get { return _distributorLabelEditorViewModel; }
            set
            {
                _distributorLabelEditorViewModel = value;
                _distributorLabelEditorViewModel.PropertyChanged -= LabelEditorViewModelOnPropertyChanged;
                _distributorLabelEditorViewModel.PropertyChanged += LabelEditorViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the report provider.
        /// </summary>
        /// <value>The report provider.</value>
        public Telerik.Reporting.ReportSource ReportSource { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Status broadcasts concern all programs, so only the one whose program name and
        /// application name both match exactly (case-sensitive) is applied. The new status is
        /// written to the three models that each keep a copy, and then read-only mode is refreshed.
        /// </summary>
        private void ProgramStatusChanged(ProgramChangeStatusEventArgs args)
        {
            if (args.ProgramInformation.Name != ApplicationDataViewModel.ProgramModel.Name ||
                args.ProgramInformation.Application.Name != ApplicationDataViewModel.ApplicationModel.Name) return;
            Model.ProgramConfiguration.PublicationStatus = args.ProgramInformation.Status;
            ApplicationDataViewModel.ProgramModel.PublicationStatus = args.ProgramInformation.Status;
            ConfigurationViewModel.Model.PublicationStatus = args.ProgramInformation.Status;
            LabEditorViewModel.IsReadOnlyMode = IsReadOnlyMode;
            OnPropertyChanged(() => IsReadOnlyMode);
            OnPropertyChanged(() => LabEditorViewModel.IsReadOnlyMode);
        }

        #region "Initialize Child ViewModels"

        /// <summary>
        /// The toolbar buttons execute the shared proxy commands rather than this tab's own command
        /// instances.
        /// </summary>
        private void InitiateMotorProgramToolBarViewModel()
        {
            MotorProgramToolBarViewModel.SaveCommand = CommandsProxy.Save;
            MotorProgramToolBarViewModel.SaveAsCommand = CommandsProxy.SaveAs;
            MotorProgramToolBarViewModel.WriteToMotorCommand = CommandsProxy.WriteToMotor;
            MotorProgramToolBarViewModel.ReadFromMotorCommand = CommandsProxy.ReadFromMotor;
            MotorProgramToolBarViewModel.LoadAldazaCommand = CommandsProxy.LoadAldazaCommand;
        }

        #endregion
        #region "Commands"
        private ICommand _compositSaveCommand;
        private ICommand _saveCommand;

        /// <summary>
        /// Runs the proxy's Save command instead of OnSave directly, so the save goes through
        /// whatever the proxy has registered.
        /// </summary>
        public ICommand CompositSaveCommand
        {
            get
            {
                return _compositSaveCommand ??
                       (_compositSaveCommand =
                        new Command(() => CommandsProxy.Save.Execute(null), CanSave));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                       (_saveCommand = new Command(OnSave, CanSave));
            }
            set { _saveCommand = value; }
        }

        private Command _readFromMotorCommand;
        /// <summary>
        /// Enablement follows MotorTypeConnected. ConnectedMotor_PropertyChanged raises
        /// CanExecuteChanged when the busy state or motor type identifier changes.
        /// </summary>
        public Command ReadFromMotorCommand
        {
            get
            {
                return _readFromMotorCommand ??
                       (_readFromMotorCommand = new Command(() => { OnReadFromMotor(); }, () => MotorTypeConnected));
            }
        }

        /// <summary>
        /// Recovery prompt callback handed to the read calls. The popup runs through the
        /// UI-operation helper, and the method returns whatever the callback has stored in the
        /// captured local.
        /// </summary>
        private DataRecoveryInfo GetDataRecoveryInfo()
        {
            DataRecoveryInfo info = null;
            ServiceLocator.Current.GetInstance<IMiscellaneous>().AsyncUIOperation((sender, e) =>
            {
                info = RaiseMotorRecoveryPopupView();
            }).Start();
            return info;
        }

        private ICommand _printCommand;
        public ICommand PrintCommand
        {
            get
            {
                return _printCommand ??
                       (_printCommand = new Command(OnPrint));
            }
            set { _printCommand = value; }
        }

        /// <summary>
        /// Save pipeline: copy the label diagrams into the program, validate, save the application,
        /// stamp and save the program, then publish and reset tracking. A validation or application
        /// save failure stops early, selects the application data tab and expands the pane so the
        /// user sees the problem.
        /// </summary>
        protected virtual void OnSave()
        {
            try
            {
                // Label editors hold their drawings as serialized diagram shapes, so the current
                // drawings are copied into the program before it is validated and saved.
                if (FactoryLabelEditorViewModel != null)
                {
                    ApplicationDataViewModel.ProgramModel.FactoryLabel = FactoryLabelEditorViewModel.SerializedDiagramShapes;
                }
                if (DistributorLabelEditorViewModel != null)
                {
                    ApplicationDataViewModel.ProgramModel.DistributorLabel = DistributorLabelEditorViewModel.SerializedDiagramShapes;
                }
                ApplicationDataViewModel.Validate();
                if (!ApplicationDataViewModel.IsValid)
                {
                    if (!ApplicationDataViewModel.IsSelected)
                    {
                        ApplicationDataViewModel.IsSelected = true;
                    }
                    IsExpanded = true;
                    return;
                }
                if (!_motorProgramService.SaveApplication(ApplicationDataViewModel.ApplicationModel))
                {
                    if(!ApplicationDataViewModel.IsSelected)
                    {
                        ApplicationDataViewModel.IsSelected = true;
                    }
                    IsExpanded = true;
                    return;
                }
                // Copying the user memory's GUID_EE into the program Guid marks this memory as
                // saved. OnWriteToMotor compares the two values to detect unsaved data.
                ApplicationDataViewModel.ProgramModel.LastEdited = DateTime.Now;
                ApplicationDataViewModel.ProgramModel.EditedBy = System.Environment.UserName;
                ApplicationDataViewModel.ProgramModel.Guid = ApplicationDataViewModel.ProgramModel.UserMemory.GUID_EE;
                bool saveSuccessful;
                // An already saved program is updated in place. A new one is added to the
                // application under its name.
                if (IsEditMode)
                {
                    saveSuccessful = _motorProgramService.SaveProgramData(ApplicationDataViewModel.ProgramModel,
                        ApplicationDataViewModel.ApplicationName);
                }
                else
                {
                    saveSuccessful = _motorProgramService.AddProgramData(ApplicationDataViewModel.ProgramModel,
                      ApplicationDataViewModel.ApplicationName);
                }
                if (!saveSuccessful) return;

                Logger.Log(LogTypes.Console, LogLevels.Info, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, string.Format(DorsaTra.Modules.MotorProgram.Properties.Resources.Msg_ApplicationSavedSuccessfully, ApplicationDataViewModel.ApplicationName), null);
                PublishProgramSavedEvent();
                // After the first successful add, the tab switches to edit mode, so the next save
                // updates rather than adds. The setter also retitles the tab from the program
                // name.
                if (!IsEditMode)
                {
                    IsEditMode = true;
                }
                if (LabEditorViewModel != null) LabEditorViewModel.SavedOverrides = Model?.ProgramConfiguration?.Overrides;
                if (LabEditorViewModel != null) LabEditorViewModel.IsReadOnlyMode = IsReadOnlyMode;
                // Change tracking is reset only after the program is stored, so a failed save
                // leaves the tab dirty.
                ApplicationDataViewModel.ProgramModel.ResetUserMemoryGuid();
                ResetChangedTrackingState();
            }
            catch (MotorProgramException exception)
            {
                Logger.Error(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
                return;
            }
            catch (Exception exception)
            {
                Logger.Error(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
                return;
            }
        }

        /// <summary>
        /// Save is always enabled. Validation happens inside OnSave instead.
        /// </summary>
        private bool CanSave()
        {
            return true;
        }
        #endregion

        #region "CommandsProxy"
        private ICommand _writeToMotorCommand;
        public ICommand WriteToMotorCommand
        {
            get { return _writeToMotorCommand ?? (_writeToMotorCommand = new Command(OnWriteToMotor, CanWriteToMotor)); }
            set { _writeToMotorCommand = value; }
        }

        private ICommand _loadAldazaCommand;
        public ICommand LoadAldazaCommand
        {
            get { return _loadAldazaCommand ?? (_loadAldazaCommand = new Command(OnLoadAldazaCommand, CanLoadToAldaza)); }
            set { _loadAldazaCommand = value; }
        }

        /// <summary>
        /// Updates the display.
        /// </summary>
        /// <param name="userMemory">The user memory.</param>
        /// <returns></returns>
        protected virtual UserMemory UpdateDisplay(UserMemory userMemory)
        {
            UserMemory updatedUserMemory = null;

            Miscellaneous.AsyncUIOperation((sender, e) =>
            {
                updatedUserMemory = ConfigurationViewModel.SyncUserMemory(userMemory);
                LabEditorViewModel.UserMemory = updatedUserMemory;
                updatedUserMemory.GuidValueChanged -= UserMemory_GuidValueChanged;
                updatedUserMemory.GuidValueChanged += UserMemory_GuidValueChanged;
                IsDirty = true;
            }).Start();
            return updatedUserMemory;
        }

        /// <summary>
        /// Runs the whole read off the UI thread. The notification id is passed by reference so the
        /// read routines can hide the notification and zero the id. The finally block then hides
        /// only a notification that is still showing, since 0 means none.
        /// </summary>
        protected virtual void OnReadFromMotor()
        {
            Task.Run(() =>
            {
                int notificationId = 0;

                try
                {
                    notificationId = InteractivityService.ShowNotification(DorsaTra.Common.CommonResource.Msg_CheckingMotorConnection);

                    if (IsSerialTypeInterface)
                    {
                        // The same interface choice as IsSerialTypeInterface, so a missing
                        // interface setting reads over the serial box.
                        ReadViaSerialBox(ref notificationId);
                    }
                    else
                    {
                        ReadViaNfc(ref notificationId);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorError);
                    Logger.Error(LogTypes.Debug, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
                }
                finally
                {
                    if (notificationId != 0)
                        InteractivityService.HideNotification(notificationId);
                }
            });
        }

        /// <summary>
        /// Extension points for derived tabs. The base versions accept everything: no confirmation
        /// prompt, every read memory counts as matching, and overwriting is always allowed.
        /// </summary>
        protected virtual bool ConfirmOpenInNewProgram()
        {
            return true;
        }

        protected virtual bool IsUserMemoryMatched(UserMemory userMemory)
        {
            return true;
        }

        protected virtual bool CanOverWriteOpenedMotor(UserMemory userMemory)
        {
            return true;
        }

        /// <summary>
        /// Sends the program's current user memory and configuration to the NFC device in the
        /// background. Only a Success code is logged as success; any other code shows an error
        /// dialog.
        /// </summary>
        protected virtual void OnLoadAldazaCommand()
        {
            Task.Run(() =>
            {
                if (_motorProgramService.LoadDataToNfcDevice(Model.ProgramConfiguration.UserMemory, (object)Model.ProgramConfiguration as ProgramConfigurationModel) == NfcCommManagerCodes.Success)
                {
                    Logger.Info(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, "The program data was loaded to Aldaza.");
                }
                else
                {
                    InteractivityService.ErrorDialog("Could not load program data to Aldaza.  Check the Output Window for additional details.", "Program Not Loaded");
                }
            });
        }

        /// <summary>
        /// Re-arms the veto flag, then asks for confirmation when anything is unsaved. Unsaved
        /// means the program Guid differs from the memory's GUID_EE (they are equal right after a
        /// save) or any of the tab, application data or configuration is dirty. Declining sets the
        /// flag false, so the CanWriteToMotor call below returns false and no write starts.
        /// </summary>
        protected virtual void OnWriteToMotor()
        {
            _canWriteToMotor = true;

            if (ApplicationDataViewModel.ProgramModel.Guid != ApplicationDataViewModel.ProgramModel.UserMemory.GUID_EE || IsDirty || ApplicationDataViewModel.IsDirty || ConfigurationViewModel.IsDirty)
            {
                _canWriteToMotor = InteractivityService.ConfirmationDialog(Resources.Msg_MotorProgramWriteNotSavedBody, Resources.Msg_MotorProgramWriteNotSavedHeader);
            }

            if (CanWriteToMotor())
            {
                Task.Run(() =>
                    {
                        var notificationId = 0;
                        try
                        {
                            notificationId = InteractivityService.ShowNotification(Resource.Msg_WritingToMotor);
                            var userMemory = Model.ProgramConfiguration.UserMemory;

                            MotorWriteCode writeCode = default(MotorWriteCode);
                            string errorString = string.Empty;
                            string errorMessageForUser = string.Empty;
                            bool success;
                            Guid serverProgramGuid = default(Guid);
                            UserMemory writtenUserMemory;
                            Func<Tuple<bool, string>> nfcWriteResult;

                            // The serial branch also fills errorString for logging. The NFC branch
                            // never assigns it, so NFC failures fall through to the generic
                            // failure message below.
                            if (_settingsService.CommInterface == null || _settingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Serial)
                            {
                                success = _motorProgramService.WriteToMotor(userMemory, CallRaiseMotorRecoveryPopupView, UpdateDisplay, Model.ProgramConfiguration as ProgramConfigurationModel, out errorString, out writeCode, out errorMessageForUser, out serverProgramGuid, out writtenUserMemory, false, true);
                            }
                            else
                            {
                                success = _motorProgramService.WriteToMotorNfc(userMemory, CallRaiseMotorRecoveryPopupView, UpdateDisplay, Model.ProgramConfiguration as ProgramConfigurationModel, null, null, out nfcWriteResult, out writeCode, out errorMessageForUser, out serverProgramGuid, out writtenUserMemory, true, false);
                            }
                            
                            if (success)
                            {
                                Logger.Info(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_WriteToMotorSuccess);
                            }
                            else if (writeCode == MotorWriteCode.Cancelled)
                            {
                                Logger.Log(LogTypes.Console, LogLevels.Debug, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_WriteToMotorAborted);
                            }
                            else
                            {
                                if (errorString.Length > 0)
                                {
                                    Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, errorString);
                                }
                                else
                                {
                                    Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, "Failed to write to the connected motor.");
                                }
                                InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_DataWriteFailure, DorsaTra.Common.CommonResource.Title_MotorWriteFailure);
                            }
                        }
                        catch (Exception exception)
                        {
                            Logger.Error(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, exception.Message, exception);
                        }
                        finally
                        {
                            // The null-conditional guards the finally block. A zero id reaches
                            // HideNotification when ShowNotification itself threw.
                            InteractivityService?.HideNotification(notificationId);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Returns false exactly once after a veto and resets the flag. For example, after a
        /// declined confirmation it returns false, and the next call returns true.
        /// </summary>
        protected virtual bool CanWriteToMotor()
        {
            if (_canWriteToMotor == false)
            {
                _canWriteToMotor = true;
                return false;
            }
            return true;
        }

        protected virtual bool CanLoadToAldaza()
        {
            if (_canLoadToAldaza == false)
            {
                _canLoadToAldaza = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the report for whatever ReportSource is currently assigned. Any reporting failure
        /// is reported to the user and logged instead of propagating.
        /// </summary>
        protected virtual void OnPrint()
        {
            try
            {
                ReportingService.ShowReport(ReportSource);
            }
            catch (Exception ex)
            {
                InteractivityService.ErrorDialog(Resources.Msg_PrintReportErrorBody,
                    Resources.Msg_PrintReportErrorHeader);
                Logger.Error(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resources.Msg_PrintReportErrorBody, ex);
            }
        }
        #endregion

        #region Help Command
        private Command _helpCommand;
        public Command HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new Command(HelpCommandExecute)); }
            set { _helpCommand = value; }
        }

        /// <summary>
        /// Picks the help page from the visible editor. The lab editor wins first, then either
        /// label editor, and otherwise the configuration page.
        /// </summary>
        protected virtual void HelpCommandExecute()
        {
            string helpPage;

            if (LabEditorViewModel.IsSelected)
            {
                helpPage = Resource.LabEditorHelpPageUrl;
            }
            else if (FactoryLabelEditorViewModel.IsSelected || DistributorLabelEditorViewModel.IsSelected)
            {
                helpPage = Resource.LabelEditorHelpPageUrl;
            }
            else
            {
                helpPage = Resource.ConfigurationHelpPageUrl;
            }
            _helpService.OpenHelp(helpPage);
        }
        #endregion // Help Command

        /// <summary>
        /// Recovery prompt callback passed to WriteToMotor and WriteToMotorNfc. It works like
        /// GetDataRecoveryInfo but goes through the injected Miscellaneous instance.
        /// </summary>
        protected DataRecoveryInfo CallRaiseMotorRecoveryPopupView()
        {
            DataRecoveryInfo info = null;
            Miscellaneous.AsyncUIOperation((sender, e) =>
            {
                info = RaiseMotorRecoveryPopupView();
            }).Start();
            return info;
        }

        /// <summary>
        /// Sets the base flag only. Unlike the IsDirty setter, it does not refresh the header
        /// asterisk or publish ProgramIsDirtyEvent.
        /// </summary>
        public void UpdateIsDirty(bool value)
        {
            base.IsDirty = value;
        }

        /// <summary>
        /// Children are reset before the base, so every view model in the tab shares the same clean
        /// baseline.
        /// </summary>
        public override void ResetChangedTrackingState()
        {
            ApplicationDataViewModel.ResetChangedTrackingState();
            FactoryLabelEditorViewModel?.ResetChangedTrackingState();
            DistributorLabelEditorViewModel?.ResetChangedTrackingState();
            base.ResetChangedTrackingState();
        }

        /// <summary>
        /// Publishes the program saved event.
        /// </summary>
        public void PublishProgramSavedEvent()
        {
            var programInfo = new MotorProgramInformation
            {
                Id = ApplicationDataViewModel.ProgramModel.Id,
                Name = ApplicationDataViewModel.ProgramName,
                Status = ApplicationDataViewModel.ProgramModel.PublicationStatus,
                EditedBy = ApplicationDataViewModel.ProgramModel.EditedBy,
                LastEdited = ApplicationDataViewModel.ProgramModel.LastEdited.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Notes = ApplicationDataViewModel.ProgramModel.Notes,
                PartNumber = ApplicationDataViewModel.ProgramModel.PartNumber,
                Application = new MotorApplicationInformation
                {
                    Name = ApplicationDataViewModel.ApplicationName,
                    MotorTypeId = ApplicationDataViewModel.ApplicationModel.MotorProductType,
                    FilePath =
                        System.IO.Path.Combine(_settingsService.FilePaths.ApplicationPath,
                            ApplicationDataViewModel.ApplicationName + ".MELVAVEL_Application"),
                    Notes = ApplicationDataViewModel.ApplicationNotes
                }
            };
            // The program is added to its own application's program list, so receivers can reach
            // it from either object.
            programInfo.Application.Programs.Add(programInfo);
            _communicationService.PublishEvent<ProgramSavedEvent, ProgramSavedEventArgs>(new ProgramSavedEventArgs() { ProgramInformation = programInfo });
        }

        /// <summary>
        /// Sets the expander value.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        public bool SetExpanderValue(bool value)
        {
            _isExpanded = value;
            OnPropertyChanged("IsExpanded");
            return true;
        }

        /// <summary>
        /// Tells the properties panel to change visibility, passing the negation of this tab's
        /// selection state. It then detaches from the shared connected motor, whose lifetime
        /// outlives this tab, and disposes the toolbar before base cleanup.
        /// </summary>
        public override void OnRemoving()
        {
            IsRemoving = true;
            _communicationService.PublishEvent<PropertiesVisibilityChangingEvent, PropertiesVisibilityChangingEventArgs>(
                new PropertiesVisibilityChangingEventArgs(!IsSelected));
            _sharedVariablesService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            MotorProgramToolBarViewModel.Dispose();
            base.OnRemoving();
        }

        /// <summary>
        /// Any GUID change on the watched user memory counts as an unsaved change.
        /// </summary>
        protected void UserMemory_GuidValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Shows the recovery window and returns the DataRecoveryInfo that the window leaves on the
        /// notification object.
        /// </summary>
        protected virtual DataRecoveryInfo RaiseMotorRecoveryPopupView()
        {
            MotorRecoveryNotification notification = new MotorRecoveryNotification{Title = Resource.Title_SerialNumberAndGroupNamePrompt };
            var viewModel = new MotorRecoveryRequestViewModel();
            InteractivityService.ShowRecoveryWindow(viewModel, notification);
            return notification.DataRecoveryInfo;
        }

        /// <summary>
        /// Serial read flow. First it checks the attached motor type, which may hand the read off
        /// to another motor type's view. Next it asks where the data should go, then reads into a
        /// fresh user memory. Finally it either overwrites this program or requests a new tab.
        /// </summary>
        protected virtual void ReadViaSerialBox(ref int notificationId)
        {
            int motorType;
            // The mismatch path runs only when the comm manager reports a change and the detected
            // type differs from the application's motor product type. A value of -1 means no motor
            // was detected.
            if (_commManager.IsConnectedMotorChanged(out motorType) && motorType != Model.Application.MotorProductType)
            {
                if (motorType == -1)
                {
                    Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_NoMotorConnected);
                    InteractivityService.ErrorDialog(Resource.Msg_NoMotorConnected, Resource.Msg_NoMotorConnectedTitle);
                    return;
                }

                InteractivityService.HideNotification(notificationId);
                var confirmRead = InteractivityService.ConfirmationDialog(Resources.ReadMotorProgramTypeMismatch, Resources.ReadFrom);
                if (confirmRead)
                {
                    // The read is handed to whichever view handles the detected motor type; this
                    // tab does not read.
                    _communicationService.PublishEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(
                        new ReadFromMotorEventArgs() { MotorTypeId = motorType });
                }
                return;
            }

            InteractivityService.HideNotification(notificationId);

            bool openInSameProgram, canceled;
            MotorReadCode readCode = default(MotorReadCode);

            // openInSameProgram ends up true when the read should open in a new tab and false when
            // it should overwrite this one. In read-only mode the create-new dialog result is used
            // as is. Otherwise answering yes to overwrite gives false. A null result from either
            // dialog means the user cancelled.
            if (IsReadOnlyMode)
            {
                var createNewProgram = InteractivityService.CreateNewApplicationDialog(Resources.CREATE_NEW_APPLICATION, Resources.ReadFrom);
                if (createNewProgram == null)
                {
                    return;
                }
                openInSameProgram = createNewProgram.Value;
            }
            else
            {
                var resCreateNewApplication = InteractivityService.ConfirmationDialogWithCancel(Resources.OVERWRITE_THE_EXISTING, Resources.ReadFrom);
                if (resCreateNewApplication == null)
                {
                    return;
                }
                openInSameProgram = !resCreateNewApplication.Value;
            }
            notificationId = 0;
            canceled = false;
            notificationId = InteractivityService.ShowNotification(Resource.MSG_READ_FROM_MOTOR);

            var userMemory = _motorProgramService.CreateUserMemory(null);

            // Reads into an empty memory created by the service. The recovery callback lets the
            // service prompt for recovery data during the read.
            var success = _motorProgramService.ReadFromMotor(userMemory, out readCode, false, true, GetDataRecoveryInfo);
            InteractivityService.HideNotification(notificationId);
            notificationId = 0;
            if (success)
            {
                var isUserMemoryMatched = IsUserMemoryMatched(userMemory);

                var updatingThisProgram = false;

                // In the base class every memory matches. An unmatched memory may still overwrite
                // this program when it is editable.
                if (!isUserMemoryMatched)
                {
                    updatingThisProgram = !IsReadOnlyMode;
                }
                
                if ((isUserMemoryMatched || updatingThisProgram) && openInSameProgram == false)
                {
                    // The read runs on a background task, so the model and child view models are
                    // replaced on the UI dispatcher. All three model copies receive the same
                    // memory object. The configuration is rebound and the lab editor reset, and
                    // everything is marked dirty so the read data has to be saved explicitly.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        ApplicationDataViewModel.ProgramModel.UserMemory = userMemory;
                        Model.ProgramConfiguration.UserMemory = userMemory;
                        ConfigurationViewModel.Model.UserMemory = userMemory;
                        ConfigurationViewModel.ReBindModel();
                        ConfigurationViewModel.IsDirty = true;
                        LabEditorViewModel.Reset();
                        LabEditorViewModel.UserMemory = userMemory;
                        LabEditorViewModel.WatchUpdate = true;
                        LabEditorViewModel.IsDirty = true;
                        IsDirty = true;
                    });
                    Logger.Info(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorSuccess);
                    return;
                }
                else
                {
                    // When overwriting is not possible, the ConfirmOpenInNewProgram hook decides
                    // whether to open a new tab instead. If it declines, the read counts as
                    // cancelled.
                    if (!openInSameProgram)
                    {
                        openInSameProgram = ConfirmOpenInNewProgram();
                    }
                    if (openInSameProgram)
                    {
                        // Without a subscriber to RequestOpeningNewProgramView, nothing opens and
                        // control falls through to the failure branch below.
                        if (RequestOpeningNewProgramView != null)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                RequestOpeningNewProgramView(userMemory);
                            });
                            return;
                        }
                    }
                    else
                        canceled = true;
                }
            }

            // Failed
            if (canceled || readCode == MotorReadCode.Cancelled)
            {
                Logger.Log(LogTypes.Console, LogLevels.Debug, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorAborted);
            }
            else
            {
                Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_DataReadFailureOutput);
                InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_DataReadFailure, DorsaTra.Common.CommonResource.Title_MotorReadFailure);
            }
        }

        /// <summary>
        /// NFC read flow. It follows the serial flow, but it detects the motor type through the
        /// program service and reports detection failures separately. A read failure always shows
        /// the error dialog, because the read code is not checked for cancellation.
        /// </summary>
        protected virtual void ReadViaNfc(ref int notificationId)
        {
            if (!_motorProgramService.DetermineConnectedMotorType(out int motorType))
            {
                InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.NfcCouldNotDetectMotorMsg, DorsaTra.Common.CommonResource.NfcMotorDetectionTitle);
                return;
            }

            // A detection that succeeds but returns -1 means an unrecognised motor is on the
            // reader.
            if (motorType == -1)
            {
                InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.NfcUnknownMotorTypeConnectedMsg, DorsaTra.Common.CommonResource.NfcMotorDetectionTitle);
                return;
            }

            InteractivityService.HideNotification(notificationId);
            notificationId = 0;

            if (motorType != Model.Application.MotorProductType)
            {
                var confirmRead = InteractivityService.ConfirmationDialog(Resources.ReadMotorProgramTypeMismatch, Resources.ReadFrom);
                if (confirmRead)
                {
                    _communicationService.PublishEvent<ReadFromMotorEvent, ReadFromMotorEventArgs>(
                        new ReadFromMotorEventArgs() { MotorTypeId = motorType });
                }
                return;
            }

            bool? openInSameProgram;
            if (IsReadOnlyMode)
            {
                openInSameProgram = InteractivityService.CreateNewApplicationDialog(Resources.CREATE_NEW_APPLICATION, Resources.ReadFrom);
                if (openInSameProgram == null)
                {
                    return;
                }
            }
            else
            {
                openInSameProgram = InteractivityService.ConfirmationDialogWithCancel(Resources.OVERWRITE_THE_EXISTING,
                    Resources.ReadFrom);
                if (openInSameProgram == null)
                {
                    return;
                }
                // Negating the dialog's yes-to-overwrite gives the same meaning as in the serial
                // flow: false overwrites this program, true opens a new tab. The null case has
                // already returned above.
                openInSameProgram = !openInSameProgram;
            }
            notificationId = InteractivityService.ShowNotification(Resource.MSG_READ_FROM_MOTOR);

            var userMemory = _motorProgramService.CreateUserMemory(null);
            if (!_motorProgramService.ReadFromMotorNfc(userMemory, out MotorReadCode readCode, false, GetDataRecoveryInfo))
            {
                Logger.Log(LogTypes.Console, LogLevels.Error, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, DorsaTra.Common.CommonResource.Msg_DataReadFailureOutput);
                InteractivityService.ErrorDialog(DorsaTra.Common.CommonResource.Msg_DataReadFailure, DorsaTra.Common.CommonResource.Title_MotorReadFailure);
                return;
            }

            // On the new-tab path the notification is left showing; the caller's finally block
            // hides it because the id is still non-zero.
            if (openInSameProgram == false)
            {
                InteractivityService.HideNotification(notificationId);
                notificationId = 0;

                Application.Current.Dispatcher.Invoke(delegate
                {
                    ApplicationDataViewModel.ProgramModel.UserMemory = userMemory;
                    Model.ProgramConfiguration.UserMemory = userMemory;
                    ConfigurationViewModel.Model.UserMemory = userMemory;
                    ConfigurationViewModel.ReBindModel();
                    ConfigurationViewModel.IsDirty = true;
                    LabEditorViewModel.Reset();
                    LabEditorViewModel.UserMemory = userMemory;
                    LabEditorViewModel.WatchUpdate = true;
                    LabEditorViewModel.IsDirty = true;
                    IsDirty = true;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The null-conditional invoke makes this a no-op when nothing is subscribed;
                    // the method still returns without logging.
                    RequestOpeningNewProgramView?.Invoke(userMemory);
                });
                return;
            }

            Logger.Info(LogTypes.Console, DorsaTra.Modules.MotorProgram.Properties.Resources.LOGGING_MODULE_NAME, Resource.Msg_ReadFromMotorSuccess);
        }

        /// <summary>
        /// The label properties panel should show only while this program tab is selected and one
        /// of its label editor tabs is active. The program name lets receivers tell which tab sent
        /// the event.
        /// </summary>
        protected virtual void LabelEditorTabSelectionChanged()
        {
            var isLabelEditorVisible = (FactoryLabelEditorViewModel != null && FactoryLabelEditorViewModel.IsSelected) ||
                                       (DistributorLabelEditorViewModel != null && DistributorLabelEditorViewModel.IsSelected);

            _communicationService.PublishEvent<PropertiesVisibilityChangingEvent, PropertiesVisibilityChangingEventArgs>(
                new PropertiesVisibilityChangingEventArgs(isLabelEditorVisible && IsSelected) { ProgramName = ApplicationDataViewModel.ProgramName });
        }

        /// <summary>
        /// Keeps the configuration view in step with edits made to user memory in the lab editor.
        /// </summary>
        protected virtual void LabEditorViewModelOnOnUserMemoryUpdating(Infrastructure.Events.Args.UserMemoryUpdatingEventArgs args)
        {
            ConfigurationViewModel.UpdateByUserMemory(args);
        }

        /// <summary>
        /// Lets the shell cancel closing. A clean tab closes immediately. A dirty tab closes only
        /// if the user confirms discarding changes, which also clears IsDirty and publishes the
        /// clean state.
        /// </summary>
        public override bool OnClosing()
        {
            if (IsDirty)
            {
                var dialogOutput = InteractivityService.ConfirmationDialog(Resources.Msg_MotorProgramCloseNotSavedBody, Resources.Msg_MotorProgramNotSavedHeader);
                if (dialogOutput == true)
                {
                    IsDirty = false; // To avoid the prism bug closing the windows twice. (Close - CanClose each time)
                    _communicationService.UnsubscribeFrom<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(ProgramStatusChanged);
                }
                return dialogOutput;
            }
            _communicationService.UnsubscribeFrom<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(ProgramStatusChanged);
            return true;
        }

        // Handler for property changed events of the connected motor object
        private void ConnectedMotor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the motor type identifier and busy state influence whether reading is allowed,
            // so other property changes are ignored.
            if (e.PropertyName != "MotorTypeIdentifier" && e.PropertyName != "IsBusy")
                return;

            ReadFromMotorCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("MotorTypeConnected");
        }

        /// <summary>
        /// Dirty state flows up only as true: a child becoming clean never clears this tab's flag.
        /// A program name change retitles the tab. A name with validation errors shows the
        /// new-application placeholder, and the Header setter then adds or strips the asterisk.
        /// </summary>
        private void ApplicationDataViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDirty")
            {
                if ((sender as ApplicationDataViewModel)?.IsDirty ?? false)
                {
                    IsDirty = true;
                }
            }
            if (e.PropertyName != "ProgramName")
                return;

            var error = ApplicationDataViewModel.ValidationErrors("ProgramName");
            Header = ((error != null) && (error.Length > 0)) ? Resources.NewApplicationTabHeader : ApplicationDataViewModel.ProgramName;
            OnPropertyChanged("Header");
        }

        /// <summary>
        /// Label editors affect this tab only through IsDirty, and only a change to dirty is
        /// forwarded. Clearing happens through ResetChangedTrackingState.
        /// </summary>
        private void LabelEditorViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != "IsDirty")
                return;

            if ((sender as LabelEditorViewModel)?.IsDirty ?? false)
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Only saved programs in edit mode follow a move. The source application and program name
        /// are matched case-insensitively. The application name is then updated on both the view
        /// model and its model, so later saves target the destination application.
        /// </summary>
        private void HandleProgramMovedEvent(ProgramMovedEventArgs args)
        {
            if (!_isEditMode)
                return;

            if (ApplicationDataViewModel.ApplicationName.ToLower().Equals(args.SourceApplicationName.ToLower())
                && ApplicationDataViewModel.ProgramName.ToLower().Equals(args.Program.Name.ToLower()))
            {
                ApplicationDataViewModel.ApplicationName = args.Program.Application.Name;
                ApplicationDataViewModel.ApplicationModel.Name = args.Program.Application.Name;
            }
        }
        #endregion
    }
}
