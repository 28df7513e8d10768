/*
 * Drives the ribbon button that starts a new motor program. The current selection from the
 * application list arrives through SelectedModel, which enables the command unless a program is
 * selected. Executing the command publishes a NewProgramEvent through the communication service,
 * carrying the selected motor type or application.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class NewButtonsBaseViewModel : ViewModelBase, IOrder, IApplicationListSelection
    {
        #region Privates
        private readonly ICommunicationService _communicationService;
        protected object _selectedModel;
        private bool _canExecuteNew;
        private Command _addNewCommand;
        #endregion

        #region Propeties
        /// <summary>
        /// Define the order which controSHould be create inside the ribbon tape
        /// </summary>
        public float OrderIndex
        {
            get { return -15; }
        }

        public object SelectedModel
        {
            get { return _selectedModel; }
            set
            {
                SetProperty(ref _selectedModel, value);
                // Every assignment re-evaluates the command, even when the value is unchanged.
                OnApplicationListSelectedItemChanged();
            }
        }

        public bool CanExecuteNew
        {
            get { return _canExecuteNew; }
            set
            {
                SetProperty(ref _canExecuteNew, value);
            }
        }

        public Command AddNewCommand
        {
            get
            {
                // Created on first use; its can-execute check reads CanExecuteNew, and views learn
                // of changes only through RaiseCanExecuteChanged.
                return _addNewCommand ?? (_addNewCommand = new Command(PublishEventNewProgramEvent, ()=>CanExecuteNew));
            }
            set { _addNewCommand = value; }
        }
        #endregion

        #region Constructor
        public NewButtonsBaseViewModel()
        {
        
        }
        public NewButtonsBaseViewModel(ICommunicationService communicationService)
        {
            // A null service throws NullReferenceException carrying the parameter name.
            if (communicationService == null)
                throw new System.NullReferenceException("communicationService");

            _communicationService = communicationService;
        }
        #endregion

        #region Functions

        private void OnApplicationListSelectedItemChanged()
        {
            // Only a selected program disables the button; null or any other type, including
            // MotorType and MotorApplicationInformation, enables it.
            if (_selectedModel is MotorProgramInformation)
            {
               CanExecuteNew = false;
            }
            else
            {
                CanExecuteNew = true;
            }

            // The button state is refreshed here because the can-execute check reads CanExecuteNew
            // only when asked.
            AddNewCommand.RaiseCanExecuteChanged();
        }

        public void PublishEventNewProgramEvent()
        {
            // Casting to the concrete type picks the matching event args constructor.
            if (_selectedModel is MotorType)
            {
                _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new
                    NewApplicationOrProgramBaseEventArgs((MotorType)_selectedModel));
                return;
            }

            if (_selectedModel is MotorApplicationInformation)
            {
                // Any other selection, such as null, publishes nothing.
                _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new
                  NewApplicationOrProgramBaseEventArgs((MotorApplicationInformation)_selectedModel));
                return;
            }

        }

        #endregion
    }
}
