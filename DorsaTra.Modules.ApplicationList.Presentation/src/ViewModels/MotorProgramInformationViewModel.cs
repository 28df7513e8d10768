/*
 * Backs one motor program node in the application tree by copying a MotorProgramInformation model
 * into bindable properties, and most property setters write their value back into that same model.
 * The rename, copy, open, delete and status-change commands call IMotorProgramService and then
 * publish events through ICommunicationService so that other modules can react. The instance also
 * listens for program-saved, dirty-state, appearance and application-deleted events, and it
 * matches incoming programs by application and program name without regard to case. Commands that
 * edit or open the program are disabled once Status is Deleted, and they are re-queried after each
 * status change.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using Prism.Commands;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Common.Interfaces;
using DorsaTra.Modules.ApplicationList.Infrastructure;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.ApplicationList.Presentation.Properties;
using DorsaTra.Modules.ApplicationList.Resources;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
    /// <summary>
    /// Tree item view model for one program. MotorProgram holds the model, and ApplicationViewModel
    /// holds the parent application node passed in by the caller.
    /// </summary>
    public class MotorProgramInformationViewModel : ViewModelBase, IEditableTreeViewItem
    {
        #region services/fields

        /// <summary>
        /// The program service, logger and communication service are injected and null-checked. The
        /// shared variables and application settings services are fetched from ServiceLocator in
        /// the constructor.
        /// </summary>
        private readonly IMotorProgramService _motorProgramService;
        private readonly IAppLogger _logger;
        private readonly ICommunicationService _communicationService;
        private ISharedVariablesService _sharedVariablesService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private bool _programStatusVisibility;
        private bool _programToolTipVisibility;
        private string _id;
        private string _name;
        /// <summary>
        /// Holds the text typed in rename mode. It stays apart from _name until the service
        /// confirms a rename, and it is reset to Name on failure or lost focus.
        /// </summary>
        private string _EditName;
        private string _editedBy;
        private string _lastEdited;
        private string _partNumber;
        private string _notes;
        private MotorProgramPublicationStatus _status;
        private MotorApplicationInformation _application;
        private MotorApplicationInformationViewModel _applicationViewModel;

        #endregion services/fields

        #region constructor

        /// <summary>
        /// The program and parentApplication arguments are not null-checked, but
        /// BindModelToViewModel reads program at once, so program must be non-null.
        /// </summary>
        public MotorProgramInformationViewModel(MotorProgramInformation program,
            MotorApplicationInformationViewModel parentApplication, IMotorProgramService motorProgramService,
            ICommunicationService communicationService, IAppLogger logger)
        {
            if (motorProgramService == null) throw new ArgumentNullException("motorProgramService");
            if (logger == null) throw new ArgumentNullException("logger");
            if (communicationService == null) throw new ArgumentNullException("communicationService");

            _motorProgramService = motorProgramService;
            _logger = logger;
            _communicationService = communicationService;
            _sharedVariablesService = ServiceLocator.Current.GetInstance<ISharedVariablesService>();
            _applicationSettingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsService>();
            _communicationService.SubscribeToEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>(ChangeAppearance);
            _communicationService.SubscribeToEvent<ApplicationDeletedEvent>(OnApplicationDeletedEvent);
            // Runs before BindModelToViewModel, while MotorProgram is still null, so the setter
            // skips copying the parent's FilePath and Name into the model.
            ApplicationViewModel = parentApplication;

            BindModelToViewModel(program);
            // With no Appearance settings, both visibility flags keep their default false until an
            // AppearanceChangedEvent arrives.
            if (_applicationSettingsService.Appearance != null)
            {
                ProgramToolTipVisibility = _applicationSettingsService.Appearance.ShowProgramDetailsOnProgramsTreeMouseHover;

                ProgramStatusVisibility = _applicationSettingsService.Appearance.ShowProgramStatusInProgramTree;
            }

            HandelCommunications();
        }

        #endregion constructor

        #region properties

        public bool ProgramStatusVisibility
        {
            get { return _programStatusVisibility; }
            set
            {
                SetProperty(ref _programStatusVisibility, value);
            }
        }

        public bool ProgramToolTipVisibility
        {
            get { return _programToolTipVisibility; }
            set
            {
                SetProperty(ref _programToolTipVisibility, value);
            }
        }

        /// <summary>
        /// Like the setters that follow it, this one mirrors the value into MotorProgram. During a
        /// rebind these properties are assigned before MotorProgram is replaced, so they are
        /// written into the previous model; at construction that model is null and the write is
        /// skipped.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                SetProperty(ref _id, value);
                if (MotorProgram != null)
                    MotorProgram.Id = value;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
                if (MotorProgram != null)                
                    MotorProgram.Name = value;                
            }
        }
  
        /// <summary>
        /// Validate in the EditName setter checks these rules. The name must be non-empty and may
        /// contain only ASCII letters, digits, apostrophes, spaces, underscores and hyphens, so
        /// "Pump #2" fails on '#'.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "ProgramNameRequiredValidationMessage"), RegularExpression("^[a-zA-Z0-9'' '_-]+$", ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "ProgramNameCharactersValidationMessage")]
        public string EditName
        {
            get { return _EditName; }
            set
            {
                // When the value equals the current edit text, nothing happens, which also stops
                // re-entry when SetProperty raises a notification.
                if (_EditName == value)
                    return;
                // When the value equals the current Name, no rename is attempted and no change is
                // notified. The field is only filled in if it is still blank. For example, at the
                // first bind _EditName is null and Name is "Main", so _EditName silently becomes
                // "Main".
                if (string.Compare(value, Name) == 0)
                {
                    if (string.IsNullOrEmpty(_EditName) || string.IsNullOrWhiteSpace(_EditName))
                    {
                        _EditName = value;
                    }
                    return;
                }
                SetProperty(ref _EditName, value);

                Validate();             

                // Invalid input logs every EditName error as a warning and returns. Edit mode
                // stays on, so the user can correct the text.
                if (!IsValid)
                {                  
                    foreach (object error in GetErrors("EditName"))
                    {
                        _logger.Log(LogTypes.Program, Utilities.Logging.LogLevels.Warn,
                            Resource.LOGGING_MODULE_NAME, string.Format(error.ToString()));                       
                    }
                    return;
                }
                
                try
                {
                    string renamedProgramName = string.Empty;
                    DateTime lastEdited = DateTime.Now;
                    string editedBy = Environment.UserName;
                    // The service hands back the name it actually stored through
                    // renamedProgramName, and that name is used from here on instead of EditName.
                    _motorProgramService.RenameProgram(Name, Application.Name, EditName, out renamedProgramName);
                    var eventAggregator = ServiceLocator.Current.GetInstance<ICommunicationService>();
                    // The event is published before Name is updated, so OldProgramName still
                    // carries the previous name.
                    eventAggregator.PublishEvent<ProgramRenamedEvent, ProgramRenamedEventArgs>(
                            new ProgramRenamedEventArgs
                            {
                                Program = MotorProgram,
                                SourceApplicationName = Application.Name,
                                NewProgramName = renamedProgramName,
                                OldProgramName = Name
                            });
                    _logger.Log(LogTypes.Program, Utilities.Logging.LogLevels.Info,
                            Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.RenameProgramSuccessMessage, Name, renamedProgramName));
                    Name = renamedProgramName;
                    MotorProgram.Name = renamedProgramName;
                    // The edit time is taken before the service call and formatted with the
                    // invariant culture.
                    UpdateProgramInfo(editedBy, lastEdited.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                catch (Exception ex)
                {
                    // A failed rename reverts the edit text to the current Name without raising a
                    // change notification. The code then falls through to leave edit mode.
                    _logger.Log(LogTypes.Program, Utilities.Logging.LogLevels.Warn,
                          Resource.LOGGING_MODULE_NAME, string.Format(ex.Message), ex);
                    _EditName = Name;
                }
                
                // Leaving edit mode goes through ChangeIsInEditMode because the IsInEditMode
                // setter ignores false. This line is reached after a success or an exception, but
                // never after a validation failure.
                ChangeIsInEditMode(false);
            }
        }

        public string EditedBy
        {
            get { return _editedBy; }
            set
            {
                SetProperty(ref _editedBy, value);
                if (MotorProgram != null)
                    MotorProgram.EditedBy = value;
            }
        }

        public string EditedByLabel
        {
            get { return Properties.Resources.EditedBy; }
        }

        public string LastEdited
        {
            get { return _lastEdited; }
            set
            {
                SetProperty(ref _lastEdited, value);
                if (MotorProgram != null)
                    MotorProgram.LastEdited = value;
            }
        }

        public string LastEditedLabel
        {
            get { return Properties.Resources.DateModified; }
        }

        public string PartNumber
        {
            get { return _partNumber; }
            set
            {
                SetProperty(ref _partNumber, value);
                if (MotorProgram != null)
                    MotorProgram.PartNumber = value;
            }
        }

        public string PartNumberLabel
        {
            get { return Properties.Resources.PartNumber; }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                SetProperty(ref _notes, value);
                if (MotorProgram != null)
                    MotorProgram.Notes = value;
            }
        }

        public string NotesLabel
        {
            get { return Properties.Resources.Note; }
        }

        public MotorProgramPublicationStatus Status
        {
            get { return _status; }
            set
            {
                SetProperty(ref _status, value);
                // IsActive follows Status and is false only for Deleted. In BindModelToViewModel,
                // program.IsActive is assigned afterwards and overrides it.
                IsActive = (_status != MotorProgramPublicationStatus.Deleted);

                if (MotorProgram != null)
                    MotorProgram.Status = value;
            }
        }

        public MotorApplicationInformation Application
        {
            get { return _application; }
            set
            {
                SetProperty(ref _application, value);
                if (MotorProgram != null)
                    MotorProgram.Application = value;
            }
        }

        public MotorApplicationInformationViewModel ApplicationViewModel
        {
            get { return _applicationViewModel; }
            set
            {
                // This setter does not raise a change notification. When a model is present, it
                // copies the parent's FilePath and Name into MotorProgram.Application, and in that
                // case value must be non-null.
                _applicationViewModel = value;
                if (MotorProgram != null)
                {
                    MotorProgram.Application.FilePath = value.FilePath;
                    MotorProgram.Application.Name = value.Name;
                }
            }
        }
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {

                SetProperty(ref _isActive, value);
            }
        }

        private bool _isExpanded;
        
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        private bool _isSelected;
        
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }

        private bool _IsInEditMode;
        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set
            {
                // The setter only turns edit mode on, so a binding that writes false is ignored.
                if (!value)
                    return;

                SetProperty(ref _IsInEditMode, value);
            }
        }

        /// <summary>
        /// Sets the field directly and raises the IsInEditMode notification. This is the only path
        /// that can turn edit mode off.
        /// </summary>
        public void ChangeIsInEditMode(bool value)
        {
            _IsInEditMode = value;
            OnPropertyChanged("IsInEditMode");
        }


        private bool _isEditable;
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                SetProperty(ref _isEditable, value);
            }
        }

        private MotorProgramInformation _motorProgram;
        public MotorProgramInformation MotorProgram
        {
            get { return _motorProgram; }
            set
            {
                SetProperty(ref _motorProgram, value);
            }
        }
        private bool _isVisible;
        
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                SetProperty(ref _isVisible, value);
            }
        }
        #endregion properties

        #region commands

        private Command _RenameCommand;
        
        public Command RenameCommand
        {
            get
            {
                return _RenameCommand ?? (_RenameCommand = new Command(() =>
                                                                       {
                                                                           // Enters edit mode. The command can run only while
                                                                           // Status is not Deleted.
                                                                           IsInEditMode = true;
                                                                       }, OnRenameProgramCommandCanExecute));
            }
        }

        private Command _copyCommand;
        public Command CopyCommand
        {
            get
            {
                return _copyCommand ?? (_copyCommand = new Command(() =>
                {
                    // Stores a copy of the model held in MotorProgram, with a fresh Guid Id, in
                    // the shared variables service as a Program work item; the model keeps its Id.
                    // CopyPastApplicationListItemEvent then announces that a copied item is
                    // available.
                    var program = new MotorProgramInformation
                    {
                        Id = Guid.NewGuid().ToString(),
                        Name = MotorProgram.Name,
                        Status = MotorProgram.Status,
                        Application = MotorProgram.Application,
                        EditedBy = MotorProgram.EditedBy,
                        LastEdited = MotorProgram.LastEdited,
                        PartNumber = MotorProgram.PartNumber,
                        Notes = MotorProgram.Notes
                    };
                    _sharedVariablesService.CopiedWorkItem =
                        new MELVAVEL.Shared.ApplicationSettings.Base.Models.CopiedWorkItem
                        {
                            WorkItemType = MELVAVEL.Shared.ApplicationSettings.Base.Enums.WorkItemType.Program,
                            CopiedItem = program
                        };
                    _communicationService.PublishEvent<CopyPastApplicationListItemEvent>(new CommunicationEventArgsBase());


                }, () => true));
            }
        }

        private ICommand _LostFocusCommand;
        public ICommand LostFocusCommand
        {
            get
            {
                return _LostFocusCommand ?? (_LostFocusCommand = new Command(() =>
                {
                    // Discards any unconfirmed edit text by resetting the field to Name, without
                    // notifying the view.
                    _EditName = Name;
                }));
            }
        }

        

        private Command _deleteCommand;
        
        public Command DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new Command(OnDeleteCommandExecute, OnDeleteCommandExecuteCanExecute));
            }
        }
        

        #region methods

        /// <summary>
        /// Subscribes to save and dirty-state events for the lifetime of this instance. The
        /// constructor calls it once.
        /// </summary>
        void HandelCommunications()
        {
            _communicationService.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>(OnProgramSaved);

            _communicationService.SubscribeToEvent<ProgramIsDirtyEvent, ProgramIsDirtyEventArgs>(OnProgramIsDirty);
        }

        private void OnProgramSaved(ProgramSavedEventArgs args)
        {
            if (args?.ProgramInformation == null)
                return;
            // Both names are compared after ToLower, so "PumpA"/"Main" matches "pumpa"/"MAIN".
            // Saves of other programs are ignored.
            if (args.ProgramInformation.Application.Name.ToLower() == Application.Name.ToLower()
                && args.ProgramInformation.Name.ToLower() == Name.ToLower())
            {
                // Rebinding also resets IsExpanded and IsVisible to true, and it takes the saved
                // model as MotorProgram.
                BindModelToViewModel(args.ProgramInformation);

            }
        }

        /// <summary>
        /// Copies every model field into the view model. EditName is set after Name, so it takes
        /// the no-rename path in its setter. IsEditable is derived from the Status that was just
        /// set.
        /// </summary>
        void BindModelToViewModel(MotorProgramInformation program)
        {
            Id = program.Id;
            Name = program.Name;
            Status = program.Status;
            Application = program.Application;
            MotorProgram = program;
            IsActive = program.IsActive;
            IsExpanded = true;
            EditedBy = program.EditedBy;
            LastEdited = program.LastEdited;
            PartNumber = program.PartNumber;
            Notes = program.Notes;
            EditName = program.Name;
            IsVisible = true;
            IsEditable = Status != MotorProgramPublicationStatus.Deleted;

        }

        /// <summary>
        /// Sets the edit user and time. Through the property setters, the same values also reach
        /// MotorProgram.
        /// </summary>
        void UpdateProgramInfo(string editedBy, string lastEdited)
        {
            EditedBy = editedBy;
            LastEdited = lastEdited;
        }

        /// <summary>
        /// The handler needs both source names and a non-null SourceIsDirty. Any missing value
        /// makes it return without changing IsDirty.
        /// </summary>
        private void OnProgramIsDirty(ProgramIsDirtyEventArgs args)
        {
            if (args?.SourceApplicationName != null && args?.SourceProgramName != null)
            {
                if (args == null || args.SourceIsDirty == null)
                    return;
            }
            else
                return;
            // Matching is case-insensitive, in the same way as OnProgramSaved. The inherited
            // IsDirty then gates publishing in OnChangeStatusCommandExecute.
            if (args.SourceApplicationName.ToLower() == Application.Name.ToLower() && args.SourceProgramName.ToLower() == Name.ToLower())
            {
                IsDirty = args.SourceIsDirty;
            }
        }

        ICommand _changeStatusCommand;
        public ICommand ChangeStatusCommand
        {
            get
            {
                if (_changeStatusCommand == null)
                {
                    _changeStatusCommand = new GenericCommand<string>(OnChangeStatusCommandExecute);
                }
                return _changeStatusCommand;
            }
        }

        /// <summary>
        /// The string parameter comes from the command. It is compared to the Published enum name,
        /// and it is parsed through EnumUtils.FromDescription.
        /// </summary>
        void OnChangeStatusCommandExecute(string newStatus)
        {
            // can only publish saved
            if (newStatus == MotorProgramPublicationStatus.Published.ToString() && IsDirty)
            {
                // Publishing a program with unsaved changes is refused. The code logs a warning
                // naming the application and shows an error dialog, and it changes nothing.
                var interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>();
                _logger.Log(LogTypes.Program, Utilities.Logging.LogLevels.Warn,
                            "Application List", Properties.Resources.Msg_MotorProgramNotSavedPublishAttemptError, null, Application.Name.ToString());
                interactivityService.ErrorDialog(Properties.Resources.Msg_MotorProgramPublishNotSavedBody, Properties.Resources.Msg_MotorProgramNotSavedHeader);
            }
            else
            {
                var status = EnumUtils<MotorProgramPublicationStatus>.FromDescription(newStatus);
                _motorProgramService.ChangeProgramStatus(MotorProgram, status);
                IsActive = true;
                // The model's Status, EditedBy and LastEdited are overwritten for every target
                // except Saved on a program that is not deleted. For example, restoring a Deleted
                // program to Saved takes this branch, while saving an already saved program does
                // not.
                if (status != MotorProgramPublicationStatus.Saved ||
                    (status == MotorProgramPublicationStatus.Saved && Status == MotorProgramPublicationStatus.Deleted))
                {
                    MotorProgram.Status = status;
                    MotorProgram.EditedBy = Environment.UserName;
                    // LastEdited here uses the current culture's short date followed by a 24-hour
                    // HH:mm:ss time.
                    MotorProgram.LastEdited = DateTime.Now.ToShortDateString() + " " +
                                                DateTime.Now.ToString("HH:mm:ss");
                }
                // Pushes the updated model back into the bindable properties. The three commands
                // below are then re-queried, because their can-execute methods read Status.
                BindModelToViewModel(MotorProgram);
                _communicationService.PublishEvent<ProgramChangeStatusEvent, ProgramChangeStatusEventArgs>(
                    new ProgramChangeStatusEventArgs { ProgramInformation = MotorProgram });
                RenameCommand.RaiseCanExecuteChanged();
                OpenProgramCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        private Command _openProgramCommand;
        
        public Command OpenProgramCommand
        {
            get
            {
                return _openProgramCommand ?? (_openProgramCommand = new Command(
                    () =>
                    {
                        _communicationService.PublishEvent<OpenProgramEvent, OpenProgramEventArgs>(
                            new OpenProgramEventArgs { ProgramInformation = MotorProgram });
                    }, OnOpenProgramCommandCanExecute));
            }
        }

        private bool OnOpenProgramCommandCanExecute()
        {
            // Opening is disabled for deleted programs. Rename and delete below use the same rule.
            return Status != MotorProgramPublicationStatus.Deleted;
        }

        private bool OnRenameProgramCommandCanExecute()
        {
            return Status != MotorProgramPublicationStatus.Deleted;
        }

        private void ChangeAppearance(AppearanceChangedEventArgs args)
        {
            // The tooltip flag comes from the event arguments, while the status flag is read again
            // from the settings service.
            ProgramToolTipVisibility = args.ShowProgramDetailsOnProgramsTreeMouseHover;
            ProgramStatusVisibility = _applicationSettingsService.Appearance.ShowProgramStatusInProgramTree;
        }


        /// <summary>
        /// Only re-queries the three commands. Their can-execute methods depend on Status alone.
        /// </summary>
        private void OnApplicationDeletedEvent(CommunicationEventArgsBase args)
        {
            RenameCommand.RaiseCanExecuteChanged();
            OpenProgramCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();            
        }

        private void OnDeleteCommandExecute()
        {
            var interactivityService = ServiceLocator.Current.GetInstance<IInteractivityService>();
            // If the user declines the confirmation dialog, nothing is changed.
            if (
                !interactivityService.ConfirmationDialog(
                    string.Format(Properties.Resources.ProgramDeletionConfirmationQuestion, Name),
                    Properties.Resources.DeletionConfirmation))
            {
                return;
            }

            var lastEdited = Environment.UserName;
            var timeModifies = DateTime.Now;
            // The service marks the program as deleted by name, recording the current user and
            // time, and returns whether it succeeded.
            bool deleteSuccessful = _motorProgramService.MarkProgramAsDeleted(Name, Application.Name, lastEdited, timeModifies);
            // Names shorter than 128 characters are renamed to Name, a hyphen and a UTC
            // "yyyy-MM-dd HH-mm-ss-fff" stamp, so "Main" becomes "Main-" followed by that stamp.
            // This step runs only when MarkProgramAsDeleted succeeded.
            if (deleteSuccessful && Name.Length < 128)
            {
                string programNameWithTimeStamp = Name + "-" + DateTime.UtcNow.ToString("yyyy-MM-dd HH-mm-ss-fff", System.Globalization.CultureInfo.InvariantCulture);
                // The same variable is passed as the new name and as the out result, so the name
                // the service reports back replaces the requested one.
                _motorProgramService.RenameProgram(Name, Application.Name, programNameWithTimeStamp, out programNameWithTimeStamp);
                Name = programNameWithTimeStamp;
            }
            if (deleteSuccessful)
            {
                // Setting Status to Deleted also makes IsActive false.
                MotorProgram.Status = Status = MotorProgramPublicationStatus.Deleted;
                MotorProgram.EditedBy = EditedBy = lastEdited;
                MotorProgram.LastEdited = LastEdited = timeModifies.ToShortDateString() + " " + timeModifies.ToString("HH:mm:ss");
                // UpdateProgramInfo then replaces LastEdited on both the view model and the model
                // with the invariant-culture form of the time.
                UpdateProgramInfo(lastEdited, timeModifies.ToString(System.Globalization.CultureInfo.InvariantCulture));

                DeleteCommand.RaiseCanExecuteChanged();
                _logger.Info(LogTypes.Program, "Application List", string.Format(Properties.Resources.SuccessfulProgramDeletionMessage, Name));
                // The event carries a one-item list of deleted programs and the current Name,
                // which is the time-stamped name when the rename above ran.
                var deletedMotorPrograms = new System.Collections.Generic.List<MotorProgramInformation>();
                deletedMotorPrograms.Add(MotorProgram);
                _communicationService.PublishEvent<ApplicationListItemDeletedEvent, ApplicationListItemDeletedEventArgs>(new ApplicationListItemDeletedEventArgs
                {
                    ApplicationName = Application.Name,
                    ProgramName = Name,
                    MotorApplicationInformation = Application,
                    DeletedMotorPrograms = deletedMotorPrograms
                });
            }
            else
            {
                _logger.Info(LogTypes.Program, "Application List",
                    string.Format(Properties.Resources.FailureProgramDeletionMessage, Name));
            }

            // IsEditable and the open and rename commands are refreshed on both outcomes. On
            // failure, Status is unchanged, so they keep their previous state.
            IsEditable = Status != MotorProgramPublicationStatus.Deleted;
				OpenProgramCommand.RaiseCanExecuteChanged();
				RenameCommand.RaiseCanExecuteChanged();

        }

        private bool OnDeleteCommandExecuteCanExecute()
        {
            // Once Status is Deleted, deletion cannot run again.
            return Status != MotorProgramPublicationStatus.Deleted;
        }

        #endregion

        #endregion commands
    }
}
