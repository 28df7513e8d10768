/*
 * Drives a motor-programming settings view: each combo-box selection writes straight into the
 * Ensite configuration model, and the chosen operating mode decides whether an editable list of
 * discrete speed taps exists. Choosing the mode runs one fixed chain: the model's mode is set,
 * taps are cleared or rebuilt and filled to the supported maximum, product flags are set from the
 * user memory, and then the license rules add or remove the FivePointEightHP horsepower option.
 * The model, its user memory and the tap view models are shared state, so every tap is added or
 * removed in both the model and MotorTaps together. The input type and the demand unit (which
 * arrives through a subscribed event) change how the taps look and what the chart axes say.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Shared.MVVM.Commands;
using Prism.Commands;

namespace DorsaTra.Motors.Ensite.ViewModels
{
    public class ConfigurationViewModel : ConfigurationViewModelBase
    {
        private readonly ICommunicationService _communicationService;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ISharedVariablesService _sharedVariablesService;

        /// <summary>
        /// Consulted for the FivePointEightHP horsepower option and for whether the low speed limit
        /// is shown; the constructor rejects null.
        /// </summary>
        public readonly ILicenseProvider LicenseProvider;

        #region Fields

        /// <summary>
        /// Lower bound for the number of taps: ConfigureMotorTaps pads up to it and OnCanRemoveTap
        /// won't go below it. It is a double, so comparisons with int counts are done as lifted
        /// numeric comparisons.
        /// </summary>
        private const double MINIMUM_TAPS_NUMBER = 5;
        /// <summary>
        /// Holds the FivePointEightHP option after EnforceLicenseRestrictions takes it out of the
        /// list, so the same object can be inserted again later.
        /// </summary>
        private HorsepowerRange _removedHP;
        private bool _isEnsite;
        private bool _isEnsiteAir;
        private bool _isEnduraProII;

        private IdValueText _selectedInputType;
        private IdValueText _selectedBrakingEnabled;
        private IdValueText _enduraEmulationEnabled;
        private IdValueText _selectedLowSpeedLimit;
        private string _motorImage;
        private bool _motorImageVisibility;
        private double _minVertical;
        private double _maxVertical;
        private string _horizontalAxisLabel;
        private string _verticalAxisLabel;
        private bool _isDiscreteSpeedSelected;
        private bool _isNoRunSelected;
        private MotorTapsViewModel _motorTaps;
        /// <summary>
        /// Pulsed true then false after every tap change, so anything bound to it sees a change and
        /// then a reset.
        /// </summary>
        private bool _refreshMotorTaps;
        private ICommand _openSettingsViewCommand;

        /// <summary>
        /// Function to fill the Demand value with the respective speed percentage
        /// </summary>
        public Command FillDemandTapsCommand { get; set; }

        #endregion

        /// <summary>
        /// The constructor rejects a null business logic, settings service or license provider.
        /// When loading from a model or in edit mode it takes selections from Model; otherwise it
        /// takes the metadata defaults and builds the taps from Model. In both cases it then wires
        /// the commands and the demand-unit event, applies the input-voltage rules and resets the
        /// user memory guid.
        /// </summary>
        public ConfigurationViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            EnsiteConfigurationModel configurationModel,
            ICommunicationService communicationService,
            IApplicationSettingsServiceBase applicationSettingsService, ILicenseProvider licenseProvider, bool isEditMode = false, bool loadFromModel = false)
            : base(configurationModel, isEditMode)
        {
            if (configurationBusinessLogic == null)
            {
                throw new ArgumentNullException("configurationBusinessLogic");
            }

            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException("applicationSettingsService");
            }
            _applicationSettingsService = applicationSettingsService;

            if (licenseProvider == null)
            {
                throw new ArgumentNullException("licenseProvider");
            }

            LicenseProvider = licenseProvider;

            // The metadata must be an EnsiteMetadataConfiguration; any other type makes the `as`
            // cast give null and breaks every later option lookup.
            MetadataConfigurations = configurationBusinessLogic.GetMetadataConfiguration() as EnsiteMetadataConfiguration;
            _sharedVariablesService = ServiceLocator.Current.GetInstance<ISharedVariablesService>();

            if (loadFromModel || isEditMode)
            {
                SetSelectedItemsFromModel(Model, true);
            }
            else
            {
                SetDefaultItemsFromMetadata();
                ConfigureMotorTaps(Model);
            }

            // The commands are created only after the first selections are made. Tap code reached
            // from those setters (OnAddTap, ConfigureMotorTaps) calls them only through
            // null-conditional access.
            AddTapCommand = new Command(OnAddTap, OnCanAddTap);
            RemoveTapCommand = new Command(OnRemoveTap, OnCanRemoveTap);
            FillDemandTapsCommand = new Command(FillDemandTaps);
            _communicationService = communicationService;
            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(DemandUnitChanges);
            // Runs once the taps exist, so a Phase input type picked during setup also disables
            // its taps.
            MaintainTapsUIBasedOnInputVoltage();
            Model.ResetUserMemoryGuid(); // to avoid updating the form again if the user memory has not really changed                                                                                                
        }

        #region Internal Methods

        /// <summary>
        /// Enables or disables the taps depending on the mode.
        /// </summary>
        private void MaintainTapsUIBasedOnInputVoltage()
        {
            if (MotorTaps == null)
            {
                return;
            }

            // Only Phase control voltage changes anything, and nothing here enables taps again.
            // The third tap (index 2) is always disabled. With at most 5 taps the fifth (index 4)
            // is disabled too; with more taps the sixth, eighth and ninth (indexes 5, 7, 8) are
            // disabled instead.
            if (MotorTaps.VoltageInputType == ControlVoltage.Phase)
            {
                if (MotorTaps.Count > 2) MotorTaps[2].IsEnabled = false;

                // If only 5 taps are configured than the disable the 5th taps
                if (Model.Taps.Count <= MINIMUM_TAPS_NUMBER)
                {
                    if (MotorTaps.Count > 4) MotorTaps[4].IsEnabled = false;
                }
                else
                {
                    // disable 6 ,8, 9
                    if (MotorTaps.Count > 5) MotorTaps[5].IsEnabled = false;
                    if (MotorTaps.Count > 7) MotorTaps[7].IsEnabled = false;
                    if (MotorTaps.Count > 8) MotorTaps[8].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Handles ValuesAndStatisticsChangedEvent by passing the new torque demand unit to the
        /// taps and refreshing the vertical axis title.
        /// </summary>
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            // If MotorTaps is null, the left side is a null int?, which never equals an int, so
            // the axis label is still updated.
            if (MotorTaps?.TorqueUnit != (int)args.SelectedTorqueDemandUnit)
            {
                if (MotorTaps != null)
                {
                    MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
                }

                GetVerticalAxisLabelBasedOnDemandUnit(args.SelectedTorqueDemandUnit);
            }
        }

        /// <summary>
        /// Picks the vertical axis title for the unit; any unit not listed falls back to the same
        /// title as LbFt.
        /// </summary>
        private void GetVerticalAxisLabelBasedOnDemandUnit(TorqueDemandUnits currentTorqueDemandUnits)
        {
            switch (currentTorqueDemandUnits)
            {
                case TorqueDemandUnits.Percent:
                    VerticalAxisLabel = DorsaTra.Common.CommonResource.TorquePercentageAxisTitle;
                    break;
                case TorqueDemandUnits.LbFt:
                    VerticalAxisLabel = DorsaTra.Common.CommonResource.TorqueAxisTitle;
                    break;
                case TorqueDemandUnits.Nm:
                    VerticalAxisLabel = DorsaTra.Common.CommonResource.TorqueNewtonsAxisTitle;
                    break;
                default:
                    VerticalAxisLabel = DorsaTra.Common.CommonResource.TorqueAxisTitle;
                    break;
            }
        }

        /// <summary>
        /// Copies the shared tap percentages into the tap demand values by index. It stops at the
        /// shorter of the two lists, so 7 shared values and 5 taps update only taps 0 to 4.
        /// </summary>
        private void FillDemandTaps()
        {
            if (_sharedVariablesService.TapValues == null)
            {
                return;
            }

            var minSpeedNumber = _sharedVariablesService.TapValues.Count <= MotorTaps.Count ? _sharedVariablesService.TapValues.Count : MotorTaps.Count;
            for (int i = 0; i < minSpeedNumber; i++)
            {
                // A null entry leaves that tap's demand unchanged. A value is converted from a
                // percentage into the current demand unit before it is stored.
                if (_sharedVariablesService.TapValues[i].HasValue)
                {
                    MotorTaps[i].DemandValue = DemandUnitConverterHelper.PercentageToDemand(_sharedVariablesService.TapValues[i] ?? 0.0);
                }
            }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// The FivePointEightHP option is removed when the license does not support it for the
        /// product type, when the mode is MotorOff, or when the mode is ELMHold with a tap count
        /// other than 5. A null MotorTaps counts as "not 5". If the removed option was selected,
        /// the selection drops to OneThirdToOneHP first.
        /// </summary>
        protected virtual void EnforceLicenseRestrictions()
        {
            if (!LicenseProvider.IsFiveEightsHPSupported(Model.UserMemory.MotorProductType)
                || Model.OpMode == OperatingMode.MotorOff
                || (Model.OpMode == OperatingMode.ELMHold && MotorTaps?.Count != MINIMUM_TAPS_NUMBER))
            {
                // Options are found by comparing their Text with the enum description, ignoring
                // case, not by Id.
                if (MetadataConfigurations.Horsepowers.Any(x => x.Text.CompareIgnoreCase(EnumUtils<HorsePower>.GetDescription(HorsePower.FiveEights))))
                {
                    // temporary holding the correct HP.
                    _removedHP = MetadataConfigurations.Horsepowers.First(x => x.Text.CompareIgnoreCase(EnumUtils<HorsePower>.GetDescription(HorsePower.FiveEights)));
                    if (SelectedHorsepower == _removedHP)
                    {
                        SelectedHorsepower = MetadataConfigurations.Horsepowers.First(x => x.Text.CompareIgnoreCase(EnumUtils<HorsePower>.GetDescription(HorsePower.OneThirdToOneHP)));
                    }

                    MetadataConfigurations.Horsepowers.Remove(_removedHP);
                }
            }
            else
            {
                // The option is restored only in ELMHold with a supporting license and exactly 5
                // taps. It goes back at list position 2 and relies on _removedHP captured by an
                // earlier removal. Other licensed modes leave the list as it is.
                if (Model.OpMode == OperatingMode.ELMHold)
                {
                    if (!MetadataConfigurations.Horsepowers.Any(x => x.Text.CompareIgnoreCase(EnumUtils<HorsePower>.GetDescription(HorsePower.FiveEights))))
                    {
                        // adding 5.8 HP back to the list if it was removed
                        MetadataConfigurations.Horsepowers.Insert(2, _removedHP);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a newly chosen operating mode. It writes the mode to Model, shows or hides the
        /// tap editor, makes the tap count fit the mode, sets the product flags and finally applies
        /// the license rules.
        /// </summary>
        private void UpdateSelectedMode()
        {
            if (_selectedMode == null)
            {
                return;
            }

            Model.OpMode = (OperatingMode)_selectedMode.Id;
            IsNoRunSelected = _selectedMode.Id == (int)OperatingMode.NoRun;
            // MotorOff and every other non-ELMHold mode remove all taps. ELMHold rebuilds the taps
            // from Model and adds taps until the count reaches MaxDiscreteSpeedsSupported.
            switch (_selectedMode.Id)
            {
                case (int)OperatingMode.MotorOff:
                    IsDiscreteSpeedSelected = false;
                    // This loop calls OnRemoveTap directly, so it goes below MINIMUM_TAPS_NUMBER,
                    // which only the command's can-execute check enforces.
                    while (MotorTaps?.Count > 0)
                    {
                        OnRemoveTap();
                    }

                    break;
                case (int)OperatingMode.ELMHold:
                    IsDiscreteSpeedSelected = true;
                    ConfigureMotorTaps(Model);

                    // For example, with MaxDiscreteSpeedsSupported 9 and 5 taps after
                    // ConfigureMotorTaps, four taps are added.
                    while (MotorTaps?.Count < (int)Model.MaxDiscreteSpeedsSupported)
                    {
                        OnAddTap();
                    }

                    MaintainTapsUIBasedOnInputVoltage();

                    break;
                default:
                    IsDiscreteSpeedSelected = false;

                    while (MotorTaps?.Count > 0)
                    {
                        OnRemoveTap();
                    }

                    break;
            }

            // A product type other than these three leaves the flags as they were. The flag
            // setters always raise MotorTypeTitle and LimitSpeedVisible, which also refreshes the
            // low-speed visibility after IsNoRunSelected changes.
            if (Model.UserMemory.MotorProductType == ProductTypes.EnsiteAir)
            {
                IsEnsite = false;
                IsEnsiteAir = true;
                IsEnduraProII = false;
            }
            else if (Model.UserMemory.MotorProductType == ProductTypes.Ensite)
            {
                IsEnsite = true;
                IsEnsiteAir = false;
                IsEnduraProII = false;
            }
            else if (Model.UserMemory.MotorProductType == ProductTypes.EnduraProII)
            {
                IsEnsite = false;
                IsEnsiteAir = false;
                IsEnduraProII = true;
            }

            // Must run after the tap count is final, because the ELMHold license rule checks
            // whether there are exactly 5 taps. For example, with 9 supported speeds the count
            // becomes 9 and FivePointEightHP is removed.
            EnforceLicenseRestrictions();
        }

        /// <summary>
        /// Picks the first option marked Selected in each metadata list.
        /// </summary>
        protected override void SetDefaultItemsFromMetadata()
        {
            try
            {
                // The input type and horsepower are set before the mode, because the mode setter
                // can build taps that read both of them.
                SelectedInputType = MetadataConfigurations.InputTypes.First(element => element.Selected);
                SelectedLowSpeedLimit = MetadataConfigurations.LowSpeedLimits.First(element => element.Selected);
                SelectedBrakingEnabled = MetadataConfigurations.BrakingEnableds.First(element => element.Selected);
                SelectedEnduraEmulationEnabled = MetadataConfigurations.EnduraEmulations.First(element => element.Selected);
                SelectedDirectionOfRotation = MetadataConfigurations.DirectionOfRotations.First(element => element.Selected);
                SelectedHorsepower = MetadataConfigurations.Horsepowers.First(element => element.Selected);
                SelectedMode = MetadataConfigurations.ConfigModes.First(element => element.Selected);
                SelectedVoltage = MetadataConfigurations.Voltages.First(element => element.Selected);
            }
            catch (Exception e)
            {
                // Any failure here, for example a list with no Selected entry making First throw,
                // is rethrown as CorruptedMetadataException with the original as its inner
                // exception.
                throw new CorruptedMetadataException("Corrupted metadata", e);
            }
        }

        /// <summary>
        /// Loads the selections from a model. The incoming model must be an
        /// EnsiteConfigurationModel. Each option is matched by comparing its Value, ignoring case,
        /// with the model's value as a string. If no option matches, that selection keeps its
        /// current value.
        /// </summary>
        public override void BindModel(
            ProgramConfigurationModel model, bool restUserMemoryGuid = true)
        {
            var ensiteModel = model as EnsiteConfigurationModel;
            // Only when a different model instance is given does this copy its speed limit and VEE
            // data into the bound Model.
            if (Model != ensiteModel)
            {
                Model.MaxDiscreteSpeedsSupported = ensiteModel.MaxDiscreteSpeedsSupported;

                // avoid altering the original VEE values
                var originalVee = model.UserMemory.VEE.ToArray();
                Model.UserMemory.UpdateVEE(originalVee, (short)originalVee.Length);
            }

            var brakingEnabledEntities = MetadataConfigurations.BrakingEnableds.Where(element => string.Equals(element.Value,
                ensiteModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            if (brakingEnabledEntities.Any())
            {
                SelectedBrakingEnabled = brakingEnabledEntities.First(element => String.Equals(element.Value,
                    ensiteModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            }

            var enduraEmulationEnabledEntities = MetadataConfigurations.EnduraEmulations.Where(element => string.Equals(element.Value,
                ensiteModel.SerializedEnduraEmulation, StringComparison.CurrentCultureIgnoreCase));
            if (enduraEmulationEnabledEntities.Any())
            {
                SelectedEnduraEmulationEnabled = enduraEmulationEnabledEntities.First(element => String.Equals(element.Value,
                    ensiteModel.SerializedEnduraEmulation, StringComparison.CurrentCultureIgnoreCase));
            }

            var directionOfRotationEntities = MetadataConfigurations.DirectionOfRotations.Where(element => string.Equals(element.Value,
                ensiteModel.UserMemory.PwmRotation.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (directionOfRotationEntities.Any())
            {
                SelectedDirectionOfRotation = directionOfRotationEntities.First(element => String.Equals(element.Value,
                    ensiteModel.UserMemory.PwmRotation.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            // HorsePower is matched through the enum's ToString name, so option Values must hold
            // enum member names for a match.
            var horsePowerRanges = MetadataConfigurations.Horsepowers.Where(element => string.Equals(element.Value,
                ensiteModel.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (horsePowerRanges.Any())
            {
                SelectedHorsepower = horsePowerRanges.First(element => String.Equals(element.Value,
                    model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var inputTypes = MetadataConfigurations.InputTypes.Where(element => string.Equals(element.Value,
                ensiteModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (inputTypes.Any())
            {
                SelectedInputType = inputTypes.First(element => String.Equals(element.Value,
                    ensiteModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var selectedLowSpeedLimit = MetadataConfigurations.LowSpeedLimits.Where(element => string.Equals(element.Value,
                ensiteModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            if (selectedLowSpeedLimit.Any())
            {
                SelectedLowSpeedLimit = selectedLowSpeedLimit.First(element => String.Equals(element.Value,
                    ensiteModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            }

            var voltageTypes = MetadataConfigurations.Voltages.Where(element => string.Equals(element.Value,
                ensiteModel.Voltage, StringComparison.CurrentCultureIgnoreCase));
            if (voltageTypes.Any())
            {
                SelectedVoltage = voltageTypes.First(element => String.Equals(element.Value,
                    ensiteModel.Voltage, StringComparison.CurrentCultureIgnoreCase));
            }

            // The mode is selected after the horsepower and input type, because its setter may
            // rebuild the taps and apply license rules using both of them.
            var valueTypes = MetadataConfigurations.ConfigModes.Where(element => string.Equals(element.Value,
                ensiteModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (valueTypes.Any())
            {
                SelectedMode = valueTypes.First(element => String.Equals(element.Value,
                    ensiteModel.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            // Rebuilds the tap views from the incoming model's taps after the mode setter has run,
            // so they reflect that model and are padded to the minimum.
            if (ensiteModel.OpMode == OperatingMode.ELMHold)
            {
                ConfigureMotorTaps(ensiteModel);
                MaintainTapsUIBasedOnInputVoltage();
            }


            if (restUserMemoryGuid)
            {
                Model.ResetUserMemoryGuid(); // to avoid updating the form again if the user memory has not really changed
            }
        }

        /// <summary>
        /// After the base update, copies the braking, input type, low speed limit and taps of the
        /// given model onto the bound Model. The argument is expected to be an
        /// EnsiteConfigurationModel.
        /// </summary>
        protected override void UpdateModel(ProgramConfigurationModel model)
        {
            base.UpdateModel(model);

            var configurationModel = model as EnsiteConfigurationModel;

            // Update rest of items
            Model.BrakingEnabled = configurationModel.BrakingEnabled;
            Model.InputType = configurationModel.InputType;
            Model.LowSpeedLimit = configurationModel.LowSpeedLimit;
            Model.Taps = configurationModel.Taps;
        }

        /// <summary>
        /// Builds MotorTaps from Model.Taps. It reads SelectedInputType and SelectedHorsepower, so
        /// both must be set before it is called.
        /// </summary>
        private void ConfigureMotorTaps(EnsiteConfigurationModel model)
        {
            // For another model, Model.Taps is cleared and refilled with that model's taps in
            // order.
            if (Model != model)
            {
                Model.Taps.Clear();

                foreach (var tap in model.Taps)
                {
                    Model.Taps.Add(tap);
                }
            }

            // The maximum number of taps comes from the model passed in, while the tap list and
            // user memory come from the bound Model.
            MotorTaps = new MotorTapsViewModel(
                Model.Taps,
                Model.Taps.Count,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id,
                SelectedHorsepower.Max,
                (int)model.MaxDiscreteSpeedsSupported,
                Model.UserMemory);

            // Pads up to MINIMUM_TAPS_NUMBER. For example, 3 taps run the loop for i = 4 and 5,
            // adding two. Model.Taps must be a List<MotorTapModel> at run time, or the cast
            // throws.
            for (var i = ((List<MotorTapModel>)Model.Taps).Count + 1; i <= MINIMUM_TAPS_NUMBER; i++)
            {
                OnAddTap();
            }

            // The tap count may have changed, so the refresh flag is pulsed and both commands
            // re-check whether they can run.
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            AddTapCommand?.RaiseCanExecuteChanged();
            RemoveTapCommand?.RaiseCanExecuteChanged();
            HorizontalAxisLabel = Resources.OffDelayAxisTitle;

            GetVerticalAxisLabelBasedOnDemandUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The product flags are set together by UpdateSelectedMode; each also refreshes the title
        /// and low-speed visibility that depend on it.
        /// </summary>
        public bool IsEnsite
        {
            get { return _isEnsite; }
            set
            {
                SetProperty(ref _isEnsite, value);
                OnPropertyChanged("MotorTypeTitle");
                OnPropertyChanged("LimitSpeedVisible");
            }
        }

        public bool IsEnsiteAir
        {
            get { return _isEnsiteAir; }
            set
            {
                SetProperty(ref _isEnsiteAir, value);
                OnPropertyChanged("MotorTypeTitle");
                OnPropertyChanged("LimitSpeedVisible");
            }
        }

        public bool IsEnduraProII
        {
            get { return _isEnduraProII; }
            set
            {
                SetProperty(ref _isEnduraProII, value);
                OnPropertyChanged("MotorTypeTitle");
                OnPropertyChanged("LimitSpeedVisible");
            }
        }

        /// <summary>
        /// Option lists for the tap delay pickers, read straight from the metadata.
        /// </summary>
        public virtual IList<int> OffDelaySource => MetadataConfigurations.OffDelaysSource;
        public virtual IList<int> OnDelaySource => MetadataConfigurations.OnDelaysSource;

        /// <summary>
        /// Every assignment, even of the same value, runs UpdateSelectedMode, so it changes the
        /// taps and the horsepower list.
        /// </summary>
        public override IdValueText SelectedMode
        {
            get { return _selectedMode; }

            set
            {
                SetProperty(ref _selectedMode, value);
                UpdateSelectedMode();
            }
        }

        /// <summary>
        /// Writes the input type into Model and passes it to the taps, then reapplies the Phase
        /// disabling rules. The value must not be null, because its Id is read.
        /// </summary>
        public IdValueText SelectedInputType
        {
            get { return _selectedInputType; }

            set
            {
                SetProperty(ref _selectedInputType, value);
                Model.InputType = (ControlVoltage)_selectedInputType.Id;
                if (MotorTaps != null)
                {
                    MotorTaps.VoltageInputType = (ControlVoltage)_selectedInputType.Id;
                    MaintainTapsUIBasedOnInputVoltage();
                }
            }
        }

        public IdValueText SelectedBrakingEnabled
        {
            get { return _selectedBrakingEnabled; }

            set
            {
                SetProperty(ref _selectedBrakingEnabled, value);
                Model.BrakingEnabled = _selectedBrakingEnabled.Value;
            }
        }

        public IdValueText SelectedEnduraEmulationEnabled
        {
            get { return _enduraEmulationEnabled; }

            set
            {
                SetProperty(ref _enduraEmulationEnabled, value);
                Model.SerializedEnduraEmulation = _enduraEmulationEnabled.Value;
            }
        }

        public IdValueText SelectedLowSpeedLimit
        {
            get { return _selectedLowSpeedLimit; }

            set
            {
                SetProperty(ref _selectedLowSpeedLimit, value);
                Model.LowSpeedLimit = _selectedLowSpeedLimit.Value;
            }
        }

        /// <summary>
        /// Writes the HP enum from the option Id into Model and updates the taps' maximum torque.
        /// Taps added later also take their maximum from this option's Max.
        /// </summary>
        public override HorsepowerRange SelectedHorsepower
        {
            get { return _selectedHorsepower; }
            set
            {
                SetProperty(ref _selectedHorsepower, value);
                // need to set HP because horse power from _selectedHorsepower rang is chosen from the drop down but this also happens when metadata is loaded and that is not exposed anywhere currently
                Model.HP = (HorsePower)_selectedHorsepower.Id;

                if (MotorTaps != null)
                {
                    MotorTaps.MaxTorque = value.Max;
                }
            }
        }

        /// <summary>
        /// Along with the model's rotation, caches the option's Value text and raises a change for
        /// SelectedDirectionOfRotationValue so bindings to that text also update.
        /// </summary>
        public override IdValueText SelectedDirectionOfRotation
        {
            get { return _selectedDirectionOfRotation; }

            set
            {
                SetProperty(ref _selectedDirectionOfRotation, value);

                Model.DirectionOfRotation = (RotationDirection)_selectedDirectionOfRotation.Id;
                _selectedDirectionOfRotationValue = SelectedDirectionOfRotation?.Value;
                OnPropertyChanged("SelectedDirectionOfRotationValue");
            }
        }

        public string MotorImage
        {
            get { return _motorImage; }

            set { SetProperty(ref _motorImage, value); }
        }

        public bool MotorImageVisibility
        {
            get { return _motorImageVisibility; }
            set { SetProperty(ref _motorImageVisibility, value); }
        }

        /// <summary>
        /// Hides the base Model with its Ensite type; it gives null if the stored model is of
        /// another type.
        /// </summary>
        public new EnsiteConfigurationModel Model
        {
            get { return _model as EnsiteConfigurationModel; }
            set { SetProperty(ref _model, value); }
        }

        /// <summary>
        /// Keeps this class's field and the base property pointing at the same metadata.
        /// </summary>
        public new EnsiteMetadataConfiguration MetadataConfigurations
        {
            get { return _metadataConfiguration as EnsiteMetadataConfiguration; }
            set
            {
                _metadataConfiguration = value;
                base.MetadataConfigurations = value;
            }
        }

        public double MinVertical
        {
            get { return _minVertical; }
            set
            {
                SetProperty(ref _minVertical, value);
            }
        }


        /// <summary>
        /// The license is checked for ProductTypes.EnsiteAir only when IsEnsiteAir is set;
        /// otherwise ProductTypes.Ensite is used, also for EnduraProII. The limit is always hidden
        /// in NoRun mode.
        /// </summary>
        public virtual bool LimitSpeedVisible => LicenseProvider.IsLowerSpeedSupported(_isEnsiteAir ? ProductTypes.EnsiteAir : ProductTypes.Ensite) && !IsNoRunSelected;

        public double MaxVertical
        {
            get { return _maxVertical; }
            set
            {
                SetProperty(ref _maxVertical, value);
            }
        }

        /// <summary>
        /// Horizontal axis title
        /// </summary>
        public string HorizontalAxisLabel
        {
            get { return _horizontalAxisLabel; }
            set
            {
                SetProperty(ref _horizontalAxisLabel, value);
            }
        }

        /// <summary>
        /// Vertical axis title
        /// </summary>
        public string VerticalAxisLabel
        {
            get { return _verticalAxisLabel; }
            set
            {
                SetProperty(ref _verticalAxisLabel, value);
            }
        }


        public bool IsDiscreteSpeedSelected
        {
            get { return _isDiscreteSpeedSelected; }
            set
            {
                SetProperty(ref _isDiscreteSpeedSelected, value);
            }
        }

        public bool IsNoRunSelected
        {
            get { return _isNoRunSelected; }
            set
            {
                SetProperty(ref _isNoRunSelected, value);
            }
        }

        public override float OrderIndex => -1;

        public MotorTapsViewModel MotorTaps
        {
            get { return _motorTaps; }
            set
            {
                SetProperty(ref _motorTaps, value);
            }
        }

        public bool RefreshMotorTaps
        {
            get { return _refreshMotorTaps; }
            set
            {
                SetProperty(ref _refreshMotorTaps, value);
            }
        }

        public virtual string ProgramEditExpander => Resources.ConfigurationExpanderHeader ?? "";
        /// <summary>
        /// Only IsEnsiteAir selects the air title; EnduraProII also gets the other title.
        /// </summary>
        public virtual string MotorTypeTitle => _isEnsiteAir ? "Ensite Air" : "Ensite";


        public Command AddTapCommand
        {
            get; set;
        }

        public Command RemoveTapCommand
        {
            get; set;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Builds a new EnsiteConfigurationModel from the current user memory and its
        /// MaxDiscreteSpeeds, copies it into Model, refreshes the selections without resetting the
        /// user memory guid, and then sets Cancel on the args.
        /// </summary>
        public override void UpdateByUserMemory(UserMemoryUpdatingEventArgs args)
        {
            var userMemory = Model.UserMemory;
            var maxDiscreteSpeeds = userMemory.MaxDiscreteSpeeds;
            var model = new EnsiteConfigurationModel(userMemory, maxDiscreteSpeeds);

            UpdateModel(model);

            SetSelectedItemsFromModel(Model, false);

            args.Cancel = true;
        }

        #endregion

        /// <summary>
        /// Created on first use and always executable. It publishes an event asking for the
        /// settings view to open at its InputModel section.
        /// </summary>
        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return _openSettingsViewCommand ?? (_openSettingsViewCommand = new Command(() =>
                {
                    _communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                            new OpenSettingsViewEventArgs(SettingSection.InputModel));
                }, () => true));
            }
            set { _openSettingsViewCommand = value; }
        }


        #region Tap Test Methods

        /// <summary>
        /// Zeroes the last tap's delays, slew rates and demand before it is removed from the model
        /// and then from MotorTaps, so both stay the same length. Unlike OnAddTap, it calls both
        /// commands without null checks, so they must exist before this runs.
        /// </summary>
        private void OnRemoveTap()
        {
            if (MotorTaps == null)
            {
                return;
            }

            MotorTaps[MotorTaps.Count - 1].OffDelay = 0.0;
            MotorTaps[MotorTaps.Count - 1].OnDelay = 0.0;
            MotorTaps[MotorTaps.Count - 1].OffSlewRate = 0.0;
            MotorTaps[MotorTaps.Count - 1].OnSlewRate = 0.0;
            MotorTaps[MotorTaps.Count - 1].DemandValue = 0.0;

            Model.RemoveTap();

            MotorTaps.RemoveAt(MotorTaps.Count - 1);
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            RemoveTapCommand.RaiseCanExecuteChanged();
            AddTapCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With MINIMUM_TAPS_NUMBER 5, five taps give false and six give true. A null MotorTaps
        /// gives true, and OnRemoveTap then does nothing.
        /// </summary>
        private bool OnCanRemoveTap()
        {
            return MotorTaps == null || MotorTaps.Count > MINIMUM_TAPS_NUMBER;
        }

        /// <summary>
        /// Adding stops at MaxDiscreteSpeedsSupported; for example, with 9 supported, a ninth tap
        /// makes this false.
        /// </summary>
        private bool OnCanAddTap()
        {
            return MotorTaps == null || MotorTaps.Count < (int)Model.MaxDiscreteSpeedsSupported;
        }

        /// <summary>
        /// Creates the model tap with zero values and pairs it with a view model numbered from 1
        /// (Count + 1). The view model takes the current demand unit, SelectedInputType and the
        /// selected horsepower's maximum.
        /// </summary>
        private void OnAddTap()
        {
            if (MotorTaps == null)
            {
                return;
            }

            var tap = new MotorTapViewModel(
                Model.AddTap(0.0, 0.0, 0.0),
                MotorTaps.Count + 1,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id,
                Model.UserMemory,
                SelectedHorsepower.Max);

            MotorTaps.Add(tap);
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            RemoveTapCommand?.RaiseCanExecuteChanged();
            AddTapCommand?.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
