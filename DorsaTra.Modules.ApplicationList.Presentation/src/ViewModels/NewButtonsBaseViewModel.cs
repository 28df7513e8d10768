/*
 * Backs the New button of the application list. The selected model decides whether New is enabled,
 * and executing it publishes NewProgramEvent for the selected motor type or application. Selecting
 * a program disables New, and any other selection enables it. When an appearance event lists the
 * supported motor types, New is enabled from the selection again only if the selected item's motor
 * title is in the list; otherwise it is disabled. Each change is followed by
 * RaiseCanExecuteChanged so bound buttons refresh.
 */
using System;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;


namespace DorsaTra.Modules.ApplicationList.Presentation.ViewModels
{
    /// <summary>
    /// Represents the new and the save buttons that belongs to the application List view model
    /// </summary>
    public class NewButtonsBaseViewModel : ViewModelBase, IOrder, IApplicationListSelection
    {
        #region Private variables

        private readonly ICommunicationService _communicationService;
        /// <summary>
        /// This field is protected, so derived classes can read it; in this class it changes only
        /// through SelectedModel.
        /// </summary>
        protected object _selectedModel;
        private bool _canExecuteNew;
        private Command _addNewCommand;

        #endregion

        public float OrderIndex => -15f;

        #region Constructors

        /// <summary>
        /// This constructor leaves the communication service unset and subscribes to nothing.
        /// </summary>
        public NewButtonsBaseViewModel()
        {
        }


        /// <summary>
        /// Public constructor of INewButtonsBaseViewModel
        /// </summary>
        /// <param name="communicationService"></param>
        public NewButtonsBaseViewModel(ICommunicationService communicationService)
        {
            if (communicationService == null)
                throw new NullReferenceException("communicationService");
            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<AppearanceMotorTypeChangedEvent, AppearanceMotorTypeEventArgs>(ChangeSupportedMotorViewAppearance);

        }

        /// <summary>
        /// Set to true only when an appearance event names the selected motor; this class never
        /// sets it back to false.
        /// </summary>
        public bool isMotorSupoported { get; set; }

        #endregion

        #region Public properties
        /// <summary>
        /// Gets/Sets selected model for this view model
        /// </summary>
        public object SelectedModel
        {
            get { return _selectedModel; }
            set
            {
                // The enabled state is recomputed after every assignment, even one that leaves the
                // value unchanged.
                SetProperty(ref _selectedModel, value);
                OnApplicationListSelectedItemChanged();
            }
        }

        /// <summary>
        /// Gets/Sets what should be CanExecute value for the New command
        /// </summary>
        public bool CanExecuteNew
        {
            get { return _canExecuteNew; }
            set { SetProperty(ref _canExecuteNew, value); }
        }

        /// <summary>
        /// Gets/Sets add new command for this view model
        /// </summary>
        public Command AddNewCommand
        {
            get
            {
                // Created on first read. CanExecute just reports CanExecuteNew, so every change to
                // that flag here is followed by RaiseCanExecuteChanged.
                return _addNewCommand ?? (_addNewCommand = new Command(PublishEventNewProgramEvent, () => CanExecuteNew));
            }
            set { _addNewCommand = value;}
        }



        #endregion

        #region Methods

        private void OnApplicationListSelectedItemChanged()
        {
            if (_selectedModel is MotorProgramInformation)
            {
                CanExecuteNew = false;
            }
            else
            {
                CanExecuteNew = true;
            }
            AddNewCommand.RaiseCanExecuteChanged();
        }

        public void PublishEventNewProgramEvent()
        {
            // A selection that is neither a motor type nor an application publishes nothing, even
            // when the command is enabled.
            if (_selectedModel is MotorType)
            {
                _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewApplicationOrProgramBaseEventArgs((MotorType)_selectedModel));
            }
            else if (_selectedModel is MotorApplicationInformation)
            {
               _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewApplicationOrProgramBaseEventArgs((MotorApplicationInformation)_selectedModel));
            }
        }

        private void ChangeSupportedMotorViewAppearance(AppearanceMotorTypeEventArgs args)
        {
            string _selectedMotor = string.Empty;
             
            // For a program, the motor title is reached through its application and motor type,
            // for an application through its motor type; with nothing selected no title matches.
            if(_selectedModel is MotorProgramInformation)
            {
                _selectedMotor = ((MotorProgramInformation)_selectedModel).Application.MotorType.Title;
            }
            else if (_selectedModel is MotorApplicationInformation)
            {
                _selectedMotor = ((MotorApplicationInformation)_selectedModel).MotorType.Title;
            }
            else if (_selectedModel is MotorType)
            {
                _selectedMotor = ((MotorType)_selectedModel).Title;
            }

            // Matching is by Title. A null args or list counts as no match and disables New. On a
            // match, the selection rule runs again, so a selected program still leaves New
            // disabled.
            if (args?.SupportedMotorTypesToBeView?.Any(supportedMotor => supportedMotor == _selectedMotor) == true)
            {
                isMotorSupoported = true;

                OnApplicationListSelectedItemChanged();
            }
            else
            {
                CanExecuteNew = false;
            }
            AddNewCommand.RaiseCanExecuteChanged();
        }
        #endregion


    }
}
