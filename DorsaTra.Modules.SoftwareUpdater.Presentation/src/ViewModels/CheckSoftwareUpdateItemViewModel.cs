/*
 * Drives the check-for-updates toolbar button. Running its command first publishes an
 * allowed-query event, and it publishes CheckToolboxUpdateEvent only if no subscriber marked that
 * query as handled. IsChecked follows the utilities navigation state events. IsAllowed is set once
 * from the current settings in the constructor and then again on every profile change event, and
 * it is true only for Administrator. OrderIndex ranks the button among toolbar items by its
 * ButtonsOrder entry.
 */
namespace DorsaTra.Modules.SoftwareUpdater.Presentation.ViewModels
{
    using System;
    using System.Windows.Input;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using DorsaTra.Common;
    using DorsaTra.Shared.MVVM.Commands;
    using DorsaTra.Shared.MVVM.ViewModels;
    using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
    using DorsaTra.Shared.ModulesCommunication.Events;
    using DorsaTra.Shared.ModulesCommunication.Events.Args;
    using DorsaTra.Shared.ModulesCommunication.Interfaces;
    using DorsaTra.Shared.Navigation.Interfaces;
    using Prism.Events;
    using Prism.Mvvm;

    public class CheckSoftwareUpdateItemViewModel : ViewModelBase, IOrder

    {
        #region Fields

        private readonly ICommunicationService _communicationService;

        private bool _isChecked;

        private bool _isAllowed;
        
        #endregion Fields

        #region Construction

        public CheckSoftwareUpdateItemViewModel(ICommunicationService communicationService, IApplicationSettingsServiceBase applicationSettingsService)
        {
            _communicationService = communicationService;
            
            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException(nameof(applicationSettingsService));
            }

            this.CheckForToolboxUpdatesCommand = new Command(this.CheckForToolboxUpdates);

            // Subscribe to navigation state change
            this.SubscribeToSelectionChange(communicationService);

            // Subscribe to user profile changes.
            this.SubscribeToUserProfileChanges(communicationService);

            // Seeds IsAllowed from the stored profile, so the button is correct before any profile
            // change event arrives. The subscriptions are made just before this, so later changes
            // are also picked up.
            this.OnUserProfileChanged(new UserProfileChangedEventArgs(applicationSettingsService.UserProfile.UserProfileSelection));
        }

        #endregion Construction

        #region Public Properties

        public ICommand CheckForToolboxUpdatesCommand { get; }

        public float OrderIndex => ButtonsOrder.Utilities.SoftwareUpdates;

        public bool IsChecked
        {
            get { return this._isChecked; }
            set { this.SetProperty(ref this._isChecked, value); }
        }

        public bool IsAllowed
        {
            get { return this._isAllowed; }
            set { this.SetProperty(ref this._isAllowed, value); }
        }

        #endregion Public Properties

        #region Private Methods

        private void CheckForToolboxUpdates()
        {
            // Handled starts false and is read as soon as the publish call returns. A subscriber
            // can therefore block the update check only by setting it during that call.
            var args = new CommunicationEventArgsBase { Handled = false };
            _communicationService.PublishEvent<CheckSoftwareUpdateAllowedEvent, CommunicationEventArgsBase>(args);
            if (!args.Handled)
            {
                _communicationService.PublishEvent<CheckToolboxUpdateEvent>(null);
            }
        }

        /// <summary>
        /// The handler runs on the publisher's thread (ThreadOption.PublisherThread). IsChecked
        /// becomes true only when the selected utilities menu is SoftwareUpdates, and any other
        /// selection clears it.
        /// </summary>
        private void SubscribeToSelectionChange(ICommunicationService communicationService)
        {
            // Raised by other modules to indicate a change in selection in the navigator
            communicationService.SubscribeToEvent<UtilitiesNavigationStateEvent,
                UtilitiesNavigationStateEventArgs>(arg => { this.IsChecked = arg.UtilitiesMenu == UtilitiesMenu.CheckSoftwareUpdate; }, ThreadOption.PublisherThread);
        }

        #endregion Private Methods

        #region Event handlers

        private void SubscribeToUserProfileChanges(ICommunicationService communicationService)
        {
            communicationService.SubscribeToEvent<UserProfileChangedEvent, UserProfileChangedEventArgs>(this.OnUserProfileChanged);
        }

        private void OnUserProfileChanged(UserProfileChangedEventArgs args)
        {
            // Null arguments or a null profile count as Administrator, which allows the button.
            // Any other profile, such as a technician profile, sets IsAllowed to false.
            var profile = args?.UserProfileType ?? UserProfileTypes.Administrator;
            this.IsAllowed = profile == UserProfileTypes.Administrator;
        }

        #endregion
    }
}
