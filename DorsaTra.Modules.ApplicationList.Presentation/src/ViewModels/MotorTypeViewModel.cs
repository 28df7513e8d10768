/*
 * Keeps one motor type's tree node in step with its model. Assigning MotorType copies the
 * identifier, title and icon, wraps each valid application in a view model, and subscribes to the
 * model's application collection so that later adds, removes, replaces and resets are mirrored
 * into Applications. Node visibility starts from whether the shared variables list the motor type
 * as supporting application creation, then follows appearance events that name the supported motor
 * types. Icon and tooltip visibility follow the appearance settings and their change events. The
 * paste command rebuilds a copied application with only its valid programs and adds it to the
 * model collection, which reaches Applications through the collection handler; it then clears the
 * copied item and publishes paste events.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Utilities.Logging.Interfaces;
using DorsaTra.Modules.ApplicationList.Presentation.Helpers;


namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
	/// <summary>
	/// Represents a MotorType model in a vievmodel way
	/// </summary>
    public class MotorTypeViewModel : ViewModelBase, ITreeViewItem, IOrder
    {
        #region Private variables

		private readonly ICommunicationService _communicationService;
		private readonly IMotorProgramService _motorProgramService;
		private readonly IAppLogger _logger;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private int _typeIdentifier;
        private string _title;
        private string _iconPath;
        private bool _programToolTipVisibility;
        private bool _iconPathVisibility;
        private MotorType _motorType;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isVisible;

		/// <summary>
		/// Commands are built on first access and cached in these fields; the paste and
		/// new-application setters replace the cached instance.
		/// </summary>
		private Command _pastCommand;
		private ICommand _applicationListContextMenuCommand;
		private ICommand _newApplicationcommand;

        #endregion

		#region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="motorProgramService"></param>
        /// <param name="communicationService"></param>
        /// <param name="sharedVariablesService"></param>
        /// <param name="navigationService"></param>
        /// <param name="logger"></param>
        public MotorTypeViewModel(IMotorProgramService motorProgramService, ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IApplicationSettingsService applicationSettingsService, INavigationService navigationService, IAppLogger logger)
		{
			// Every required service is checked before any is stored or subscribed to, so a null
			// argument throws ArgumentNullException naming it and leaves no event subscriptions
			// behind.
			if (motorProgramService == null)
				throw new ArgumentNullException("motorProgramService");
			if (logger == null)
				throw new ArgumentNullException("logger");
            if (communicationService == null)
                throw new ArgumentNullException("communicationService");
            if (sharedVariablesService == null)
                throw new ArgumentNullException("sharedVariablesService");
            if (applicationSettingsService == null)
                throw new ArgumentNullException("applicationSettingsService");
            _motorProgramService = motorProgramService;
            _logger = logger;
            _communicationService = communicationService;
            _sharedVariablesService = sharedVariablesService;
            _applicationSettingsService = applicationSettingsService;
            // A new node starts expanded and visible; visibility is computed again once MotorType
            // is assigned.
            IsExpanded = true;
            IsVisible = true;
            // The list must exist before MotorType is set, because the MotorType setter fills it
            // through AddApplication.
            Applications = new ObservableCollection<MotorApplicationInformationViewModel>();

            // These subscriptions let the node react to appearance changes made after
            // construction; the block below only reads the settings current at this moment.
            _communicationService.SubscribeToEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>(ChangeAppearance);
            _communicationService.SubscribeToEvent<AppearanceMotorTypeChangedEvent, AppearanceMotorTypeEventArgs>(ChangeSupportedMotorViewAppearance);
            // When no appearance settings exist yet, icon and tooltip visibility keep their false
            // defaults until an AppearanceChangedEvent arrives.
            if (_applicationSettingsService.Appearance != null)
            {
                IconPathVisibility = _applicationSettingsService.Appearance.ShowMotorImageInApplicationsTreeTab;
                ProgramToolTipVisibility = _applicationSettingsService.Appearance.ShowProgramDetailsOnProgramsTreeMouseHover;
            }
            
            // This region manager is sent along with the motor type in
            // ApplicationListMotorTypeAddedEvent each time MotorType is set.
            ContextMenuRegionManager = navigationService.CreateRegionManager();
        }

        private void ChangeSupportedMotorViewAppearance(AppearanceMotorTypeEventArgs args)
        {
            // The node is visible only when the list holds the text EnumUtils returns for this
            // motor type's enum value. A null args, a null list or no match all compare as not
            // true and hide the node. This relies on MotorType having been assigned.
            IsVisible = args?.SupportedMotorTypesToBeView?.Any(supportedMotor =>
                supportedMotor == EnumUtils<ProductTypes>.GetDescription(MotorType.MotorTypeEnum)) == true;
        }

        private void ChangeAppearance(AppearanceChangedEventArgs args)
        {
            // Both flags are replaced together from the event, overriding the values read from
            // settings in the constructor.
            IconPathVisibility = args.ShowMotorImageInApplicationsTreeTab;
            ProgramToolTipVisibility = args.ShowProgramDetailsOnProgramsTreeMouseHover;
        }

        /// <summary>
        /// Mirrors changes to the model's Applications collection into the view-model list. Model
        /// items are matched to view models by Name, so applications that share a name all map to
        /// the first view model with that name.
        /// </summary>
        private void Applications_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Added items go through AddApplication, so an application that fails the
                        // validity check never gets a view model.
                        foreach (var newItem in e.NewItems)
                        {
                            var application = newItem as MotorApplicationInformation;
                            if (application != null)
                                AddApplication(application);
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var oldItem in e.OldItems)
                        {
                            var application = oldItem as MotorApplicationInformation;
                            if (application != null)
                            {
                                // Only the first view model with the same name is removed; a
                                // removed application whose name has no view model is ignored.
                                var removingApplication = Applications.FirstOrDefault(element => element.Name == application.Name);
                                if (removingApplication != null)
                                    Applications.Remove(removingApplication);
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        // A replace updates the matching view model in place instead of swapping
                        // it for a new one; an item whose name has no view model is skipped.
                        foreach (var newItem in e.NewItems)
                        {
                            var application = newItem as MotorApplicationInformation;
                            if (application != null)
                            {
                                var modifiedApplication = Applications.FirstOrDefault(element => element.Name == application.Name);
                                if (modifiedApplication != null)
                                {
                                    modifiedApplication.FilePath = application.FilePath;
                                    modifiedApplication.MotorApplication = application;
                                    modifiedApplication.MotorType = application.MotorType;
                                    modifiedApplication.MotorTypeId = application.MotorTypeId;
                                    modifiedApplication.Notes = application.Notes;
                                }
                            }
                        }
                        break;
                    }
                // Reordering in the model is not reflected here; Applications keeps its own order.
                case NotifyCollectionChangedAction.Move:
                    {
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        // A reset drops all view models without re-adding any from the model.
                        Applications.Clear();
                        break;
                    }
            }
        }

		#endregion

		#region Public properties

		/// <summary>
		/// Gets/Sets Motor type identifier
		/// </summary>
		public int TypeIdentifier
		{
		    get { return _typeIdentifier; }
		    set { SetProperty(ref _typeIdentifier, value); }
		}

		/// <summary>
		/// Gets/Sets Motor title
		/// </summary>
		public string Title
		{
		    get { return _title; }
		    set { SetProperty(ref _title, value); }
		}

		/// <summary>
		/// Gets/Sets Motor icon image path
		/// </summary>
		public string IconPath
		{
		    get { return _iconPath; }
		    set { SetProperty(ref _iconPath, value); }
		}
        /// <summary>
        /// Gets/Sets the - do show program details on motor type hover
        /// </summary>
        public bool ProgramToolTipVisibility
        {
            get { return _programToolTipVisibility; }
            set { SetProperty(ref _programToolTipVisibility, value); }
        }
        /// <summary>
        /// Gets/Sets the motor type icon visibility
        /// </summary>
        public bool IconPathVisibility
        {
            get { return _iconPathVisibility; }
            set { SetProperty(ref _iconPathVisibility, value); }
        }
        /// <summary>
		/// Gets/Sets Motor type model
		/// </summary>
		public MotorType MotorType
		{
		    get { return _motorType; }
		    set
		    {
		        // The field is stored first. The added event is published only after UpdateByModel
		        // has filled this view model from the new model, and it carries this node's region
		        // manager.
		        SetProperty(ref _motorType, value);
                UpdateByModel(value);
                _communicationService.PublishEvent<ApplicationListMotorTypeAddedEvent, ApplicationListMotorTypeAddedEventArgs>(new ApplicationListMotorTypeAddedEventArgs(value, ContextMenuRegionManager));
            }
		}

        /// <summary>
        /// Copies the header fields, adds the model's current applications, then hooks the
        /// collection. The handler is removed before it is added, so assigning the same model twice
        /// does not subscribe it twice. Entries already in Applications are not cleared.
        /// </summary>
        private void UpdateByModel(MotorType value)
        {
            TypeIdentifier = value.TypeIdentifier;
            Title = value.Title;
            IconPath = value.IconPath;
            foreach (var application in value.Applications)
                AddApplication(application);
            value.Applications.CollectionChanged -= Applications_CollectionChanged;
            value.Applications.CollectionChanged += Applications_CollectionChanged;
            // Visibility is reset from the shared creation-supported list each time a model is
            // assigned, overriding any state left by an earlier appearance event.
            IsVisible = _sharedVariablesService.ApplicationCreationSupported.Contains(value.MotorTypeEnum);
        }
		/// <summary>
		/// Gets/Sets list of applications
		/// </summary>
		public ObservableCollection<MotorApplicationInformationViewModel> Applications { get; set; }

	    /// <summary>
	    /// Indicates if the bound model is expanded in user interface.
	    /// </summary>
	    public bool IsExpanded
	    {
	        get { return _isExpanded; }
	        set { SetProperty(ref _isExpanded, value); }
	    }

	    /// <summary>
	    /// Indicates if the bound model is selected in user interface.
	    /// </summary>
	    public bool IsSelected
	    {
	        get { return _isSelected; }
	        set { SetProperty(ref _isSelected, value); }
	    }

	    /// <summary>
	    /// Indicates if the item should be visible from the user interface.
	    /// </summary>
	    public bool IsVisible
	    {
	        get { return _isVisible; }
	        set { SetProperty(ref _isVisible, value); }
	    }

	    /// <summary>
	    /// Gets/Sets context menu region manager for this view model
	    /// </summary>
	    public IRegionManager ContextMenuRegionManager { get; set; }

	    protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		    // Unhooks from the model's collection so the model no longer holds this view model
		    // through the handler.
		    MotorType.Applications.CollectionChanged -= Applications_CollectionChanged;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Gets/Sets paste command for this view model
		/// </summary>
		public Command PastCommand
		{
			get
			{
				// Created once, on first read. Execution pastes into this motor type, and the
				// can-execute check below allows it only when the copied item is an application of
				// this same motor type.
				return _pastCommand ?? (_pastCommand = new Command(() =>
				                                                       {
				                                                           MotorApplicationInformation pastedApplication;
				                                                           // PasteCopiedApplication reports success and returns
				                                                           // the new application. When it fails or returns
				                                                           // null, nothing is added, but the cleanup and the
				                                                           // copy-paste event below still run.
				                                                           if (_motorProgramService.PasteCopiedApplication(MotorType, out pastedApplication))
				                                                           	if (pastedApplication != null)
				                                                           	{
				                                                           		// The programs are copied to an array first because
				                                                           		// the collection is cleared and refilled while they
				                                                           		// are filtered. Only programs that pass
				                                                           		// ProgramIsValid for the pasted application's motor
				                                                           		// type and file path come back, each pointed at the
				                                                           		// pasted application.
				                                                           		var copiedPasswordProtectedPrograms = pastedApplication.Programs.ToArray();
				                                                           		pastedApplication.Programs.Clear();
				                                                           		foreach (var item in copiedPasswordProtectedPrograms
				                                                           				.Where(item => ApplicationsHelper.ProgramIsValid(_communicationService, pastedApplication.MotorTypeId, pastedApplication.FilePath, item.Name)))
				                                                           		{
				                                                           			item.Application = pastedApplication;
				                                                           			pastedApplication.Programs.Add(item);
				                                                           		}

				                                                           		// Adding to the model's collection, not to
				                                                           		// Applications, lets Applications_CollectionChanged
				                                                           		// create the view model, so the model and the tree
				                                                           		// stay in step.
				                                                           		pastedApplication.MotorType.Applications.Add(pastedApplication);
																		}

                                                                // Clearing the copied item makes the can-execute
                                                                // check return false, so one copied application is
                                                                // pasted only once.
                                                                _sharedVariablesService.CopiedWorkItem = null;
                                                                _communicationService.PublishEvent<CopyPastApplicationListItemEvent>(new CommunicationEventArgsBase());
                                                                // The paste event carries the application
                                                                // returned by the paste, and is published only
                                                                // when the paste produced one.
                                                                if (pastedApplication != null)
                                                                    _communicationService.PublishEvent<PastApplicationListItemEvent, PastApplicationListItemEventArgs>(new PastApplicationListItemEventArgs { MotorApplicationInformation = pastedApplication});
                                                            }, () =>
				                                                                             {
				                                                                                 var copiedWorkItem = _sharedVariablesService.CopiedWorkItem;
				                                                                                 if (copiedWorkItem == null)
				                                                                                     return false;
				                                                                                 // The type must match exactly, so a subclass of
				                                                                                 // MotorApplicationInformation is rejected. The
				                                                                                 // item's MotorTypeId must also equal this node's
				                                                                                 // identifier; for example, an application copied
				                                                                                 // under type 3 can be pasted only into the node
				                                                                                 // whose TypeIdentifier is 3.
				                                                                                 if (copiedWorkItem.CopiedItem.GetType() != typeof(MotorApplicationInformation))
				                                                                                     return false;
				                                                                                 if (((MotorApplicationInformation) copiedWorkItem.CopiedItem).MotorTypeId != _typeIdentifier)
				                                                                                     return false;
				                                                                                 return true;
				                                                                             }));
			}
			set { _pastCommand = value; }
		}


		/// <summary>
		/// Gets/Sets menu item command for this view model
		/// </summary>
		public ICommand ApplicationListContextMenuCommand
		{
		    get
		    {
		        // Expects an object array whose first element is the MotorType and whose second is
		        // the menu item value. Any other argument, or an array of fewer than two elements,
		        // is ignored. For example, { motorType, "Delete" } publishes "Delete" with that
		        // motor type; a first element that is not a MotorType is sent as null.
		        return _applicationListContextMenuCommand ?? (_applicationListContextMenuCommand = new GenericCommand<object>(args =>
		        {
		            var arguments = args as object[];
		            if (arguments == null || arguments.Length < 2)
		                return;
		            _communicationService.PublishEvent<ApplicationListContextMenuItemClickedEvent, ApplicationListContextMenuItemClickedEventArgs>(new ApplicationListContextMenuItemClickedEventArgs(Convert.ToString(arguments[1]), arguments[0] as MotorType));
                }));
		    }
		}

        /// <summary>
        /// Gets/Sets new application command for this view model
        /// </summary>
        public ICommand NewApplicationCommand
        {
            get
            {
                // Created on first read; executing it publishes NewProgramEvent for this node's
                // current motor type.
                return _newApplicationcommand ?? (_newApplicationcommand = new Command(OnNewApplicationExecute));
            }
            set { _newApplicationcommand = value; }
        }

        /// <summary>
        /// Every instance reports the same order value, 1.
        /// </summary>
        public float OrderIndex => 1f;

        #endregion

        #region Methods

        private void AddApplication(MotorApplicationInformation applicationInformation)
		{
		    // Applications that fail the validity check are skipped without notice. Each accepted
		    // one gets a fresh view model from the service locator, which receives the model
		    // before it is appended.
		    if (ApplicationsHelper.ApplicationIsValid(_communicationService, applicationInformation.MotorTypeId,
		        applicationInformation))
		    {
		        var applicationViewModel = ServiceLocator.Current.GetInstance<MotorApplicationInformationViewModel>();
		        applicationViewModel.MotorApplication = applicationInformation;
		        Applications.Add(applicationViewModel);
		    }
		}

	    private void OnNewApplicationExecute()
	    {
            // NewProgramEventArgs is published through the NewApplicationOrProgramBaseEventArgs
            // channel of NewProgramEvent, carrying this node's motor type.
            _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs(MotorType, 0));
        }

        #endregion

    }
}
