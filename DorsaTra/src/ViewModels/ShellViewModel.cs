/*
 * Backs the main window: it builds the version title, exposes the logo and header image, and wires
 * commands for help, about, settings, the panels menu, and window minimise, maximise and close.
 * Closing runs in two steps through global composite commands. The preview step checks open motor
 * programs for unsaved changes and asks the user. Only then does it fire the close step, which
 * announces closing and shuts the application down. The settings command is enabled only while no
 * connected motor is busy, and it is re-evaluated when the motor's IsBusy changes. Look-and-feel
 * events refresh the logo and may switch the theme.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Shell.Notifications;
using DorsaTra.Common.Models;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Notifications;
using DorsaTra.Properties;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.HelpService.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.Resources.Interfaces;
using DorsaTra.Shared.UIControls.Helpers;
using DorsaTra.Utilities.Miscellaneous;
using DorsaTra.Utilities.Miscellaneous.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DorsaTra.ViewModels
{
    public class ShellViewModel : ViewModelBase
    {
        #region members

        private readonly ICommunicationService _communicationService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IHelpService _helpService;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly INavigationService _navigationservice;
        private readonly IInteractivityService _interactivityService;
        private readonly IMiscellaneous _micsellaneous;
        private string _title;
        /// <summary>
        /// Logo path copied from the look-and-feel settings at construction and on every
        /// look-and-feel change.
        /// </summary>
        private string _logoImage;

        /// <summary>
        /// Open state of the panels menu, toggled by both the open-view command and the mouse-leave
        /// command.
        /// </summary>
        private bool _showPanelsMenu;
        private ICommand _restorPanelsDefaultCommand;
        private ICommand _onLeaveViewMenuCommand;
        #endregion
        #region Visual Interactivity properties

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        public InteractionRequest<Confirmation> OpenSettingPopupRequest { get; }

        public string LogoImage
        {
            get
            {
                return _logoImage;
            }
            set
            {
                SetProperty(ref _logoImage, value);
            }
        }

        public string LogoImagePath { get; set; }
        public string HeaderImage
        {
            get
            {
                // A non-empty LogoImagePath takes priority and is also copied into headerImage.
                // Otherwise the default file, Images\HeaderImage.png under the application base
                // directory, is converted by ImageHelper.ImageSourceToBase64String.
                if (!string.IsNullOrEmpty(LogoImagePath))
                {
                    headerImage = LogoImagePath;
                    return headerImage;
                }
                
                return ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + DefaultHeaderImage);
            }
            set
            {
               
                // A value equal to the converted form of the default header image file clears
                // LogoImagePath, and any other value becomes LogoImagePath. Either way headerImage
                // takes the value and the model is marked dirty, even when the value is unchanged.
                LogoImagePath = ImageHelper.ImageSourceToBase64String(AppDomain.CurrentDomain.BaseDirectory + DefaultHeaderImage) == value ? string.Empty : value;
                SetProperty(ref headerImage, value);
                IsDirty = true;
            }
        }
       
        public bool ShowPanelsMenu
        {
            get
            {
                return _showPanelsMenu;
            }
            set
            {
                SetProperty(ref _showPanelsMenu, value);
            }
        }

        public InteractionRequest<Confirmation> OpenAboutPopupRequest { get; }
        #endregion
        #region CTOR

        /// <summary>
        /// Relative path of the default header image, which HeaderImage joins to the application
        /// base directory while no custom image is set.
        /// </summary>
        private const string DefaultHeaderImage = @"Images\HeaderImage.png";
        private string headerImage = DefaultHeaderImage;
        public ShellViewModel(ICommunicationService communicationService, ISharedVariablesService sharedVariablesService, IApplicationSettingsService applicationSettingsService, IHelpService helpService, INavigationService navigationservice, IInteractivityService interactivityService, IMiscellaneous micsellaneous)
        {
            _communicationService = communicationService;
            _applicationSettingsService = applicationSettingsService;
            _helpService = helpService;
            _sharedVariablesService = sharedVariablesService;
            _navigationservice = navigationservice;
            _interactivityService = interactivityService;
            _micsellaneous = micsellaneous;

            //Set application header
            var ver = Common.Helpers.AssemblyHelper.GetAdjustedVersion();
            Title = ver.Revision == 0 ? $@"  V{ver.Major}.{ver.Minor}.{ver.Build}" : $@"  V{ver.Major}.{ver.Minor}.{ver.Build}.{ver.Revision}";

            OpenHelpScreenCommand = new Command(OpenHelpScreen);
            OpenAboutScreenCommand = new Command(OpenAboutScreen);
            // Only this command has a can-execute check, which changes to the motor's IsBusy
            // re-query.
            OpenSettingsScreenCommand = new Command(OpenSettingsScreen, CanOpenSettingsScreen);
            OpenViewScreenCommand = new Command(OpenViewcreen);

            OpenSettingPopupRequest = new InteractionRequest<Confirmation>();
            CancelCommand = new Command(CancelInteraction);
            WindowMinimizeCommand = new DelegateCommand<object>(WindowMinimize);
            WindowRestoreMaximizeCommand = new DelegateCommand<object>(WindowRestoreMaximize);
            WindowCloseCommand = new DelegateCommand(WindowClose);
            WindowPreviewCloseCommand = new DelegateCommand(WindowCanClose);

            CloseApplicationCommand = GlobalCommands.CloseApplicationCommand;
            // Registering the local close command into the global composite means that any module
            // executing CloseApplicationCommand runs WindowClose here.
            CloseApplicationCommand.RegisterCommand(WindowCloseCommand);

            PreviewCloseApplicationCommand = GlobalCommands.PreviewCloseApplicationCommand;
            // Likewise, executing the global preview-close command runs WindowCanClose, which is
            // the path that checks for unsaved programs before closing.
            PreviewCloseApplicationCommand.RegisterCommand(WindowPreviewCloseCommand);


            _communicationService.SubscribeToEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(HandleOpenSettingsViewEvent);
            _communicationService.SubscribeToEvent<LookAndFeelChangedEvent, LookAndFeelChangedEventArgs>(HandleLookAndFeelChangedEvent);


            // Starts as an empty delegate so it can be invoked before anything else assigns it.
            CloseAssociatedWindow = () => { };


            //setting logo image
            LogoImage = _applicationSettingsService.LookAndFeel.LogoImagePath;

            OpenAboutPopupRequest = new InteractionRequest<Confirmation>();
            // Removing before adding leaves exactly one subscription of this handler even if it
            // was already attached, since removing an absent handler does nothing. ConnectedMotor
            // must be non-null at this point.
            sharedVariablesService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;
            sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
        }

        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsBusy affects CanOpenSettingsScreen, so other property changes are ignored to
            // avoid needless re-queries.
            if (e.PropertyName != "IsBusy")
                return;

            OpenSettingsScreenCommand.RaiseCanExecuteChanged();
        }

        #endregion
        #region Public Visual Properties
        #region Command Properties

        /// <summary>
        /// handle opening of help
        /// </summary>
        public ICommand OpenHelpScreenCommand { get; private set; }
        private void OpenHelpScreen()
        {
            _helpService.OpenHelp();
        }

        /// <summary>
        /// handle opening of about popup
        /// </summary>
        public ICommand OpenAboutScreenCommand { get; private set; }
        private void OpenAboutScreen()
        {
            RaiseAboutScreen();
        }

        private void RaiseAboutScreen()
        {
            OpenAboutPopupRequest.Raise(new OpenAboutNotification { Title = Resources.AboutViewTitle });
        }

        /// <summary>
        /// handle opening of settings popup
        /// </summary>
        public Command OpenSettingsScreenCommand { get; }
        /// <summary>
        /// create the cancel command
        /// </summary>
        public ICommand CancelCommand
        {
            get; set;
        }

        /// <summary>
        /// command to listen to restore panels defaults click on the menu
        /// </summary>
        public ICommand RestorPanelsDefaultCommand
        {
            get { return _restorPanelsDefaultCommand ?? (_restorPanelsDefaultCommand = new Command(HandleRestorPanelsDefaultCommand)); }
            set { _restorPanelsDefaultCommand = value; }
        }
        private void OpenSettingsScreen()
        {
            RaiseSettingScreen();
        }

        private bool CanOpenSettingsScreen()
        {
            // Enabled when no motor is connected or when the connected motor reports not busy; a
            // busy motor disables settings.
            return _sharedVariablesService.ConnectedMotor == null || _sharedVariablesService.ConnectedMotor?.IsBusy == false;
        }
        /// <summary>
        /// Opens the settings popup on the given tab, Communication by default; the empty callback
        /// means nothing runs when the popup closes.
        /// </summary>
        private void RaiseSettingScreen(SettingSection selectedSettingTab = SettingSection.Communication)
        {
            OpenSettingPopupRequest.Raise(new OpenSettingNotification
            {
                Title = Resources.SettingsTitle,
                SettingSection = selectedSettingTab
            }, returned => { });
        }

        /// <summary>
        /// handle opening of view popup
        /// </summary>
        public ICommand OpenViewScreenCommand { get; private set; }
        private void OpenViewcreen()
        {
            // Flips the panels menu between shown and hidden on each execution.
            if (ShowPanelsMenu)
                ShowPanelsMenu = false;
            else
                ShowPanelsMenu = true;  
        }
        /// <summary>
        /// cancel the dialog request.
        /// </summary>
        public void CancelInteraction()
        {

        }


        /// <summary>
        /// handle OpenViewPopup mouse leave click
        /// </summary>
        public ICommand OnLeaveViewMenuCommand
        {
            get { return _onLeaveViewMenuCommand ?? (_onLeaveViewMenuCommand = new Command(HandleOnLeaveViewMenuCommand)); }
            set { _onLeaveViewMenuCommand = value; }
        }

        //make the parameter object type so, commmand will be applied for desktop and silverlight apps on the same object
        public DelegateCommand<object> WindowMinimizeCommand
        {
            get;
            private set;
        }

        private void WindowMinimize(object parameter)
        {
            // The view passes the window as the command parameter; anything that is not a Window
            // makes the command do nothing.
            Window window = parameter as Window;
            if (window == null)
                return;

            window.WindowState = WindowState.Minimized;
        }

        public DelegateCommand<object> WindowRestoreMaximizeCommand
        {
            get;
            private set;
        }       

        private void WindowRestoreMaximize(object parameter)
        {
            Window window = parameter as Window;
            if (window == null)
                return;

            // Maximized goes to Normal, while Normal or Minimized goes to Maximized.
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        public CompositeCommand CloseApplicationCommand { get; }
        public CompositeCommand PreviewCloseApplicationCommand { get; }
        public DelegateCommand WindowCloseCommand
        {
            get;
        }

        public DelegateCommand WindowPreviewCloseCommand
        {
            get;
        }
        private void WindowClose()
        {
            // Publishing before Shutdown lets subscribers react to closing while the application
            // is still running.
            _communicationService.PublishEvent<ApplicationClosingEvent>();
            Application.Current.Shutdown();
        }

        private void WindowCanClose()
        {
            // Collects the motor program views open in the content region; any one with unsaved
            // changes blocks closing without a prompt.
            var vms = _navigationservice.GetOpenedDockableContentViewModels<MotorProgramViewModel>(GlobalRegions.ContentRegion);
            bool canClose = true;
            vms.ForEach(vm =>
            {
                if (vm.IsDirty)
                {
                    // The return only leaves this lambda, so ForEach still visits the remaining
                    // items; the flag already holds the answer.
                    canClose = false;
                    return;
                }
            });

            if (!canClose)
            {
                // When programs are unsaved, the user's answer to the confirmation dialog decides;
                // when none are, no dialog is shown.
                canClose = _interactivityService.ConfirmationDialog(string.Format(Resources.Msg_ApplicationCloseNotSavedBody), Resources.Msg_ApplicationCloseNotSavedHeader);
            }

            if (canClose)
            {
                // Runs the global close command, which reaches WindowClose through the
                // registration made in the constructor.
                CloseApplicationCommand.Execute(null);
            }
        }
        #endregion
        #endregion

        #region Private Methods

        #region Events

        private void HandleOpenSettingsViewEvent(OpenSettingsViewEventArgs args)
        {
            RaiseSettingScreen(args.SettingSection);
        }

        private void HandleLookAndFeelChangedEvent(LookAndFeelChangedEventArgs args)
        {
            // The logo always follows the current settings, while the theme is reapplied only when
            // the event marks it as changed.
            LogoImage = _applicationSettingsService.LookAndFeel.LogoImagePath;
            if (args.ThemeIsDirty)
            {
                _micsellaneous.AsyncUIOperation((s, e) =>
                {
                    // The resource provider is resolved from the service locator when the
                    // operation runs, not held in a field.
                    ServiceLocator.Current.GetInstance<IResourceProvider>().SetTheme(args.PreferredTheme);
                }).Start();
            }
        }

        private void HandleRestorPanelsDefaultCommand()
        {
            // Carries no payload; subscribers such as the pane and panel menu item view models
            // reset their own defaults.
            _communicationService.PublishEvent<RestoreApplicationPanelsDefaultsEvent>();
        }

        private void HandleOnLeaveViewMenuCommand()
        {
            // Toggles rather than closes, so this behaves the same as the open-view command.
            ShowPanelsMenu = !ShowPanelsMenu;
        }
        #endregion Events
        #endregion Private Methods
    }
}
