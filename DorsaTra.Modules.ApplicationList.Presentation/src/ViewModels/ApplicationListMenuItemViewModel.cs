/*
 * The Applications entry of the View menu: shows whether the applications panel is open and turns
 * the menu toggle into a show or hide request for ApplicationsView (ApplicationListModule handles
 * it). It follows the panel's view-state events and the restore-defaults event, which reopens it.
 */
using System.Windows.Input;
using DorsaTra.Modules.ApplicationList.Presentation.Views;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
    public class ApplicationListMenuItemViewModel : ViewModelBase
    {
        private readonly ICommunicationService _communicationService;
        private bool _isApplicationsPanelOpened;
        private ICommand _handleApplicationsPanelCommand;

        public ApplicationListMenuItemViewModel(ICommunicationService communicationService)
        {
            // The panel is registered open when the module starts.
            IsApplicationsPanelOpened = true;

            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(HandlePanelVisibilityChanged);
            _communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        public bool IsApplicationsPanelOpened
        {
            get { return _isApplicationsPanelOpened; }
            set { SetProperty(ref _isApplicationsPanelOpened, value); }
        }

        /// <summary>
        /// The bool? parameter is the requested shown state.
        /// </summary>
        public ICommand HandleApplicationsPanelCommand
        {
            get
            {
                return _handleApplicationsPanelCommand ?? (_handleApplicationsPanelCommand =
                    new GenericCommand<bool?>(HandleApplicationsPanelCommandExecute));
            }
        }

        private void HandlePanelVisibilityChanged(ApplicationPanelViewStateChangedEventArgs args)
        {
            if (args.ViewType == typeof(ApplicationsView))
            {
                IsApplicationsPanelOpened = !args.IsClosed;
            }
        }

        private void HandleRestoreApplicationPanelsDefaultsEvent(CommunicationEventArgsBase args)
        {
            IsApplicationsPanelOpened = true;
        }

        private void HandleApplicationsPanelCommandExecute(bool? isShown)
        {
            _communicationService.PublishEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(
                new ApplicationPanelViewStateChangedEventArgs(!isShown.GetValueOrDefault(), typeof(ApplicationsView)));
        }
    }
}
