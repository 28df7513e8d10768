/*
 * Tracks whether the My Devices panels are open for a menu item and turns menu toggles into panel
 * show or hide requests. It subscribes to panel view-state events and sets IsMyDevicesPanelOpened
 * when any of the three device views opens or closes, and the restore-defaults event marks it open
 * again. The toggle command publishes the same view-state event type for ConnectedMotorsView,
 * which the handler's filter also matches.
 */
using System.Windows.Input;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.ConnectedMotors.Presentation.ViewModels
{
    public class MyDevicesMenuItemViewModel : ViewModelBase
    {
        #region private data

        private readonly ICommunicationService _communicationService;
        private bool _isMyDevicesPanelOpened;
        private ICommand _handleMyDevicesPanelCommand;

        #endregion

        public MyDevicesMenuItemViewModel(ICommunicationService communicationService)
        {
            // Starts as open, the same state the restore-defaults event sets.
            IsMyDevicesPanelOpened = true;

            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<Shared.ModulesCommunication.Events
                .ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(
                (ApplicationPanelViewStateChangedEventArgs args) =>
                    HandlePanelVisibilityChanged(args));

            _communicationService.SubscribeToEvent<Shared.ModulesCommunication.Events
                .RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        #region event handling

        /// <summary>
        /// Events for views other than the three device views leave the flag unchanged.
        /// </summary>
        private void HandlePanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            // If this was one of the panels related to this module then update the menu item items state accordingly.
            if (args.ViewType == typeof(Views.ConnectedMotorsView) ||
                args.ViewType == typeof(Views.ConnectedAldazaDeviceView) ||
                args.ViewType == typeof(Views.ConnectedFeigDeviceView))
            {
                // IsClosed is inverted, so a closed view clears the flag.
                IsMyDevicesPanelOpened = !args.IsClosed;
            }
        }
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsMyDevicesPanelOpened = true; 
        }
        #endregion

        /// <summary>
        /// Gets or sets a value that denotes whether a My Devices dockable panel is opened.
        /// </summary>
        public bool IsMyDevicesPanelOpened
        {
            get
            {
                return _isMyDevicesPanelOpened;
            }
            set
            {
                SetProperty(ref _isMyDevicesPanelOpened, value);
            }
        }

        public ICommand HandleMyDevicesPanelCommand
        {
            get
            {
                // Created on first read; the bool? parameter is the requested shown state.
                return _handleMyDevicesPanelCommand ?? (_handleMyDevicesPanelCommand =
                    new GenericCommand<bool?>(isShown => HandleApplicationsPanelCommandExecute(isShown)));
            }
            set
            {
                _handleMyDevicesPanelCommand = value;
            }
        }


        /// <summary>
        /// Sends an event to notify that the My Devices menu item's view state changed.
        /// </summary>
        void HandleApplicationsPanelCommandExecute(bool? isShown)
        {
            // isShown must not be null, because .Value throws InvalidOperationException. The first
            // argument is !isShown, so a request to show passes false.
            _communicationService.PublishEvent<DorsaTra.Shared.ModulesCommunication.Events
                .ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(
                new ApplicationPanelViewStateChangedEventArgs(!isShown.Value,
                    typeof(Views.ConnectedMotorsView)));
        }
    }
}
