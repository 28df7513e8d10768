/*
 * Backs the serial number dialog used to recover motor data, which is shown through a Prism
 * interaction request. The host hands in a MotorRecoveryNotification through Notification and a
 * FinishInteraction callback. OK validates the serial number, copies it into a fresh
 * DataRecoveryInfo on the notification and marks it confirmed, while Cancel clears it; either way
 * the form resets and closes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class MotorRecoveryRequestViewModelBase : ViewModelBase, Shared.MVVM.ViewModels.Interfaces.IDataForm, Prism.Interactivity.InteractionRequest.IInteractionRequestAware
    {
        #region data members
        /// <summary>
        /// Replaced rather than cleared on every reset, so holders of an earlier instance keep
        /// their value.
        /// </summary>
        public DataRecoveryInfo Model;
        private MotorRecoveryNotification _notification;
        private string _serialNumber;
        private bool _isEditMode;
        #endregion

        #region constructor
        public MotorRecoveryRequestViewModelBase() : this(new DataRecoveryInfo())
        {
        }

        public MotorRecoveryRequestViewModelBase(DataRecoveryInfo model)
        {
            Model = model;

            OkCommand = new Command(AcceptInteraction);
            CancelCommand = new Command(CancelInteraction);
        }
        #endregion

        #region public properties

        /// <summary>
        /// Accepts 1 to 20 characters, letters and digits only: "AB12" passes, while "AB-12" and an
        /// empty string fail.
        /// </summary>
        [MaxLength(20, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "SerialNumberLengthValidationMessage")]
        [RegularExpression("^[a-zA-Z0-9]+$", ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "SerialNumberCharactersValidationMessage")]
        [Required(ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "SerialNumberRequiredValidationMessage")]
        public virtual string SerialNumber
        {
            // The getter reads Model; the private field only backs SetProperty's change
            // notification.
            get { return Model.SerialNumber; }
            set
            {
                SetProperty(ref _serialNumber, value);
                Model.SerialNumber = value;
            }
        }

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { SetProperty(ref _isEditMode, value); }
        }

        #endregion

        #region operations
        public Command OkCommand { get; private set; }

        public Command CancelCommand { get; private set; }

        public virtual void AcceptInteraction()
        {
            // Invalid input leaves the dialog open and writes nothing to the notification.
            Validate();
            if (!IsValid)
                return;

            
                {
                    if (_notification != null)
                    {
                        // The caller receives its own object holding only the serial number.
                        _notification.DataRecoveryInfo = new DataRecoveryInfo
                        {
                            SerialNumber = Model.SerialNumber
                        };

                        _notification.Confirmed = true;
                    }

                    // The reset must come after the copy, since it replaces Model and empties
                    // SerialNumber.
                    ResetViewModel();

                    FinishInteraction();
                }
        }

        public virtual void CancelInteraction()
        {
            // Cancel reports no data and an unconfirmed result.
            if (_notification != null)
            {
                _notification.DataRecoveryInfo = null;
                _notification.Confirmed = false;
            }

            ResetViewModel();

            FinishInteraction();
        }

        #endregion

        #region IInteractionRequestAware implementation

        public Action FinishInteraction { get; set; }


        public Prism.Interactivity.InteractionRequest.INotification Notification
        {
            get { return _notification; }

            set
            {
                // Notifications of any other type are ignored and the previous one is kept.
                var recoveryNotification = value as MotorRecoveryNotification;

                if (recoveryNotification != null)
                {
                    _notification = recoveryNotification;
                    OnPropertyChanged(() => Notification);
                }
            }
        }

        #endregion

        protected virtual void ResetViewModel()
        {
            // Model is replaced first, so the empty serial number is written into the new instance
            // and the view is notified.
            Model = new DataRecoveryInfo();
            SerialNumber = string.Empty;
        }

    }

    public class MotorRecoveryRequestViewModel : MotorRecoveryRequestViewModelBase
    {
        #region constructor
        public MotorRecoveryRequestViewModel() : this(new DataRecoveryInfo())
        {
        }

        public MotorRecoveryRequestViewModel(DataRecoveryInfo model)
        :base(model)
        {
        }
    
        #endregion
        /// <summary>
        /// Resets in the same way as the base: a fresh model, then an empty serial number.
        /// </summary>
        protected override void ResetViewModel()
        {
            Model = new DataRecoveryInfo();
            SerialNumber = string.Empty;
        }

    }
}
