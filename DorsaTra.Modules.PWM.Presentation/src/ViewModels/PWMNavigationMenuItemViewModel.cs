/*
 * Backs the navigation menu entry for the PWM screen. Its command shows PWMView in the content
 * region, IsChecked follows which tool is active, and IsPWMControllerVisible follows the chosen
 * communication interface. The constructor checks its services and sets the initial visibility
 * from application settings. It then subscribes to two events on the communication service. Both
 * handlers run on the publisher's thread and only set properties, so the entry's state updates as
 * navigation and interface settings change.
 */
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using System;
using System.Windows.Input;
using DorsaTra.Shared.ApplicationSettings;
using Prism.Mvvm;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Common;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Modules.PWM.Presentation.Views;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Shared.MVVM.Commands;
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Events;

namespace DorsaTra.Modules.PWM.Presentation.ViewModels
{
    public class PWMNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private readonly ISharedVariablesService _sharedVairableService;
        private bool _isChecked;
        private bool _isPWMControllerVisible;
        private readonly INavigationService _navigationService;
        private readonly IInteractivityService _interactivityService;
        private readonly ILicenseProvider _licenseProvider;

        public PWMNavigationMenuItemViewModel(INavigationService navigationService, ICommunicationService communicationService, ISharedVariablesService sharedVairableService,
            IInteractivityService interactivityService, ILicenseProvider licenseProvider, IApplicationSettingsService appService)
        {
            // Every check runs before any subscription, so a rejected argument throws before a
            // handler is attached.
            if (navigationService == null)
                throw new ArgumentNullException("navigationService");

            _navigationService = navigationService;

            if (sharedVairableService == null)
                throw new ArgumentNullException("sharedVairableService");

            _sharedVairableService = sharedVairableService;

            if (interactivityService == null)
                throw new ArgumentNullException("interactivityService");

            _interactivityService = interactivityService;

            if (licenseProvider == null)
                throw new ArgumentNullException("licenseProvider");
            _licenseProvider = licenseProvider;
            if (communicationService == null)
                throw new ArgumentNullException(nameof(communicationService));

            // The entry is visible when no interface is configured (CommInterface is null) or when
            // SerialBox is selected; any other interface type hides it.
            IsPWMControllerVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox;

            DisplayPWMCommand = new Command(DisplayPWM);

            // The handler runs for every tool's state event, not just PWM's.
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, Shared.ModulesCommunication.Events.Args.ToolsNavigationStateEventArgs>(arg =>
                {
                    // The entry is checked only when the event names PWM and reports it active.
                    // For example, (PWM, true) gives true, (PWM, false) gives false, and any other
                    // menu with IsActive true gives false, which clears the highlight.
                    IsChecked = arg.ToolsMenu == ToolsMenu.PWM && arg.IsActive;

                }, ThreadOption.PublisherThread);

            communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(arg =>
                {
                    // This repeats the rule used at construction, so the two expressions must be
                    // kept identical for visibility to stay consistent.
                    IsPWMControllerVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox;
                }, ThreadOption.PublisherThread, true);
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public bool IsPWMControllerVisible
        {
            get
            {
                return _isPWMControllerVisible;
            }
            set
            {
                SetProperty(ref _isPWMControllerVisible, value);
            }
        }

        public ICommand DisplayPWMCommand { get; private set; }

        public float OrderIndex
        {
            get
            {
               // This fixed position value is reported through IOrder and does not change at
               // runtime.
               return 5;
            }
        }

        private void DisplayPWM()
        {
            // The region name must match the name the shell registered, or PWMView cannot be
            // placed.
            _navigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(PWMView));
        }
    }
}
