/*
 * Wraps one application model as a tree node: it mirrors the model's name, notes, file path and
 * motor type, and keeps a child collection of program view models in step with the model's own
 * program collection. Assigning MotorApplication drives setup: it copies the model fields, builds
 * one view model per program, subscribes to the model's CollectionChanged, then publishes an added
 * event carrying this node's region manager. Renaming goes through the validated EditName setter,
 * which calls the program service, publishes a rename event and rewrites the local name and file
 * path. Commands talk to other modules only through published events and the shared copied-item
 * slot, and a ProgramSaved subscription keeps the notes current.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Models;
using DorsaTra.Common;
using DorsaTra.Common.Interfaces;
using DorsaTra.Modules.MotorProgram.ValidationAttributes;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Shared.EmailService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using Microsoft.Practices.ServiceLocation;
using Prism.Regions;
using DorsaTra.Modules.ApplicationList.Infrastructure;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.ApplicationList.Resources;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Prism.Events;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Modules.ApplicationList.Presentation.Properties;
using DorsaTra.Shared.Navigation.Interfaces;

namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
    /// <summary>
    /// Application ViewModel
    /// </summary>
    public class MotorApplicationInformationViewModel : ViewModelBase, IEditableTreeViewItem
    {

        #region Fields

        private readonly IMotorProgramService _motorProgramService;
        private readonly ICommunicationService _communicationService;
        private readonly IAppLogger _logger;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IEmailService _emailService;
        private readonly INavigationService _navigationService;
        private string _name;
        private string _filePath;
        private int _motorTypeId;
        private MotorType _motorType;
        private string _notes;
        private string _additionalInformation;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isInEditMode;
        private bool _isEditable;
        private MotorApplicationInformation _motorApplication;
        /// <summary>
        /// Text typed in edit mode; several places write this field directly (first bind, failed
        /// rename, LostFocusCommand) so that the rename logic in the EditName setter does not run.
        /// </summary>
        private string _editName;
        private bool _isVisible;
        #endregion

        #region Contractors
        /// <summary>
        /// Constructor - Instantiate a new instance of MotorApplicationInformationViewModel
        /// </summary>
        /// <remarks>The service is injected to the class</remarks>
        /// <param name="motorProgramService">Motor Program service</param>
        /// <param name="communicationService">Communication service</param>
        /// <param name="logger">Logging service</param>
        /// <param name="sharedVariablesService">Shared variables service</param>
        /// <param name="navigationService">Navigation service</param>
        public MotorApplicationInformationViewModel(IMotorProgramService motorProgramService,
                                                   ICommunicationService communicationService,
                                                   ISharedVariablesService sharedVariablesService,
                                                   IAppLogger logger,
                                                   INavigationService navigationService)
        {
            // Raise exception if null parameters were passed in
            if (motorProgramService == null)
            {
                throw new ArgumentNullException("motorProgramService");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }
            if (sharedVariablesService == null)
            {
                throw new ArgumentNullException("sharedVariablesService");
            }
            if (navigationService == null)
            {
                throw new ArgumentNullException("navigationService");
            }

            // The null checks above run before any assignment, so a missing dependency fails
            // construction before any event subscription is made.
            _motorProgramService = motorProgramService;
            // Set the access to the private member of class
            _logger = logger;
            _communicationService = communicationService;
            // Set the access to the private member of class
            _sharedVariablesService = sharedVariablesService;
            _motorProgramService = motorProgramService;
            // The email service comes from the service locator rather than the constructor, so the
            // container must already have an IEmailService registration when this view model is
            // built.
            _emailService = ServiceLocator.Current.GetInstance<IEmailService>();
            _navigationService = navigationService;
            IsVisible = true;
            // The subscription starts before any model is assigned; OnProgramSaved matches saved
            // programs against this node by its Name.
            HandelCommunications();
            // Each node gets its own region manager, which the MotorApplication setter later sends
            // out with the added event so the details views can bind per application.
            RegionManager = navigationService.CreateRegionManager();
            IsEditable = true;
        }


        /// <summary>
        /// Update the view from the model
        /// </summary>
        /// <param name="application"></param>
        private void UpdateByModel(MotorApplicationInformation application)
        {
            // Binding must run first because it creates the empty Programs collection that the
            // loop below fills.
            BindModelToViewModel(application);
            foreach (var program in application.Programs)
            {
                Programs.Add(new MotorProgramInformationViewModel(program, this, _motorProgramService, _communicationService, _logger));
            }
            // Subscribing only after the initial fill means programs already in the model are not
            // added a second time through an Add notification; later model changes reach Programs
            // through Programs_CollectionChanged.
            application.Programs.CollectionChanged += Programs_CollectionChanged;
        }
        /// <summary>
        /// Method address the Collection changed event of the programs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Programs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Items that are not MotorProgramInformation are skipped in every branch. Remove and
            // Replace find the view model by program Name and take the first match. For example,
            // if the model drops a program named "P1", the first view model named "P1" is removed,
            // and nothing happens if there is none.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        var program = newItem as MotorProgramInformation;
                        if (program != null)
                        {
                            this.Programs.Add(new MotorProgramInformationViewModel(program, this, _motorProgramService, _communicationService, _logger));
                            // Each added program's Application notes overwrite both the view
                            // model's and the model's Notes, so in a batch of several additions
                            // the last item's notes win.
                            this.Notes = program.Application.Notes;
                            this.MotorApplication.Notes = program.Application.Notes;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        MotorProgramInformation program = oldItem as MotorProgramInformation;
                        if (program != null)
                        {
                            MotorProgramInformationViewModel proram = this.Programs.FirstOrDefault(element => element.Name == program.Name);
                            if (proram != null)
                            {
                                Programs.Remove(proram);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var newItem in e.NewItems)
                    {
                        MotorProgramInformation program = newItem as MotorProgramInformation;
                        if (program != null)
                        {
                            MotorProgramInformationViewModel proram = this.Programs.FirstOrDefault(element => element.Name == program.Name);
                            if (proram != null)
                            {
                                // Replace updates the existing view model in place, so the same
                                // object stays in Programs and only its Id, IsActive, model, and
                                // Status change.
                                proram.Id = program.Id;
                                proram.IsActive = program.IsActive;
                                proram.MotorProgram = program;
                                proram.Status = program.Status;
                            }

                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset clears only the view models and does not re-read the model's items, so
                    // Programs stays empty until Add notifications arrive.
                    Programs.Clear();
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the application
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }


        /// <summary>
        /// Gets or sets the file path of the application
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { SetProperty(ref _filePath, value); }
        }


        /// <summary>
        /// Gets or sets the motor type id
        /// </summary>
        public int MotorTypeId
        {
            get { return _motorTypeId; }
            set { SetProperty(ref _motorTypeId, value); }
        }


        /// <summary>
        /// Gets or sets the motor type
        /// </summary>
        public MotorType MotorType
        {
            get { return _motorType; }
            set { SetProperty(ref _motorType, value); }
        }

        /// <summary>
        /// Gets or sets the notes
        /// </summary>
        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }
        /// <summary>
        /// Gets or sets the additional information
        /// </summary>
        public string AdditionalInformation
        {
            get { return _additionalInformation; }
            set { SetProperty(ref _additionalInformation, value); }
        }

        /// <summary>
        /// List of the application programms
        /// </summary>
        public ObservableCollection<MotorProgramInformationViewModel> Programs { get; set; }


        /// <summary>
        /// Is the application is expanded
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { SetProperty(ref _isExpanded, value); }
        }
        /// <summary>
        /// Is the application is selected
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }


        /// <summary>
        /// Is the application is in edit mode
        /// </summary>
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // Writes of false are ignored, so a binding pushing false cannot leave edit mode;
                // only ChangeIsInEditMode(false) ends it.
                if (!value)
                    return;
                SetProperty(ref _isInEditMode, value);
            }
        }


        /// <summary>
        /// Set to true in the constructor; nothing in this class changes it afterwards.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set { SetProperty(ref _isEditable, value); }
        }


        /// <summary>
        /// This is specific regionManager to UI elements in Application Tools (Application Details - BasicInformation)
        /// </summary>
        public IRegionManager RegionManager { get; set; }


        /// <summary>
        /// Gets or sets the Motorh application model 
        /// </summary>
        public MotorApplicationInformation MotorApplication
        {
            get
            {
                return _motorApplication;
            }
            set
            {
                // Order matters: the field is stored, then the fields and programs are copied,
                // then the event is published with RegionManager, which the constructor has
                // already created. A null model cannot be assigned, because UpdateByModel reads
                // its members.
                SetProperty(ref _motorApplication, value);
                UpdateByModel(value);
                //Inform basic information that it can bind the application
                _communicationService.PublishEvent<ApplicationListApplicationAddedEvent, ApplicationListApplicationAddedEventArgs>(new ApplicationListApplicationAddedEventArgs(value, RegionManager));
            }
        }

        /// <summary>
        /// Gets or sets the node name in the editable mode
        /// </summary>
        [ApplicationNameLengthValidation(
            ErrorMessageResourceType = typeof(Properties.Resources),
            ErrorMessageResourceName = "ApplicationNameLengthValidationMessage")]
        [RegularExpression(@"^[a-zA-Z0-9'' '_-]+$",
            ErrorMessageResourceType = typeof(Properties.Resources),
            ErrorMessageResourceName = "ApplicationNameCharactersValidationMessage")]
        [Required(ErrorMessageResourceType = typeof(Properties.Resources), ErrorMessageResourceName = "ApplicationNameRequiredValidationMessage")]
        public string EditName
        {
            // The attributes allow one or more letters, digits, apostrophes, spaces, underscores
            // or hyphens; the name is also required and must pass the custom length check.
            get { return _editName; }
            set
            {
                // Assigning the same text again returns immediately, so it never starts a rename.
                if (_editName == value)
                {
                    return;
                }
                // Text equal to the current Name (ordinal comparison) is never a rename. The field
                // is only filled when it is still empty or blank, which is how the first bind
                // stores the name, because Name is set just before EditName there. Edit mode is
                // left unchanged on this path.
                if (string.CompareOrdinal(value, Name) == 0)
                {
                    if (string.IsNullOrEmpty(_editName) || string.IsNullOrWhiteSpace(_editName))
                        _editName = value;
                    return;
                }

                // The text is stored and announced before validation. Invalid text therefore stays
                // in the editor while each error is logged, and the early return below keeps edit
                // mode on.
                SetProperty(ref _editName, value);
                Validate();

                if (!IsValid)
                {
                    var errors = GetErrors("EditName");
                    foreach (var item in errors)
                    {
                        _logger.Log(LogTypes.Trace, LogLevels.Error, Resource.LOGGING_MODULE_NAME, string.Format(item.ToString()), null, String.Empty);

                    }
                    return;
                }

                try
                {
                    string newFilePath;
                    // The service receives the motor type title, the old name and the requested
                    // name, and returns through the out parameter the name actually used; that
                    // value, not EditName, becomes the new Name.
                    _motorProgramService.RenameApplication(MotorType.Title, Name, EditName, out newFilePath);
                    // The event is published before any local state changes, so
                    // SourceApplicationName still holds the old name, while NewApplicationName
                    // holds the name the service returned.
                    ServiceLocator.Current.GetInstance<ICommunicationService>().PublishEvent<ApplicationRenamedEvent, ApplicationRenamedEventArgs>(new ApplicationRenamedEventArgs
                    {
                        MotorApplication = MotorApplication,
                        SourceApplicationName = MotorApplication.Name,
                        NewApplicationName = newFilePath
                    });
                    _logger.Log(LogTypes.Trace, LogLevels.Info, Resource.LOGGING_MODULE_NAME, string.Format(Properties.Resources.RenameApplicationSuccessMessage, Name, newFilePath), null, String.Empty);

                    //Updating all relevant poperties
                    MotorApplication.FilePath = MotorApplication.FilePath.Substring(0, MotorApplication.FilePath.LastIndexOf(Name, StringComparison.Ordinal)) + newFilePath + ".MELVAVEL_Application";
                    // The line above cuts FilePath at the last occurrence of the old name and
                    // appends the new name and extension. For example, ".../Pump.MELVAVEL_Application"
                    // with Name "Pump" and returned name "Fan" becomes ".../Fan.MELVAVEL_Application".
                    // If the old name is not in the path, Substring throws and the catch below
                    // handles it.
                    FilePath = MotorApplication.FilePath;
                    Name = newFilePath;
                    MotorApplication.Name = newFilePath;
                    // After Name changes, each program view model is given this parent again.
                    foreach (var program in Programs)
                    {
                        program.ApplicationViewModel = this;
                    }


                }
                catch (Exception ex)
                {
                    _logger.Log(LogTypes.Trace, LogLevels.Error, Resource.LOGGING_MODULE_NAME, string.Format(ex.Message), ex, String.Empty);
                    // On any failure the edit text goes back to the current name without raising a
                    // change notification, and edit mode is still ended below.
                    _editName = Name;
                }
                // Reached after a successful or failed rename, but not after a validation failure
                // or an unchanged name, which both return earlier.
                ChangeIsInEditMode(false);
            }
        }


        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        /// <summary>
        /// Filled again from the motor type's configuration every time SendingEmail runs.
        /// </summary>
        public MetadataConfiguration MetadataConfigurations { get; set; }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Detaching the handler stops the model's collection from holding a reference to this
            // view model; MotorApplication must have been assigned before Dispose runs.
            MotorApplication.Programs.CollectionChanged -= Programs_CollectionChanged;
        }

        #endregion

        #region Commands

        private Command _copyCommand;
        public Command CopyCommand
        {
            get
            {
                // The copied item is the same model object, not a duplicate. Copying is always
                // allowed, and an event with empty arguments tells other modules that the copied
                // item has changed.
                return _copyCommand ?? (_copyCommand = new Command(
                           () =>
                           {
                               _sharedVariablesService.CopiedWorkItem = new CopiedWorkItem()
                               {
                                   WorkItemType = WorkItemType.MotorApplication,
                                   CopiedItem = MotorApplication
                               };
                               _communicationService.PublishEvent<CopyPastApplicationListItemEvent>(new CommunicationEventArgsBase());
                           },
                           () =>
                           {
                               return true;
                           }));
            }
        }

        private Command _pastCommand;
        public Command PastCommand
        {
            get
            {
                // Running the command only publishes this application as the paste target; the
                // handler of PasteProgramToApplicationEvent does the paste.
                return _pastCommand ?? (_pastCommand = new Command(
                    () =>
                    {
                        _communicationService.PublishEvent<PasteProgramToApplicationEvent, DorsaTra.Shared.ModulesCommunication.Events.Args.PasteProgramToApplicationEventArgs>(new DorsaTra.Shared.ModulesCommunication.Events.Args.PasteProgramToApplicationEventArgs(MotorApplication));
                    },
                    () =>
                    {
                        // Pasting is allowed only when the copied item's runtime type is exactly
                        // MotorProgramInformation and its application has the same MotorTypeId as
                        // this one. For example, a program copied from an application of type 2
                        // can be pasted here when this node is type 2, but not when it is type 3,
                        // and a copied application never can.
                        if (_sharedVariablesService.CopiedWorkItem == null) return false;
                        if (_sharedVariablesService.CopiedWorkItem.CopiedItem.GetType() != typeof(MotorProgramInformation)) return false;
                        if (((MotorProgramInformation)_sharedVariablesService.CopiedWorkItem.CopiedItem).Application.MotorTypeId != _motorTypeId) return false;
                        return true;
                    }));
            }
            set
            {
                _pastCommand = value;
            }
        }


        private Command _deleteCommand;
        public Command DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new Command(
                      () =>
                      {
                          // Nothing happens unless the user confirms the dialog; the application
                          // itself stays in the list, and only its programs are marked deleted.
                          if (ServiceLocator.Current.GetInstance<IInteractivityService>().ConfirmationDialog(string.Format(Properties.Resources.ApplicationDeletionConfirmationQuestion, Name), Properties.Resources.DeletionConfirmation))
                          {
                              var userName = Environment.UserName;
                              var editedDateTime = DateTime.Now;
                              // Only programs not yet Deleted are sent to the service and later
                              // reported, so programs that were already deleted are not stamped
                              // again.
                              List<MotorProgramInformationViewModel> modifiedPrograms = Programs.ToList().Where(p => p.Status != MotorProgramPublicationStatus.Deleted).ToList();
                              if (_motorProgramService.MarkApplicationProgramsAsDeleted(Name, userName, editedDateTime, modifiedPrograms.Select(p => p.MotorProgram).ToList()))
                              {

                                  modifiedPrograms.Where(p => p.Status != MotorProgramPublicationStatus.Deleted).ToList().
                                      ForEach(program =>
                                  {
                                      // On success the view model and its model get the same
                                      // status, user, and time. The time is the culture's short
                                      // date, then a space, then the 24-hour time as HH:mm:ss.
                                      program.MotorProgram.Status = program.Status = MotorProgramPublicationStatus.Deleted;
                                      program.MotorProgram.EditedBy = program.EditedBy = userName;
                                      program.MotorProgram.LastEdited = program.LastEdited = editedDateTime.ToShortDateString() + " " + editedDateTime.ToString("HH:mm:ss");
                                  });

                                  // The command can run only while some program is not Deleted.
                                  // For example, with three programs of which one is already
                                  // deleted, two are marked here, none remain, and re-querying
                                  // disables the command.
                                  DeleteCommand.RaiseCanExecuteChanged();
                                  _logger.Info(LogTypes.Trace, "Application List",
                                      string.Format(Properties.Resources.SuccessfulApplicationDeletionMessage, Name), String.Empty);
                                  // Two events follow: one that lists the programs just marked,
                                  // then ApplicationDeletedEvent with null arguments.
                                  _communicationService.PublishEvent<ApplicationListItemDeletedEvent, ApplicationListItemDeletedEventArgs>(
                                      new ApplicationListItemDeletedEventArgs
                                      {
                                          ApplicationName = Name,
                                          MotorApplicationInformation = MotorApplication,
                                          DeletedMotorPrograms = modifiedPrograms.Select(p => p.MotorProgram).ToList()
                                      });
                                  _communicationService.PublishEvent<Shared.ModulesCommunication.Events.ApplicationDeletedEvent>(null);
                              }
                              else
                              {
                                  // When the service returns false, nothing local changes; the
                                  // failure is only logged.
                                  _logger.Info(LogTypes.Trace, "Application List",
                                      string.Format(Properties.Resources.FailureApplicationDeletionMessage, Name), String.Empty);
                              }
                          }
                      },
                      () =>
                      {
                          return Programs.Any(p => p.Status != MotorProgramPublicationStatus.Deleted);
                      }));
            }
        }
        private ICommand _renameCommand;
        public ICommand RenameCommand
        {
            get
            {
                return _renameCommand ?? (_renameCommand = new Command(
                 () =>
                 {
                     // Only enters edit mode; the command has no can-execute check, and leaving
                     // edit mode happens in the EditName setter.
                     IsInEditMode = true;
                 }));
            }
        }
        private ICommand _lostFocusCommand;
        public ICommand LostFocusCommand
        {
            get
            {
                return _lostFocusCommand ?? (_lostFocusCommand = new Command(
                 () =>
                 {
                     // Resets the edit text to the current name without a change notification, so
                     // the next assignment of EditName is compared against Name; edit mode is not
                     // changed here.
                     _editName = Name;
                 }));
            }
        }
        private ICommand _sendEmailCommand;
        public ICommand SendEmailCommand
        {
            get
            {
                return _sendEmailCommand ?? (_sendEmailCommand = new Command(
                 () =>
                 {
                     SendingEmail();
                 }));
            }

        }

        private ICommand _newProgramCommand;
        public ICommand NewProgramCommand
        {
            get
            {
                return _newProgramCommand ?? (_newProgramCommand = new Command(
                 () =>
                 {
                    // Publishes only this application's model as the parent of the new program;
                    // the new program is created by whoever handles NewProgramEvent.
                    _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs(MotorApplication, 0));
                 }));
            }
        }

        private ICommand _applicationListContextMenuCommand;
        public ICommand ApplicationListContextMenuCommand
        {
            get
            {
                return _applicationListContextMenuCommand ?? (_applicationListContextMenuCommand = new GenericCommand<object>(
                 (object args) =>
                 {
                     // Expects an object array of at least two elements: the first is the
                     // application model, which becomes null if it is not an
                     // DorsaTra.Common.MotorApplicationInformation, and the second is converted
                     // to a string; shorter or non-array parameters are ignored.
                     var commandParameters = args as object[];

                     if (commandParameters == null || commandParameters.Length < 2)
                     {
                         return;
                     }

                     _communicationService.PublishEvent<ApplicationListContextMenuItemClickedEvent, ApplicationListContextMenuItemClickedEventArgs>(new ApplicationListContextMenuItemClickedEventArgs(Convert.ToString(commandParameters[1]), commandParameters[0] as DorsaTra.Common.MotorApplicationInformation));
                 }));
            }
        }
        #endregion


        #region Events
        private void HandelCommunications()
        {
            // With PublisherThread, OnProgramSaved runs synchronously on whichever thread
            // publishes ProgramSavedEvent.
            _communicationService.SubscribeToEvent<ProgramSavedEvent, ProgramSavedEventArgs>(OnProgramSaved, ThreadOption.PublisherThread);
        }

        private void OnProgramSaved(ProgramSavedEventArgs args)
        {
            if (args?.ProgramInformation == null)
            {
                return;
            }

            // Matching is by application name with a culture-aware, case-insensitive comparison,
            // so a save reported for "pump" updates the node named "Pump"; after a rename,
            // matching follows the new Name.
            if (String.Equals(args.ProgramInformation.Application.Name, Name, StringComparison.CurrentCultureIgnoreCase))
            {
                Notes = args.ProgramInformation.Application.Notes;
                MotorApplication.Notes= args.ProgramInformation.Application.Notes;
            }
        }

        #endregion

        #region Private Methods
        private void BindModelToViewModel(MotorApplicationInformation application)
        {
            // Name is set before EditName so that the EditName setter sees equal text and only
            // stores it, without starting a rename; _editName is still empty at this point.
            Notes = application.Notes;
            this.Name = application.Name;
            EditName = application.Name;
            FilePath = application.FilePath;
            MotorTypeId = application.MotorTypeId;
            MotorType = application.MotorType;
            IsExpanded = true;
            AdditionalInformation = application.AdditionalInformation;
            // A fresh empty collection replaces any previous one, and UpdateByModel fills it
            // afterwards.
            Programs = new ObservableCollection<MotorProgramInformationViewModel>();
        }

        #endregion

        public void SendingEmail()
        {

            // The body is a resource text followed by the application's file name, built from Name
            // and the extension.
            string body = Properties.Resources.Attachment + Name + ".MELVAVEL_Application";
            // The configuration logic is resolved as a named instance keyed by the motor type
            // enum's name; its metadata supplies the recipients.
            var motorConfiguration = ServiceLocator.Current.GetInstance<IConfigurationBusinessLogic>(MotorType.MotorTypeEnum.ToString());
            MetadataConfigurations = (MetadataConfiguration)motorConfiguration.GetMetadataConfiguration();
            // When the configuration has no Emails collection, nothing is sent and no message is
            // logged.
            if (MetadataConfigurations.Emails != null)
            {
                // Recipients are the Value of each Emails entry; the only attachment is this
                // application's FilePath.
                var emails = (from q in MetadataConfigurations.Emails.ToList() select q.Value).ToList();
                List<string> attachFile = new List<string>() { FilePath };
                _emailService.SendingEmail(Properties.Resources.SeeAttachment, body, attachFile, emails);
            }
        }

        /// <summary>
        /// Writes the field directly, bypassing the IsInEditMode setter that ignores false, and
        /// then raises the notification itself so the view leaves edit mode.
        /// </summary>
        public void ChangeIsInEditMode(bool value)
        {
            _isInEditMode = value;
            this.OnPropertyChanged("IsInEditMode");
        }
    }

}
