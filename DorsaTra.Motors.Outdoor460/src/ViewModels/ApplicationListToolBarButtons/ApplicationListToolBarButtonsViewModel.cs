/*
 * Backs the application-list toolbar buttons that start a new Outdoor460 motor program, either
 * from a motor type or from an existing application. The user gets either a single New button or
 * separate five- and nine-speed buttons. The constructor uses the shared list of
 * creation-supported motors and the license to decide whether creation and the multi-speed option
 * are available, and it subscribes to motor-type appearance events. While the latest such event lists
 * Outdoor460, each change of SelectedModel recomputes CanExecuteNew and IsMultiSpeedsSupported.
 * Every button ends in PublishEventNewProgramEvent, which sends a NewProgramEvent carrying the
 * selection and a speed count.
 */
using System;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces;
using DorsaTra.Motors.Outdoor460.Infrastructure.BusinessLogic.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;

using MotorID = DorsaTra.Common.ProductTypes;
namespace DorsaTra.Motors.Outdoor460.ViewModels.ApplicationListToolBarButtons
{
    public class ApplicationListToolBarButtonsViewModel : ViewModelBase, IOrder, IApplicationListSelection
    {
        /// <summary>
        /// These are the speed counts placed in the new-program event for five-speed and nine-speed
        /// programs.
        /// </summary>
        private const int FIVE_SPEEDS_VALUE = 5;
        private const int NINE_SPEEDS_VALUE = 9;

        private readonly ILicenseProvider _licenseProvider;
        private readonly ICommunicationService _communicationService;
        private readonly IOutdoor460MotorProgramService _motorService;
        private readonly ISharedVariablesService _sharedVariablesService;

        private object _selectedModel;
        private bool _isMultiSpeedsSupported;
        /// <summary>
        /// This starts as true, so the single New command is enabled unless the constructor finds
        /// creation unsupported for this motor.
        /// </summary>
        private bool _canExecuteNew = true;
        private bool _canExecuteNewMultiSpds;
        private Command _addNewCommand;
        private Command _addNewFiveSpdcommand;
        private Command _addNewNineSpdcommand;

        #region [-- Public Fields ----]
        /// <summary>
        /// Only the appearance handler sets this, to true when Outdoor460 is listed and false otherwise. Until then,
        /// changing SelectedModel leaves the button states untouched.
        /// </summary>
        public bool isMotorSupoported { get; set; }
        public object SelectedModel
        {
            get => _selectedModel;
            set
            {
                // The value is stored before the check, so OnApplicationListSelectedItemChanged
                // evaluates the new selection.
                SetProperty(ref _selectedModel, value);
                if (isMotorSupoported)
                {
                    OnApplicationListSelectedItemChanged();
                }
            }
        }

        public bool IsMultiSpeedsSupported
        {
            get => _isMultiSpeedsSupported;
            set => SetProperty(ref _isMultiSpeedsSupported, value);
        }

        public bool CanExecuteNew
        {
            get => _canExecuteNew;
            set => SetProperty(ref _canExecuteNew, value);
        }

        public bool CanExecuteNewMultiSpds
        {
            get => _canExecuteNewMultiSpds;
            set => SetProperty(ref _canExecuteNewMultiSpds, value);
        }

        public float OrderIndex => -1;
        #endregion [-- Public Fields ----]

        #region [-- Command Creation ----]
        public Command AddNewCommand
        {
            // Created lazily on first access. Its CanExecute reads CanExecuteNew, so
            // RaiseCanExecuteChanged must follow any change to that flag for the button to
            // refresh.
            get { return _addNewCommand ?? (_addNewCommand = new Command(OnAddNewExecute, () => CanExecuteNew)); }
            set { _addNewCommand = value; }
        }
        public Command AddNewFiveSpdcommand
        {
            // The five-speed and nine-speed commands share OnAddNewCanExecute, which reads the
            // same CanExecuteNew flag as the single New command.
            get { return _addNewFiveSpdcommand ?? (_addNewFiveSpdcommand = new Command(OnAddNewFiveSpdExecute, OnAddNewCanExecute)); }
            set { _addNewFiveSpdcommand = value; }
        }
        public Command AddNewNineSpdcommand
        {
            get { return _addNewNineSpdcommand ?? (_addNewNineSpdcommand = new Command(OnAddNewNineSpdExecute, OnAddNewCanExecute)); }
            set { _addNewNineSpdcommand = value; }
        }
        #endregion [-- Command Creation ----]

        public ApplicationListToolBarButtonsViewModel(ILicenseProvider licenseProvider, 
            ICommunicationService communicationService, 
            ISharedVariablesService sharedVariablesService, 
            IOutdoor460MotorProgramService motorService)
        {
            // Each dependency is checked before it is stored. A null dependency throws
            // NullReferenceException with the parameter name as the message.
            if (licenseProvider == null)
            {
                throw new NullReferenceException(nameof(licenseProvider));
            }
            if (communicationService == null)
            {
                throw new NullReferenceException(nameof(communicationService));
            }
            if (motorService == null)
            {
                throw new NullReferenceException(nameof(motorService));
            }
            _communicationService = communicationService;
            _licenseProvider = licenseProvider;
            _motorService = motorService;

            if (sharedVariablesService == null)
            {
                throw new NullReferenceException(nameof(sharedVariablesService));
            }

            _sharedVariablesService = sharedVariablesService;

            // Creation is allowed only when the service's motor type id is in the shared supported
            // list. The multi-speed option additionally needs both the nine-speed and the
            // five-speed license for that id.
            if (_sharedVariablesService.ApplicationCreationSupported.Contains((ProductTypes)_motorService.MotorTypeId))
            {
                IsMultiSpeedsSupported =
                    _licenseProvider.IsNineSpeedModeSupported((ProductTypes)_motorService.MotorTypeId) &&
                    _licenseProvider.IsFiveSpeedModeSupported((ProductTypes)_motorService.MotorTypeId);
            }
            else
            {
                CanExecuteNew = false;
                IsMultiSpeedsSupported = false;
            }
            // The subscription is made after the initial flags are set, so later appearance events
            // can override them.
            _communicationService.SubscribeToEvent<AppearanceMotorTypeChangedEvent, AppearanceMotorTypeEventArgs>(ChangeSupportedMotorViewAppearance);
        }

