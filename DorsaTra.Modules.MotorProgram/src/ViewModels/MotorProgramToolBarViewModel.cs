/*
 * Holds toolbar state for a motor configuration screen: commands built lazily on first access, a
 * connected flag derived from the shared connected motor, and an interface check read from
 * settings. The constructor sets the flag once, then subscribes to the shared motor's
 * PropertyChanged so later changes recompute it, and Dispose removes that subscription. The shared
 * ConnectedMotor must already exist at construction and stay the same instance until Dispose,
 * since the handler is attached to and detached from it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common.Models;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class MotorProgramToolBarViewModel : ViewModelBase, IDataForm
    {
        // Shared variables
        private readonly ISharedVariablesService _sharedVariablesService;

        // Variables contained in the local settings file.
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        // Motor Type identifier.
        private readonly int _motorTypeIdentifier;

        private bool _isEditMode;
        private bool _motorTypeConnected;

        public MotorProgramToolBarViewModel(ISharedVariablesService sharedVariablesService, IApplicationSettingsServiceBase applicationSettingsService, int motorTypeIdentifier)
        {
            _sharedVariablesService = sharedVariablesService;
            _applicationSettingsService = applicationSettingsService;
            _motorTypeIdentifier = motorTypeIdentifier;

            // Sets the flag before subscribing, so the toolbar reflects the motor's current state
            // even if no change event ever fires.
            UpdatedConnectedMotor();

            // The subscription keeps this view model reachable from the shared motor until Dispose
            // is called.
            _sharedVariablesService.ConnectedMotor.PropertyChanged += ConnectedMotor_PropertyChanged;
        }

        # region Bindable Properties

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                SetProperty(ref _isEditMode, value);
            }
        }

        /// <summary>
        /// True while the connected motor is of the given motor type and not busy; for example,
        /// IsBusy true gives false, and SetProperty raises the change notification.
        /// </summary>
        public bool MotorTypeConnected
        {
            get { return _motorTypeConnected; }
            set { SetProperty(ref _motorTypeConnected, value); }
        }

        /// <summary>
        /// Read from settings on every get; returns false when no interface is configured, because
        /// the null check short-circuits before the type is read.
        /// </summary>
        public bool IsAldazaInterface
        {
            get
            {
                return _applicationSettingsService.CommInterface != null &&
                       _applicationSettingsService.CommInterface.SelectedCommInterfaceType ==
                       MELVAVEL.Shared.ApplicationSettings.Base.Enums.CommInterfaceEnum.Aldaza;
            }
        }

        #endregion

        #region Save Command

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Created on first get and cached; a command assigned through the setter replaces
                // it and is returned from then on.
                return _saveCommand ?? (_saveCommand = new Command(OnSaveCommand, CanSaveCommandExecute));
            }
            set { _saveCommand = value; }
        }

        private void OnSaveCommand()
        { 
        }

        private bool CanSaveCommandExecute()
        {
            return true;
        }

        public ICommand SaveAsCommand { get; set; }

        #endregion

        #region WriteToMotor Command

        private ICommand _writeToMotorCommand;
        public ICommand WriteToMotorCommand
        {
            get
            {
                return _writeToMotorCommand ?? (_writeToMotorCommand = new Command(OnWriteToMotorCommand, CanWriteToMotorCommandExecute));
            }
            set { _writeToMotorCommand = value; }
        }

        private ICommand _loadAldazaCommand;
        /// <summary>
        /// Typed as the concrete Command rather than ICommand, unlike the other commands, but built
        /// the same lazy way.
        /// </summary>
        public ICommand LoadAldazaCommand
        {
            get
            {
                return _loadAldazaCommand ?? (_loadAldazaCommand = new Command(OnLoadAldazaCommand, CanLoadAldazaCommand));
            }
            set { _loadAldazaCommand = value; }
        }

        private void OnWriteToMotorCommand()
        {
        }

        private bool CanWriteToMotorCommandExecute()
        {
            return true;
        }

        private void OnLoadAldazaCommand()
        {
        }

        private bool CanLoadAldazaCommand()
        {
            return true;
        }

        #endregion

        #region ReadFromMotor Command

        private ICommand _ReadFromMotorCommand;
        public ICommand ReadFromMotorCommand
        {
            get
            {
                // Built lazily like the others; its can-execute check returns true, so it is never
                // disabled.
                return _ReadFromMotorCommand ?? (_ReadFromMotorCommand = new Command(OnReadToMotorCommand, CanReadToMotorCommandExecute));
            }
            set { _ReadFromMotorCommand = value; }
        }

        private void OnReadToMotorCommand()
        {
        }

        private bool CanReadToMotorCommandExecute()
        {
            return true;
        }

        #endregion

        private void ConnectedMotor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names trigger a recompute, and other properties of the
            // shared motor are ignored. A null or empty name, which some notifiers send to mean
            // all properties, matches neither case.
            switch (e.PropertyName)
            {
                case "MotorTypeIdentifier":
                case "IsBusy":
                    UpdatedConnectedMotor();
                    break;
            }
        }

        public override void Dispose()
        {
            // Unsubscribes before base cleanup so the shared motor no longer calls back into this
            // instance.
            _sharedVariablesService.ConnectedMotor.PropertyChanged -= ConnectedMotor_PropertyChanged;

            base.Dispose();
        }

        private void UpdatedConnectedMotor()
        {
            // True only while the connected motor is of this toolbar's motor type and not busy.
            MotorTypeConnected = _sharedVariablesService.ConnectedMotor.MotorTypeIdentifier == _motorTypeIdentifier &&
                                 !_sharedVariablesService.ConnectedMotor.IsBusy;
        }
    }
}
