/*
 * Drives the settings dialog. When the host hands it an open-settings notification, it resolves
 * one child view model per settings section, fills each from a newly built settings model through
 * a two-way AutoMapper configuration, and applies section defaults. Save first validates the
 * values-and-statistics section and, on errors, switches the dialog to that section instead of
 * saving. Otherwise it maps every section back, publishes one event per changed area through the
 * communication service, marks the notification confirmed, persists the settings and sets the
 * default printer. Cancel only marks the notification unconfirmed. Both paths close the dialog
 * through FinishInteraction, which the host supplies.
 */
using AutoMapper;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using System;
using System.ComponentModel.DataAnnotations;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Presentation.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ApplicationSettings.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Resources.Interfaces;
using DorsaTra.Common;
using DorsaTra.Notifications;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using DorsaTra.ViewModels.SettingViewModelUserControls;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.ViewModels
{
	public class SettingsViewModel : ViewModelBase, IDataForm, IInteractionRequestAware
	{
		/// <summary>
		/// Section the dialog shows. It is taken from the notification on open and forced to
		/// Statistics when a save fails validation.
		/// </summary>
		private SettingSection _settingSection;
		private OpenSettingNotification _notification;
		private AppearanceViewModel _appearanceViewModel;
		private FilePathViewModel _filePathViewModel;
		private LookAndFeelViewModel _lookAndFeelViewModel;
		private MiscellaneousViewModel _miscellaneousViewModel;
		private CommInterfaceViewModel _commInterfaceViewModel;
		private PrintingViewModel _printingViewModel;
		private UserProfileViewModel _userProfileViewModel;
		private ValuesAndStatisticsViewModel _valuesAndStatisticsViewModel;
		private FileUploadViewModel _fileUploadViewModel;

		private readonly IApplicationSettingsService _applicationSettingsService;
		private readonly ICommunicationService _communicationService;
		private readonly IResourceProvider _resourceService;

		private readonly IMapper mapper;
		public SettingSection SettingSection
		{
			get => _settingSection;
			set => SetProperty(ref _settingSection, value);
		}

		public bool IsEditMode { get; set; }

		/// <summary>
		/// Supplied by the Prism interaction host. Both save and cancel call it last to close the
		/// dialog, so it must be assigned before either command runs.
		/// </summary>
		public Action FinishInteraction { get; set; }

		public AppearanceViewModel AppearanceViewModel
		{
			get => _appearanceViewModel;
			set => SetProperty(ref _appearanceViewModel, value);
		}

		public FilePathViewModel FilePathViewModel
		{
			get => _filePathViewModel;
			set => SetProperty(ref _filePathViewModel, value);
		}

		public LookAndFeelViewModel LookAndFeelViewModel
		{
			get => _lookAndFeelViewModel;
			set => SetProperty(ref _lookAndFeelViewModel, value);
		}

		public MiscellaneousViewModel MiscellaneousViewModel
		{
			get => _miscellaneousViewModel;
			set => SetProperty(ref _miscellaneousViewModel, value);
		}

		public CommInterfaceViewModel CommInterfaceViewModel
		{
			get => _commInterfaceViewModel;
			set => SetProperty(ref _commInterfaceViewModel, value);
		}

		public PrintingViewModel PrintingViewModel
		{
			get => _printingViewModel;
			set => SetProperty(ref _printingViewModel, value);
		}

		public UserProfileViewModel UserProfileViewModel
		{
			get => _userProfileViewModel;
			set => SetProperty(ref _userProfileViewModel, value);
		}

		public ValuesAndStatisticsViewModel ValuesAndStatisticsViewModel
		{
			get => _valuesAndStatisticsViewModel;
			set => SetProperty(ref _valuesAndStatisticsViewModel, value);
		}

		public FileUploadViewModel FileUploadViewModel
		{
			get => _fileUploadViewModel;
			set => SetProperty(ref _fileUploadViewModel, value);
		}

		/// <summary>
		/// Prism assigns this when the dialog opens. The value is cast to OpenSettingNotification,
		/// its section is selected, and PrepareView rebuilds every child view model, so each
		/// opening starts from default values rather than from edits left over from an earlier
		/// opening.
		/// </summary>
		public INotification Notification
		{
			get => _notification;
			set
			{
				_notification = value as OpenSettingNotification;
				OnPropertyChanged(() => Notification);
				SettingSection = _notification.SettingSection;
				PrepareView();
			}
		}

		public Command CancelCommand { get; private set; }

		public Command SaveCommand { get; private set; }

		/// <summary>
		/// The mapper is built once per instance and reused for every load and save.
		/// </summary>
		public SettingsViewModel(IApplicationSettingsService applicationSettingsService,
			ICommunicationService communicationService,
			IInteractivityService interactivityService,
			IResourceProvider resourceService)
		{
			_applicationSettingsService = applicationSettingsService;
			_communicationService = communicationService;
			
			if (interactivityService == null)
			{
				throw new ArgumentNullException("interactivityService");
			}

			_resourceService = resourceService;

			// Each settings model is mapped in both directions: model to view model when defaults
			// are loaded, and view model to model when saving. A new section needs both maps,
			// because AutoMapper throws at runtime for a type pair it was not configured with.
			var config = new MapperConfiguration(cfg =>
			{
				cfg.CreateMap<ToolBoxFilePaths, FilePathViewModel>();
				cfg.CreateMap<FilePathViewModel, ToolBoxFilePaths>();
				cfg.CreateMap<Printing, PrintingViewModel>();
				cfg.CreateMap<PrintingViewModel, Printing>();
				cfg.CreateMap<UserProfile, UserProfileViewModel>();
				cfg.CreateMap<UserProfileViewModel, UserProfile>();
				cfg.CreateMap<ValuesAndStatistics, ValuesAndStatisticsViewModel>();
				cfg.CreateMap<ValuesAndStatisticsViewModel, ValuesAndStatistics>();
				cfg.CreateMap<Appearance, AppearanceViewModel>();
				cfg.CreateMap<AppearanceViewModel, Appearance>();
				cfg.CreateMap<CommInterface, CommInterfaceViewModel>();
				cfg.CreateMap<CommInterfaceViewModel, CommInterface>();
				cfg.CreateMap<LookAndFeel, LookAndFeelViewModel>();
				cfg.CreateMap<LookAndFeelViewModel, LookAndFeel>();
				cfg.CreateMap<MiscellaneousSettings, MiscellaneousViewModel>();
				cfg.CreateMap<MiscellaneousViewModel, MiscellaneousSettings>();
				cfg.CreateMap<FileUpload, FileUploadViewModel>();
				cfg.CreateMap<FileUploadViewModel, FileUpload>();
			});

			mapper = config.CreateMapper();

			CancelCommand = new Command(CancelInteraction);
			SaveCommand = new Command(SaveSetting);

		}

		/// <summary>
		/// Prepares settings view.
		/// </summary>
		private void PrepareView()
		{
			// Order matters here. The child view models are resolved first, and then
			// GetViewDefaultValues assigns each a mapped instance and applies SetDefaults.
			PrepareUserControlsViewModel();
			GetViewDefaultValues();
		}

		private void PrepareUserControlsViewModel()
		{
			// Child view models come from the service locator, except the communication-interface
			// one, which is constructed directly below.
			FilePathViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.FilePathViewModel>();
			AppearanceViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.AppearanceViewModel>();
			PrintingViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.PrintingViewModel>();
			UserProfileViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.UserProfileViewModel>();
			ValuesAndStatisticsViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.ValuesAndStatisticsViewModel>();
			LookAndFeelViewModel = ServiceLocator.Current.GetInstance<DorsaTra.ViewModels.SettingViewModelUserControls.LookAndFeelViewModel>();
			MiscellaneousViewModel = ServiceLocator.Current.GetInstance<MiscellaneousViewModel>();
			FileUploadViewModel = ServiceLocator.Current.GetInstance<FileUploadViewModel>();

			CommInterfaceViewModel = new CommInterfaceViewModel();
		}

		/// <summary>
		/// Each section view model is mapped from a freshly constructed settings model, so the view
		/// starts from that model's constructor values.
		/// </summary>
		private void GetViewDefaultValues()
		{
			FilePathViewModel = this.mapper.Map<ToolBoxFilePaths, FilePathViewModel>(new ToolBoxFilePaths());
			PrintingViewModel = this.mapper.Map<Printing, PrintingViewModel>(new Printing());
			AppearanceViewModel = this.mapper.Map<Appearance, AppearanceViewModel>(new Appearance());
			UserProfileViewModel = this.mapper.Map<UserProfile, UserProfileViewModel>(new UserProfile());
			ValuesAndStatisticsViewModel = this.mapper.Map<ValuesAndStatistics, ValuesAndStatisticsViewModel>(new ValuesAndStatistics());
			LookAndFeelViewModel = this.mapper.Map<LookAndFeel, LookAndFeelViewModel>(new LookAndFeel());
			MiscellaneousViewModel = this.mapper.Map<MiscellaneousSettings, MiscellaneousViewModel>(new MiscellaneousSettings());
			FileUploadViewModel = this.mapper.Map<FileUpload, FileUploadViewModel>(new FileUpload());
			CommInterfaceViewModel = this.mapper.Map<CommInterface, CommInterfaceViewModel>(new CommInterface());

			// SetDefaults runs after mapping, so its values win over those the mapping copied. It
			// runs for these three sections only.
			AppearanceViewModel.SetDefaults();
			UserProfileViewModel.SetDefaults();
			ValuesAndStatisticsViewModel.SetDefaults();
		}

		/// <summary>
		/// Steps run in a fixed order: validate, map sections back, publish change events, confirm,
		/// map miscellaneous settings, persist, set the default printer, then close.
		/// </summary>
		private void SaveSetting()
		{
			// Validation gates the whole save. If the statistics section has errors, nothing is
			// mapped, published or persisted, and the dialog stays open on that section so the
			// errors are visible.
			ValuesAndStatisticsViewModel.Validate();

			if (ValuesAndStatisticsViewModel.HasErrors)
			{
				SettingSection = SettingSection.Statistics;
				return;
			}

            this.mapper.Map<FilePathViewModel, ToolBoxFilePaths>(FilePathViewModel);
			this.mapper.Map<PrintingViewModel, Printing>(PrintingViewModel);
			this.mapper.Map<UserProfileViewModel, UserProfile>(UserProfileViewModel);
			this.mapper.Map<ValuesAndStatisticsViewModel, ValuesAndStatistics>(ValuesAndStatisticsViewModel);

			var appearanceSettings = this.mapper.Map<AppearanceViewModel, Appearance>(AppearanceViewModel);
			this.mapper.Map<LookAndFeelViewModel, LookAndFeel>(LookAndFeelViewModel);
			this.mapper.Map<FileUploadViewModel, FileUpload>(FileUploadViewModel);
			this.mapper.Map<CommInterfaceViewModel, CommInterface>(CommInterfaceViewModel);
			
			// Each handler publishes only when its section reports changes, and the
			// communication-interface check runs after the others.
			CheckSettingsSectionChanged();
			CommInterfaceSettingsChanged();

			// Confirmed tells the code that raised the interaction request that the dialog was
			// saved rather than cancelled.
			if (_notification != null)
			{
				_notification.Confirmed = true;
			}

			// The miscellaneous section is mapped only after the change handlers, because
			// UserProfileChanged may rewrite CheckUpdatesAutomatically and that new value must be
			// included here.
			this.mapper.Map<MiscellaneousViewModel, MiscellaneousSettings>(MiscellaneousViewModel);
			_applicationSettingsService.SaveApplicationSettings();
			// The label printer chosen in the printing section becomes the system default printer
			// once the settings have been persisted.
			SystemHelper.SetDefaultPrinter(PrintingViewModel.LabelPrinter);

			FinishInteraction();
		}

		/// <summary>
		/// Runs the per-section change checks. Each one is independent and publishes nothing for an
		/// unchanged section.
		/// </summary>
		public void CheckSettingsSectionChanged()
		{
			FilePathsChanged();
			AppearanceChanged();
			UserProfileChanged();
			ValuesAndStatisticsChanged();
			LookAndFeelChanged();
		}

		/// <summary>
		/// Appearance has three separate dirty flags, so each group publishes its own event. Each
		/// flag is cleared after publishing, so a later save with no further edits sends nothing
		/// again.
		/// </summary>
		public void AppearanceChanged()
		{
			if (AppearanceViewModel.IsDirty)
			{
				_communicationService.PublishEvent<AppearanceChangedEvent, AppearanceChangedEventArgs>
				(
					new AppearanceChangedEventArgs(
					AppearanceViewModel.ShowMotorImageInApplicationsTreeTab,
					AppearanceViewModel.ShowMotorImageInApplicationsEditForm,
					AppearanceViewModel.ShowProgramDetailsOnProgramsTreeMouseHover,
					AppearanceViewModel.ShowProgramStatusInProgramTree,
					AppearanceViewModel.ShowOnScreenHelpMessage)
				);

				AppearanceViewModel.IsDirty = false;
			}

			if (AppearanceViewModel.ShowDeletedProgramsInProgramsTreeIsDirty)
			{
				// The deleted and archived events share one args type, but each fills only its own
				// property.
				_communicationService.PublishEvent<AppearanceShowDeletedProgramChangedEvent, AppearanceShowProgramEventArgs>
				(
					new AppearanceShowProgramEventArgs()
					{
						ShowDeletedProgramsInProgramsTree = AppearanceViewModel.ShowDeletedProgramsInProgramsTree,
					}
				);

				AppearanceViewModel.ShowDeletedProgramsInProgramsTreeIsDirty = false;
			}

			if (AppearanceViewModel.ShowArchivedProgramsInProgramsTreeIsDirty)
			{
				_communicationService.PublishEvent<AppearanceShowArchivedProgramsChangedEvent, AppearanceShowProgramEventArgs>
				(
					new AppearanceShowProgramEventArgs()
					{
						ShowArchivedProgramsInProgramsTree = AppearanceViewModel.ShowArchivedProgramsInProgramsTree,
					}
				);

				AppearanceViewModel.ShowArchivedProgramsInProgramsTreeIsDirty = false;
			}
		}

		/// <summary>
		/// Returns early when the profile is unchanged. Otherwise automatic update checks follow
		/// the profile, and the new profile is published.
		/// </summary>
		public void UserProfileChanged()
		{
			if (!UserProfileViewModel.IsDirty)
			{
				return;
			}

			// Selecting ENGINEER gives !(true), so CheckUpdatesAutomatically becomes false. Any
			// other profile gives true. This overrides whatever the miscellaneous section held.
			MiscellaneousViewModel.CheckUpdatesAutomatically = !(UserProfileViewModel.UserProfileSelection == UserProfileTypes.ENGINEER);

			_communicationService.PublishEvent<UserProfileChangedEvent, UserProfileChangedEventArgs>
			(
				new UserProfileChangedEventArgs(UserProfileViewModel.UserProfileSelection)
			);
		}

		/// <summary>
		/// The general event carries the default slew time and the torque and airflow demand units.
		/// Performance monitor statistics have their own dirty flag and event, and that flag is
		/// cleared once published.
		/// </summary>
		public void ValuesAndStatisticsChanged()
		{
			if (ValuesAndStatisticsViewModel.IsDirty)
			{
				_communicationService.PublishEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>
				(
					new ValuesAndStatisticsChangedEventArgs(ValuesAndStatisticsViewModel.TorqueControllerDefaultSlewTime,
													ValuesAndStatisticsViewModel.TorqueDemandUnits,
													ValuesAndStatisticsViewModel.AirflowDemandUnits)
				);
			}

			if (ValuesAndStatisticsViewModel.PerformanceMonitorStatisticsIsDirty)
			{
				_communicationService.PublishEvent<PerformanceMonitoringStatisticsChangedEvent, PerformanceMonitoringStatisticsChangedEventArgs>
				(
					new PerformanceMonitoringStatisticsChangedEventArgs(ValuesAndStatisticsViewModel.PerformanceMonitorStatistics)
				);

				ValuesAndStatisticsViewModel.PerformanceMonitorStatisticsIsDirty = false;
			}
		}

		public void LookAndFeelChanged()
		{
			// One event covers the logo image, the splash image and the theme. ThemeIsDirty
			// travels in the args so subscribers can tell whether the theme itself changed.
			// PreferredTheme is sent as the string from ToString.
			if (LookAndFeelViewModel.IsDirty || LookAndFeelViewModel.ThemeIsDirty)
			{
				_communicationService.PublishEvent<LookAndFeelChangedEvent, LookAndFeelChangedEventArgs>
				(
					new LookAndFeelChangedEventArgs()
					{
						LogoImage = LookAndFeelViewModel.LogoImage,
						SplashScreenImage = LookAndFeelViewModel.SplashScreenImage,
						ThemeIsDirty = LookAndFeelViewModel.ThemeIsDirty,
						PreferredTheme = LookAndFeelViewModel.PreferredTheme.ToString(),
					}
				);
			}
		}

		public void FilePathsChanged()
		{
			// The event carries no values; subscribers only learn that the folder settings
			// changed.
			if (FilePathViewModel.IsDirty)
			{
				_communicationService.PublishEvent<ApplicationFolderNameChangedEvent, CommunicationEventArgsBase>
				(
					new CommunicationEventArgsBase()
				);
			}
		}

		/// <summary>
		/// Marks the notification unconfirmed and closes the dialog. Edits stay in the child view
		/// models until PrepareView replaces them the next time a notification is assigned.
		/// </summary>
		public void CancelInteraction()
		{
			if (_notification != null)
			{
				_notification.Confirmed = false;
			}

			FinishInteraction();
		}

		private void CommInterfaceSettingsChanged()
		{
			// The cast makes this check read IsDirty as ViewModelBase declares it. Like the
			// file-path event, the published event carries no values.
			if (!((ViewModelBase)CommInterfaceViewModel).IsDirty)
			{
				return;
			}

			_communicationService.PublishEvent<CommInterfaceSettingsChangedEvent, CommunicationEventArgsBase>
			(
				new CommunicationEventArgsBase()
			);
		}
	}
}
