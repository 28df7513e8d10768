/*
 * Backs the motor type prompt dialog: it lists the model's available motors, preselects one and,
 * on OK, writes the choice back into the shared MotorPromptModel for the caller to read. The Prism
 * host supplies the MotorTypePromptDialog notification and the FinishInteraction callback.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Common.Models;
using DorsaTra.Modules.MotorProgram.Notifications;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class MotorTypePromptViewModel : ViewModelBase, Prism.Interactivity.InteractionRequest.IInteractionRequestAware
    {
        #region data members
        private MotorPromptModel _model;
        private MotorTypePromptDialog _notification;
        #endregion

        #region constructor
        public MotorTypePromptViewModel(MotorPromptModel model)
        {
            _model = model;
            OkCommand = new Command(AcceptInteraction);
            CancelCommand = new Command(CancelInteraction);

            // Keeps an earlier choice, otherwise takes the first available motor, so
            // AvailableMotors needs at least one entry or the indexing throws.
            if (_model.SelectedMotor != null)
            {
                SelectedMotor = _model.SelectedMotor;
            }
            else
            {
                SelectedMotor = _model.AvailableMotors[0];
            }

            DialogText = _model.DialogText;
            OnPropertyChanged(() => DialogText);
        }
        #endregion

        #region public properties

        public Command OkCommand { get; private set; }

        public Command CancelCommand { get; private set; }

        public List<MotorTypeModel> AvailableMotors
        {
            get { return _model.AvailableMotors; }
        }

        /// <summary>
        /// Plain auto property: changing it raises no notification and leaves the model untouched
        /// until OK.
        /// </summary>
        public MotorTypeModel SelectedMotor { get; set; }

        public string DialogText { get; set; }

        #endregion

        #region operations

        public virtual void AcceptInteraction()
        {
            Validate();
            if (!IsValid)
                return;

            {
                // Without a notification the choice is not written back, but the dialog still
                // closes.
                if (_notification != null)
                {
                    _model.SelectedMotor = SelectedMotor;
                    _notification.Confirmed = true;
                }

                FinishInteraction();
            }
        }

        public virtual void CancelInteraction()
        {
            if (_notification != null)
            {
                // Cancel leaves the model's SelectedMotor as it was.
                _notification.Confirmed = false;
            }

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
                var motorProgramNotification = value as MotorTypePromptDialog;

                if (motorProgramNotification != null)
                {
                    _notification = motorProgramNotification;
                    OnPropertyChanged(() => Notification);
                }
            }
        }

        #endregion
    }
}
