/*
 * Keeps a menu checkbox in step with the utilities panel's visibility. The flag starts true,
 * follows every panel-state event whose view type is UtilitiesView, and returns to true on the
 * restore-defaults event. Executing the command publishes that same panel-state event type, so
 * every subscriber, including this one, reacts to the one message.
 */
using System.Windows.Input;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Views;

namespace DorsaTra.ViewModels.ToolboxPanelMenuItemsViewModels
{
    public class UtilitiesPanelMenuItemViewModel : ViewModelBase
    {
        #region members

        ICommunicationService _communicationService;

        bool _isUtilitiesPanelOpened;

        private ICommand _handleUtilitiesPanelCommand;

        #endregion members

        #region ctor

        public UtilitiesPanelMenuItemViewModel(ICommunicationService communicationService)
        {
            IsUtilitiesPanelOpened = true;

            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(HandelPanelVisibilityChanged);
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        private void HandelPanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            // Events for other panels share this event type, so the view type filter keeps them
            // from changing this flag.
            if (args.ViewType == typeof(UtilitiesView))
            {
                // IsClosed true gives false here, and IsClosed false gives true.
                IsUtilitiesPanelOpened = !args.IsClosed;
            }
        }

        /// <summary>
        /// Marks the panel as opened again and ignores the payload.
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsUtilitiesPanelOpened = true;
        }

        #endregion ctor

        #region properties

        /// <summary>
        /// returns if utilities panel is opened or close
        /// </summary>
        public bool IsUtilitiesPanelOpened
        {
            get
            {
                return _isUtilitiesPanelOpened;
            }
            set
            {
                SetProperty(ref _isUtilitiesPanelOpened, value);
            }
        }

        #endregion

        #region command

        /// <summary>
        /// Open Utilities Panel
        /// </summary>
        public ICommand HandleUtilitiesCommand
        {
            get { return _handleUtilitiesPanelCommand ?? (_handleUtilitiesPanelCommand = new GenericCommand<bool?>(HandleUtilitiesCommandExecute)); }
            set { _handleUtilitiesPanelCommand = value; }
        }

        private void HandleUtilitiesCommandExecute(bool? isShow)
        {
            // The checkbox value is inverted into IsClosed, so true publishes IsClosed false,
            // asking for the panel to be shown. A null parameter throws from .Value, so the
            // binding must supply a bool.
            _communicationService.PublishEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(new ApplicationPanelViewStateChangedEventArgs(!isShow.Value, typeof(UtilitiesView)));
        }

        #endregion
    }
}
