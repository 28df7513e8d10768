/*
 * Does for the tools panel what the utilities menu item does for its panel. It keeps a flag that
 * starts true, tracks panel-state events whose view type is ToolsView, and resets to true when
 * panel defaults are restored. The command turns the checkbox state into a published panel-state
 * event for ToolsView.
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
    public class ToolPanelMenuItemViewModel : ViewModelBase
    {
        #region members

        ICommunicationService _communicationService;

        bool _isToolsPanelOpened;

        private ICommand _handleToolsPanelCommand;

        #endregion members

        #region ctor

        public ToolPanelMenuItemViewModel(ICommunicationService communicationService)
        {
            // The initial state is set before subscribing, so the default does not depend on any
            // event arriving.
            IsToolsPanelOpened = true;
            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(HandelPanelVisibilityChanged);
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(OnRestoreApplicationPanelsDefaultsEvent);
        }

        private void HandelPanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            // Only events for ToolsView change this flag; events for other panels leave it as it
            // is.
            if (args.ViewType == typeof(ToolsView))
            {
                IsToolsPanelOpened = !args.IsClosed;
            }
        }

        private void OnRestoreApplicationPanelsDefaultsEvent(object param)
        {
            // Restoring defaults always marks the tools panel as opened, whatever its current
            // state.
            IsToolsPanelOpened = true;
        }

        #endregion ctor

        #region properties

        /// <summary>
        /// returns if tools panel is opened or close
        /// </summary>
        public bool IsToolsPanelOpened
        {
            get
            {
                return _isToolsPanelOpened;
            }
            set
            {
                SetProperty(ref _isToolsPanelOpened, value);
            }
        }

        #endregion

        #region command

        /// <summary>
        /// Open Tools Panel
        /// </summary>
        public ICommand HandleToolsCommand
        {
            get { return _handleToolsPanelCommand ?? (_handleToolsPanelCommand = new GenericCommand<bool?>(HandleToolsCommandExecute)); }
            set { _handleToolsPanelCommand = value; }
        }

        private void HandleToolsCommandExecute(bool? isShow)
        {
            // isShow false publishes IsClosed true, an event that the constructor's subscription
            // also matches. isShow must not be null, because .Value is read without a check.
            _communicationService.PublishEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(new ApplicationPanelViewStateChangedEventArgs(!isShow.Value, typeof(ToolsView)));
        }

        #endregion
    }
}