        #region [-- First Time Load ApplicationList ---]
        public bool OnAddNewCanExecute() => CanExecuteNew;

        /// <summary>
        /// A motor-type selection gives nine speeds when the Outdoor460 nine-speed license is held
        /// and five otherwise. An application selection takes the speed count of its file; any
        /// other selection, or none, publishes nothing.
        /// </summary>
        public void OnAddNewExecute()
        {
            int maxDescritSpeedCount = 0;
            if (_selectedModel is MotorType)
            {
                maxDescritSpeedCount = _licenseProvider.IsNineSpeedModeSupported(MotorID.Outdoor460) ?
                    NINE_SPEEDS_VALUE :
                    FIVE_SPEEDS_VALUE;
            }
            else if (_selectedModel is MotorApplicationInformation)
            {
                maxDescritSpeedCount = (int)_motorService.GetApplicationSpeed((_selectedModel as MotorApplicationInformation).FilePath);
            }
            PublishEventNewProgramEvent(maxDescritSpeedCount);
        }
        #endregion End [-- First Time Load ApplicationList ---]

        #region [--- Multi Speeds List Load ---]
        public void OnAddNewFiveSpdExecute()
        {
            PublishEventNewProgramEvent(FIVE_SPEEDS_VALUE);
        }

        public void OnAddNewNineSpdExecute()
        {
            PublishEventNewProgramEvent(NINE_SPEEDS_VALUE);
        }
        #endregion [--- Multi Speeds List Load ---]

        #region [-- Event Publish On Button Click ---]
        /// <summary>
        /// The selection is wrapped in NewProgramEventArgs of the matching type. Any other
        /// selection, including null, publishes nothing.
        /// </summary>
        public void PublishEventNewProgramEvent(int maxDescritSpeedCount)
        {
            if (_selectedModel is MotorType)
            {
                _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs((MotorType)_selectedModel, maxDescritSpeedCount));
            }
            else if (_selectedModel is MotorApplicationInformation)
            {
                _communicationService.PublishEvent<NewProgramEvent, NewApplicationOrProgramBaseEventArgs>(new NewProgramEventArgs((MotorApplicationInformation)_selectedModel, maxDescritSpeedCount));
            }
        }
        #endregion End [-- Event Publish On Button Click ---]

        #region [-- ApplicationList's UI Trigger ----]
        /// <summary>
        /// ApplicationList's UI elements are changed based on  the below code
        /// </summary>
        private void OnApplicationListSelectedItemChanged()
        {
            // When an existing program is selected, both New and the multi-speed option are turned
            // off.
            if (_selectedModel is MotorProgramInformation)
            {
                CanExecuteNew = false;
                IsMultiSpeedsSupported = false;
            }
            else
            {
                // Multi-speed is offered only for a motor-type selection with both licenses. An
                // application selection gets no five-speed and nine-speed choice. New follows the
                // creation-supported list, as in the constructor.
                if (_selectedModel is MotorType &&
                    _licenseProvider.IsNineSpeedModeSupported(MotorID.Outdoor460) &&
                    _licenseProvider.IsFiveSpeedModeSupported(MotorID.Outdoor460))
                {
                    IsMultiSpeedsSupported = true;
                }
                else
                {
                    IsMultiSpeedsSupported = false;
                }
                CanExecuteNew = _sharedVariablesService.ApplicationCreationSupported.Contains((ProductTypes)_motorService.MotorTypeId);
            }
            // Only AddNewCommand is refreshed here. The five-speed and nine-speed commands are
            // refreshed by ChangeSupportedMotorViewAppearance.
            AddNewCommand.RaiseCanExecuteChanged();
        }

        private void ChangeSupportedMotorViewAppearance(AppearanceMotorTypeEventArgs args)
        {
            // The comparison with true treats null args or a null list as not supported. Each
            // entry is matched against the description text of MotorID.Outdoor460.
            if (args?.SupportedMotorTypesToBeView?.Any(supportedMotor => supportedMotor == EnumUtils<ProductTypes>.GetDescription(MotorID.Outdoor460)) == true)
            {
                isMotorSupoported = true;
                // With nothing selected yet, the flags set by the constructor stay as they are.
                if(SelectedModel != null)
                {
                    OnApplicationListSelectedItemChanged();
                }
            }
            else
            {
                // When Outdoor460 is not among the shown motor types, creation is disabled
                // whatever is selected.
                isMotorSupoported = false;
                CanExecuteNew = false;
                IsMultiSpeedsSupported = false;
            }
            // All three commands are re-queried so the toolbar reflects the updated flags.
            AddNewCommand.RaiseCanExecuteChanged();
            AddNewFiveSpdcommand.RaiseCanExecuteChanged();
            AddNewNineSpdcommand.RaiseCanExecuteChanged();
        }
        #endregion End [-- ApplicationList's UI Trigger ----]
    }
}
