/*
 * Backs an append, overwrite or cancel choice shown through a Prism interaction request. Prism
 * passes in the notification through Notification and supplies FinishInteraction. Each command
 * writes the choice into the notification first and then calls FinishInteraction to close the
 * dialog, so the code that raised the request reads Confirmed and Append once the interaction
 * completes.
 */
using System;
using DorsaTra.Modules.BlakBoxReport.Presentation.Notifications;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using Prism.Interactivity.InteractionRequest;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class ExportBlaKBoxOptionsViewModel : ViewModelBase, IInteractionRequestAware, IDataForm
    {
        private bool _isEditMode;
        private bool _append;
        private ExportBlaKBoxOptionsNotification _notification;
        public ExportBlaKBoxOptionsViewModel()
        {
            AppendCommand = new Command(OnAppend);
            CancelCommand = new Command(OnCancel);
            OverwriteCommand = new Command(OnOverwrite);
        }
        private void OnAppend()
        {
            CloseAndSetAppend(true);
        }
        private void OnOverwrite()
        {
            CloseAndSetAppend(false);
        }
        private void OnCancel()
        {
            // Without a notification nothing is recorded, but the dialog still closes.
            if (_notification != null)
            {
                _notification.Confirmed = false;
            }
            FinishInteraction();
        }
        public Command AppendCommand { get; private set; }
        public Command OverwriteCommand { get; private set; }
        public Command CancelCommand { get; private set; }
        public Action FinishInteraction { get; set; }
        public INotification Notification
        {
            get
            {
                return _notification;
            }
            set
            {
                // A notification of any other type is ignored and the previous one is kept.
                if (value is ExportBlaKBoxOptionsNotification)
                {
                    _notification = value as ExportBlaKBoxOptionsNotification;
                    OnPropertyChanged(() => Notification);
                }
            }
        }
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { SetProperty(ref _isEditMode, value); }
        }
        public bool Append
        {
            get { return _append; }
            set { SetProperty(ref _append, value); }
        }
        public void CloseAndSetAppend(bool flag)
        {
            // Validate and IsValid come from the base class. When validation fails the dialog
            // stays open and the notification is left untouched.
            Validate();
            if (!IsValid)
                return;
            if (_notification != null)
            {
                // Only the notification's Append is written, not this view model's Append
                // property. Cancel never changes Append and only clears Confirmed.
                _notification.Append = flag;
                _notification.Confirmed = true;
            }
            FinishInteraction();
        }
    }
}
