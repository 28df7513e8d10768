/*
 * Binds one motor configuration model to a settings screen. Selection properties write straight
 * through to the model, and mode changes add or remove discrete speed taps. The duty-cycle and
 * demand properties convert between stored 0–255 values and the displayed percentages, RPM or
 * torque units. The constructor either restores selections from an existing model or takes the
 * flagged defaults from metadata, then wires the tap commands and subscribes to demand-unit
 * changes. Setters that refuse input show an error dialog through the interactivity service and
 * re-raise change notification so the bound control shows the stored value again. Both chart
 * series are rebuilt from the current duty cycles and demands after each accepted change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using Prism.Mvvm;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.UIControls.Models;
using DorsaTra.Shared.Licensing.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.ViewModels
{
    /// <summary>
    /// Keeps the model and metadata in base-class storage and exposes them through the typed Model
    /// and MetadataConfigurations properties further down, which hide the base members with new.
    /// </summary>
    public class EnsiteAir460ConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private readonly ICommunicationService _communicationService;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ISharedVariablesService _sharedVariablesService;
        private readonly IInteractivityService _interactivityService;
        /// <summary>
        /// Public so it can be read from outside. BindModel asks it whether the lower low-speed
        /// limits apply to the bound product type.
        /// </summary>
        public readonly ILicenseProvider LicenseProvider;

        private bool _isEnsiteAir460;
        private bool _isEnduraProII460;

        private IdValueText _selectedInputType;
        private IdValueText _selectedBrakingEnabled;
        /// <summary>
        /// Backs SelectedEnduraEmulationEnabled, whose setter copies the entry's Value string into
        /// the model.
        /// </summary>
        private IdValueText _enduraEmulationEnabled;
        private IdValueText _selectedLowSpeedLimit;

        private string _motorImage;
        private bool _motorImageVisibility;

        private double _minVertical;
        private double _maxVertical;
        private string _horizontalAxisLabel;
        private string _verticalAxisLabel;
        private bool _isDiscreteSpeedSelected;
        private bool _isPwmSelected;
        private bool _isNoRunSelected;

        private MotorTapsViewModel _motorTaps;
        /// <summary>
        /// Set to true and straight back to false after each tap list change. The two change
        /// notifications act as a pulse the view can react to, while the stored value stays false.
        /// </summary>
        private bool _refreshMotorTaps;
        /// <summary>
        /// Relative margin used by the range checks: a value must stay below its upper bound by
        /// more than 0.4% of that bound. For example, with a maximum demand of 1000 a minimum of
        /// 996 passes and 996.5 is refused.
        /// </summary>
        private const float DEMAND_EPSILON = 0.004f;
        /// <summary>
        /// Floor of the tap list. ConfigureMotorTaps pads up to five rows, and the remove command
        /// is disabled once five or fewer rows remain. It is a double only because it is compared
        /// with counts.
        /// </summary>
        private const double MINIMUM_TAPS_NUMBER = 5d;
        /// <summary>
        /// Fixed speed factor. GetVspdMaxDemand writes back a clamped maximum speed with the user
        /// memory's own factor instead.
        /// </summary>
        private const short DEMAND_SPEED_FACTOR_DEFAULT = 44;
        /// <summary>
        /// Largest stored rescue mode demand, matching the 0–255 scale the other stored demands
        /// use.
        /// </summary>
        private const short RESCUE_MODE_DEMAND_MAXIMUM = 255;

        /// <summary>
        /// Backs OffDemand, whose setter rounds to one decimal before storing.
        /// </summary>
        private double _offDemand;

        private string _verticalAxisTitle;
        private int _verticalAxisMin;
        private int _verticalAxisMax;
        private string _horizontalAxisTitle;
        private int _horizontalAxisMin;
        private int _horizontalAxisMax;
        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;
        #endregion
        #region ConfigurationDemand

        /// <summary>
        /// Runs FillDemandTaps with no can-execute predicate, so the command is always enabled.
        /// </summary>
        public Command FillDemandTapsCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The order matters. MetadataConfigurations must be filled before any selection is made,
        /// because the defaults and the restore both look their entries up there, and every
        /// selection setter writes into Model. The commands and the interactivity service are
        /// assigned only after the selections. As a result, taps added during construction see null
        /// command references, which OnAddTap and ConfigureMotorTaps tolerate through
        /// null-conditional calls.
        /// </summary>
        public EnsiteAir460ConfigurationViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            EnsiteAir460ConfigurationModel configurationModel,
            ICommunicationService communicationService,
            IInteractivityService interactivityService,
            IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider,
            bool isEditMode = false,
            bool loadFromModel = false)
            : base(configurationModel, isEditMode) // Create new program || Restore program after reset || Edit existent program
        {
            if (configurationBusinessLogic == null)
            {
                throw new ArgumentNullException(nameof(configurationBusinessLogic));
            }

            if (applicationSettingsService == null)
            {
                throw new ArgumentNullException(nameof(applicationSettingsService));
            }
            _applicationSettingsService = applicationSettingsService;

            if (licenseProvider == null)
            {
                throw new ArgumentNullException(nameof(licenseProvider));
            }
            LicenseProvider = licenseProvider;

            MetadataConfigurations = configurationBusinessLogic.GetMetadataConfiguration() as EnsiteAir460MetadataConfiguration;


            // Resolved from the service locator rather than injected. Only FillDemandTaps reads
            // it, for the shared tap percentages.
            _sharedVariablesService = ServiceLocator.Current.GetInstance<ISharedVariablesService>();

            // Edit and restore take every selection from the model. A new program takes each
            // list's Selected entry and then builds the tap rows from the model's current taps.
            if (loadFromModel || isEditMode)
            {
                // Edit program || Restore program after reset
                SetSelectedItemsFromModel(Model);
            }
            else
            {
                // Create new program
                SetDefaultItemsFromMetadata();
                // Needs SelectedInputType and SelectedHorsepower, which
                // SetDefaultItemsFromMetadata has just set.
                ConfigureMotorTaps(Model);
            }

            AddTapCommand = new Command(OnAddTap, OnCanAddTap);
            RemoveTapCommand = new Command(OnRemoveTap, OnCanRemoveTap);
            FillDemandTapsCommand = new Command(FillDemandTaps);

            _communicationService = communicationService;
            // From here on, a change of demand unit elsewhere in the application updates the tap
            // rows and the chart axis label through DemandUnitChanges.
            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(DemandUnitChanges);

            // A null service throws here, after the model has already been populated by the
            // selections above.
            _interactivityService =
                interactivityService ?? throw new ArgumentNullException(nameof(interactivityService));

            // Applies the 230 V row locking to whatever rows were built above. MotorTaps is null
            // when no discrete speed rows exist, and then the call does nothing.
            MaintainTapsUIBasedOnInputVoltage();

            Model.ResetUserMemoryGuid();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Locks particular tap rows when the input type is Voltage230. Row index 2 is always
        /// locked. Index 4 is locked when the model has five or fewer taps, otherwise indices 5, 7
        /// and 8 where those rows exist. With nine taps, for example, rows 2, 5, 7 and 8 end up disabled. The branch is
        /// chosen by Model.Taps.Count, not by the row count, and no path here sets IsEnabled back
        /// to true.
        /// </summary>
        private void MaintainTapsUIBasedOnInputVoltage()
        {
            if (MotorTaps == null)
            {
                return;
            }

            if (MotorTaps.VoltageInputType == ControlVoltage.Voltage230)
            {
                MotorTaps[2].IsEnabled = false;

                if (Model.Taps.Count <= MINIMUM_TAPS_NUMBER)
                {
                    MotorTaps[4].IsEnabled = false;
                }
                else
                {
                    MotorTaps[5].IsEnabled = false;
                    if (MotorTaps.Count > 7) MotorTaps[7].IsEnabled = false;
                    if (MotorTaps.Count > 8) MotorTaps[8].IsEnabled = false;
                }
            }
        }

        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            // When MotorTaps is null the lifted comparison is false, so the axis label is still
            // updated even with no tap rows.
            if (MotorTaps?.TorqueUnit == (int)args.SelectedTorqueDemandUnit)
            {
                return;
            }
            if (MotorTaps != null)
            {
                MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
            }
            GetVerticalAxisLabelBasedOnDemandUnit(args.SelectedTorqueDemandUnit);
        }

        /// <summary>
        /// Fixes the horizontal axis at 0–100 percent duty cycle and the vertical axis at 0 up to
        /// DemandMaximumValue rounded to a whole number.
        /// </summary>
        private void SetChartAxis()
        {
            HorizontalAxisMax = 100;
            HorizontalAxisMin = 0;
            VerticalAxisMax = (int) Math.Round(Model.DemandMaximumValue, 0);
            VerticalAxisMin = 0;

        }

        /// <summary>
        /// Builds two new collections on every call, so the bound chart receives a property change
        /// for each whole series instead of item-by-item updates. The off series outlines the band
        /// from the minimum to the on duty cycle. The main series runs from the on point to the
        /// maximum point. For example, stored off 51 and on 102 (not inverted) give x values of 20,
        /// 40 and 100 percent.
        /// </summary>
        private void DrawChart()
        {
            AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();

            AnalysisDataChartOffSource.Add(new AnalysisChartData() {X = MinimumDutyCycle, Y = 0});
            AnalysisDataChartOffSource.Add(new AnalysisChartData() {X = MinimumDutyCycle, Y = MinimumDemand});
            AnalysisDataChartOffSource.Add(new AnalysisChartData() {X = OnDutyCycle, Y = OnDemand});
            AnalysisDataChartOffSource.Add(new AnalysisChartData() {X = OnDutyCycle, Y = 0});

            AnalysisDataChartSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = 0 });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = OnDemand });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = MaximumDutyCycle, Y = MaximumDemand });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = MaximumDutyCycle, Y = 0 });
        }

        /// <summary>
        /// Any unit not listed falls back to the lb-in torque title.
        /// </summary>
        private void GetVerticalAxisLabelBasedOnDemandUnit(TorqueDemandUnits currentTorqueDemandUnits)
        {
            switch (currentTorqueDemandUnits)
            {
                case TorqueDemandUnits.DemandValue:
                    VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                    break;
                case TorqueDemandUnits.TorqueLb_In:
                    VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
                case TorqueDemandUnits.TorqueNewton:
                    VerticalAxisLabel = CommonResource.TorqueNewtonsAxisTitle;
                    break;
                default:
                    VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
            }
        }

        /// <summary>
        /// Copies the shared tap percentages into the tap rows' demand values, converting each one
        /// with PercentageToDemand. Only the shorter of the two lists is walked, so three shared
        /// values and five rows update rows 0 to 2 only. A null entry leaves its row unchanged.
        /// MotorTaps must exist whenever shared values do, because its Count is read without a null
        /// check.
        /// </summary>
        private void FillDemandTaps()
        {
            if (_sharedVariablesService.TapValues == null)
            {
                return;
            }

            var numberOfTaps = _sharedVariablesService.TapValues.Count <= MotorTaps.Count
                ? _sharedVariablesService.TapValues.Count
                : MotorTaps.Count;

            for (var i = 0; i < numberOfTaps; i++)
            {
                if (_sharedVariablesService.TapValues[i] != null)
                {
                    MotorTaps[i].DemandValue =
                        DemandUnitConverterHelper.PercentageToDemand((double) _sharedVariablesService.TapValues[i]);
                }
            }

        }

        /// <summary>
        /// Empty hook run at the end of every mode update. Derived classes can override it to limit
        /// options by license after the mode has set the visible sections.
        /// </summary>
        protected virtual void EnforceLicenseRestrictions()
        {
        }

        /// <summary>
        /// Applies the chosen operating mode. Id 0 shows the PWM section and removes every tap row.
        /// Id 1 shows discrete speeds, rebuilds the rows and fills them up to the model's supported
        /// maximum. Any other id hides both sections and removes all rows, and id 5 also hides the
        /// speed limit. These direct calls bypass OnCanRemoveTap, so the rows drop below the
        /// five-row floor here.
        /// </summary>
        private void UpdateSelectedMode()
        {
            if (_selectedMode == null)
            {
                return;
            }

            // Casts the metadata entry's Id to OperatingMode, so config mode ids must match the
            // enum's numeric values.
            Model.OpMode = (OperatingMode)_selectedMode.Id;

            IsNoRunSelected = _selectedMode.Id == 5;

            if (_selectedMode.Id == 0)
            {
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = true;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            else if (_selectedMode.Id == 1)
            {
                IsDiscreteSpeedSelected = true;
                IsPwmSelected = false;
                ConfigureMotorTaps(Model);
                // ConfigureMotorTaps has already padded to five rows. With a supported maximum of
                // 9, for example, this loop adds four more, so in discrete mode every supported
                // tap exists. OnAddTap runs while AddTapCommand may still be null during
                // construction.
                while (MotorTaps?.Count < (int)Model.MaxDiscreteSpeedsSupported)
                {
                    OnAddTap();
                }
            }
            else
            {
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = false;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }

            // For a product type that is neither of these two, both flags keep their previous
            // values.
            if (Model.UserMemory.MotorProductType == ProductTypes.Air460)
            {
                IsEnsiteAir460 = true;
                IsEnduraProII460 = false;
            }

            if (Model.UserMemory.MotorProductType == ProductTypes.EnduraPro460)
            {
                IsEnsiteAir460 = false;
                IsEnduraProII460 = true;
            }

            // LimitSpeedVisible is computed and has no setter, so its change has to be raised by
            // hand after IsNoRunSelected changes.
            OnPropertyChanged(nameof(LimitSpeedVisible));

            EnforceLicenseRestrictions();
        }

        /// <summary>
        /// Takes the entry flagged Selected from each metadata list. First throws when none is
        /// flagged, and that exception, like any other thrown by the setters, is wrapped as
        /// CorruptedMetadataException. Input type and horsepower are set before the mode on
        /// purpose, because a discrete mode default builds tap rows that read both of them.
        /// </summary>
        protected override void SetDefaultItemsFromMetadata()
        {
            try
            {
                SelectedInputType = MetadataConfigurations.InputTypes.First(element => element.Selected);
                SelectedLowSpeedLimit = MetadataConfigurations.LowSpeedLimits.First(element => element.Selected);
                SelectedBrakingEnabled = MetadataConfigurations.BrakingEnableds.First(element => element.Selected);
                SelectedEnduraEmulationEnabled = MetadataConfigurations.EnduraEmulations.First(element => element.Selected);
                SelectedDirectionOfRotation = MetadataConfigurations.DirectionOfRotations.First(element => element.Selected);
                SelectedHorsepower = MetadataConfigurations.Horsepowers.First(element => element.Selected);
                SelectedMode = MetadataConfigurations.ConfigModes.First(element => element.Selected);
                SelectedVoltage = MetadataConfigurations.Voltages.First(element => element.Selected);
            }
            catch (Exception exception)
            {
                throw new CorruptedMetadataException("Corrupted metadata", exception);
            }
        }

        #region Program binding services
        /// <summary>
        /// Normalises the low speed limit, then points each selection at the metadata entry whose
        /// Value matches the model's value, ignoring case under the current culture. A field with
        /// no matching entry keeps its current selection. The mode is set last because its setter
        /// rebuilds the tap rows from the other selections. The model must be an
        /// EnsiteAir460ConfigurationModel, otherwise ensiteModel is null and the first access to it
        /// throws.
        /// </summary>
        public override void BindModel(ProgramConfigurationModel model, bool restUserMemoryGuid = true)
        {
            var ensiteModel = model as EnsiteAir460ConfigurationModel;

            // The license is checked against the product type of the already bound Model, not the
            // incoming one. Mapping: "17" or "200" become "200" and "34", "400" or "True" become
            // "400", both only with the license. "51", "600" or "False" always become "600".
            // Anything else, including "17" without the license, becomes the custom "000".
            if (LicenseProvider.IsLowerSpeedSupported(Model.UserMemory.MotorProductType) &&
                (ensiteModel.LowSpeedLimit == "17" || ensiteModel.LowSpeedLimit == "200"))
            {
                ensiteModel.LowSpeedLimit = "200";
            }
            else if (LicenseProvider.IsLowerSpeedSupported(Model.UserMemory.MotorProductType) &&
                     (ensiteModel.LowSpeedLimit == "34" || ensiteModel.LowSpeedLimit == "400" ||
                      ensiteModel.LowSpeedLimit == "True"))
            {
                ensiteModel.LowSpeedLimit = "400";
            }
            else if (ensiteModel.LowSpeedLimit == "51" || ensiteModel.LowSpeedLimit == "600" ||
                ensiteModel.LowSpeedLimit == "False")
            {
                ensiteModel.LowSpeedLimit = "600";
            }
            else
            {
                ensiteModel.LowSpeedLimit = "000";
                // Adds the Custom entry only while the list still has three or fewer items, so
                // repeated binds do not duplicate it. The entry is flagged Selected, but
                // First(Selected) still returns an earlier flagged entry if there is one.
                if ( MetadataConfigurations.LowSpeedLimits.Count <= 3)
                {
                    var list = new IdValueText()
                    {
                        Id = 3,
                        Selected = true,
                        Text = "Custom",
                        Value = "000"
                    };
                    MetadataConfigurations.LowSpeedLimits.Add(list);
                }
            }

            // Compares references. When a different model instance is bound, its supported speed
            // count and VEE contents are copied into the existing Model's user memory. ToArray
            // makes a separate array, and its length is passed as a short.
            if (Model != ensiteModel)
            {
                Model.MaxDiscreteSpeedsSupported = ensiteModel.MaxDiscreteSpeedsSupported;

                var vee = model.UserMemory.VEE.ToArray();
                Model.UserMemory.UpdateVEE(vee, (short)vee.Length);
            }

            // Every selection below follows the same pattern: filter with Where, test with Any,
            // then take First with the same predicate. When nothing matches, the selection is left
            // alone.
            var brakingEnabled = MetadataConfigurations.BrakingEnableds.Where(element =>
                string.Equals(element.Value, ensiteModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            if (brakingEnabled.Any())
            {
                SelectedBrakingEnabled = brakingEnabled.First(element =>
                    string.Equals(element.Value, ensiteModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            }

            var enduraEmulationEnabled = MetadataConfigurations.EnduraEmulations.Where(element =>
                string.Equals(element.Value, ensiteModel.SerializedEnduraEmulation, StringComparison.CurrentCultureIgnoreCase));
            if (enduraEmulationEnabled.Any())
            {
                SelectedEnduraEmulationEnabled = enduraEmulationEnabled.First(element =>
                    string.Equals(element.Value, ensiteModel.SerializedEnduraEmulation, StringComparison.CurrentCultureIgnoreCase));
            }

            var directionOfRotation = MetadataConfigurations.DirectionOfRotations.Where(element =>
                string.Equals(element.Value, ensiteModel.UserMemory.PwmRotation.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (directionOfRotation.Any())
            {
                SelectedDirectionOfRotation = directionOfRotation.First(element =>
                    string.Equals(element.Value, ensiteModel.UserMemory.PwmRotation.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var horsepower = MetadataConfigurations.Horsepowers.Where(element =>
                string.Equals(element.Value, ensiteModel.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (horsepower.Any())
            {
                // Matches on model.HP while the filter used ensiteModel.HP. Both name the same
                // object, so the result is the same entry.
                SelectedHorsepower = horsepower.First(element =>
                    string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var inputType = MetadataConfigurations.InputTypes.Where(element =>
                string.Equals(element.Value, ensiteModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (inputType.Any())
            {
                SelectedInputType = inputType.First(element =>
                    string.Equals(element.Value, ensiteModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var lowSpeedLimit = MetadataConfigurations.LowSpeedLimits.Where(element =>
                string.Equals(element.Value, ensiteModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            if (lowSpeedLimit.Any())
            {
                SelectedLowSpeedLimit = lowSpeedLimit.First(element =>
                    string.Equals(element.Value, ensiteModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            }

            var voltage = MetadataConfigurations.Voltages.Where(element =>
                string.Equals(element.Value, ensiteModel.Voltage, StringComparison.CurrentCultureIgnoreCase));
            if (voltage.Any())
            {
                SelectedVoltage = voltage.First(element =>
                    string.Equals(element.Value, ensiteModel.Voltage, StringComparison.CurrentCultureIgnoreCase));
            }

            var operationMode = MetadataConfigurations.ConfigModes.Where(element =>
                string.Equals(element.Value, ensiteModel.OpMode.ToString(),
                    StringComparison.CurrentCultureIgnoreCase));
            if (operationMode.Any())
            {
                SelectedMode = operationMode.First(element =>
                    string.Equals(element.Value, ensiteModel.OpMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            // ConfigureMotorTaps is called with the incoming model, so when it is a different
            // instance, Model's taps are replaced by its taps before the rows are rebuilt.
            if (ensiteModel.OpMode == OperatingMode.DiscreteSpeed)
            {
                ConfigureMotorTaps(ensiteModel);
            }

            // The flag defaults to true. UpdateByUserMemory's re-selection passes false, so that
            // refresh does not reset the identifier.
            if (restUserMemoryGuid)
            {
                Model.ResetUserMemoryGuid();
            }
        }

        /// <summary>
        /// After base.UpdateModel, copies braking, input type, low speed limit and the tap list
        /// from the given model. Every other field relies on the base method.
        /// </summary>
        protected override void UpdateModel(ProgramConfigurationModel model)
        {
            base.UpdateModel(model);
            var ensiteModel = model as EnsiteAir460ConfigurationModel;

            Model.BrakingEnabled = ensiteModel.BrakingEnabled;
            Model.InputType = ensiteModel.InputType;
            Model.LowSpeedLimit = ensiteModel.LowSpeedLimit;

            Model.Taps = ensiteModel.Taps;
        }

        /// <summary>
        /// Rebuilds the tap rows. When another model is given, Model's taps are first replaced by
        /// its taps. The new MotorTapsViewModel reads the current unit, input type and horsepower
        /// ceiling, so SelectedInputType and SelectedHorsepower must already be set. The supported
        /// maximum comes from the given model. Afterwards the rows are padded to five, the refresh
        /// pulse fires and both commands re-evaluate whether they can run.
        /// </summary>
        private void ConfigureMotorTaps(EnsiteAir460ConfigurationModel model)
        {
            if (Model != model)
            {
                Model.Taps.Clear();
                foreach (var tap in model.Taps)
                {
                    Model.Taps.Add(tap);
                }
            }

            MotorTaps = new MotorTapsViewModel(Model.Taps,
                Model.Taps.Count,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id,
                SelectedHorsepower.Max,
                (int)model.MaxDiscreteSpeedsSupported,
                Model.UserMemory);

            // Starts one past the current count. With two taps, i takes the values 3, 4 and 5, so
            // three rows are added and the list ends with five.
            for (var i = Model.Taps.Count+1; i <= MINIMUM_TAPS_NUMBER; i++)
            {
                OnAddTap();
            }

            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            AddTapCommand?.RaiseCanExecuteChanged();
            RemoveTapCommand?.RaiseCanExecuteChanged();

            HorizontalAxisLabel = Resources.OffDelayAxisTitle;
            GetVerticalAxisLabelBasedOnDemandUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// Every unit conversion in this class goes through the user memory of the bound model.
        /// </summary>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, UnitsType toUnit)
        {
            return Model.UserMemory.ConvertDemand(demandValue, fromUnit, toUnit);
        }

        /// <summary>
        /// The demand units of the settings, as the EnsiteAir460 memory converts them: a percentage
        /// (of full torque or airflow), an output torque, or a speed / airflow in the regulation mode.
        /// </summary>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, TorqueDemandUnits toUnit) => ConvertDemand(demandValue, ToMemoryUnit(fromUnit), toUnit == TorqueDemandUnits.Percentage ? UnitsType.Percentage : UnitsType.OutputTorque);

        private double ConvertDemand(double demandValue, TorqueDemandUnits fromUnit, UnitsType toUnit) => ConvertDemand(demandValue, fromUnit == TorqueDemandUnits.Percentage ? UnitsType.Percentage : UnitsType.OutputTorque, ToMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, UnitsType fromUnit, AirflowDemandUnits toUnit) => ConvertDemand(demandValue, ToMemoryUnit(fromUnit), toUnit == AirflowDemandUnits.Percentage ? UnitsType.Percentage : UnitsType.Speed);

        private double ConvertDemand(double demandValue, AirflowDemandUnits fromUnit, UnitsType toUnit) => ConvertDemand(demandValue, fromUnit == AirflowDemandUnits.Percentage ? UnitsType.Percentage : UnitsType.Speed, ToMemoryUnit(toUnit));

        private static UnitsType ToMemoryUnit(UnitsType unit) => unit == UnitsType.Demand ? UnitsType.Percentage : unit == UnitsType.Airflow ? UnitsType.Speed : unit;

        #endregion

        #endregion

        #region Public Properties

        #region Programming fields
        public bool IsEnsiteAir460
        {
            get => _isEnsiteAir460;
            // Raises MotorTypeTitle and LimitSpeedVisible even when SetProperty finds the value
            // unchanged.
            set
            {
                SetProperty(ref _isEnsiteAir460, value);
                OnPropertyChanged(nameof(MotorTypeTitle));
                OnPropertyChanged(nameof(LimitSpeedVisible));
            }
        }

        public bool IsEnduraProII460
        {
            get => _isEnduraProII460;
            set
            {
                SetProperty(ref _isEnduraProII460, value);
                OnPropertyChanged(nameof(MotorTypeTitle));
                OnPropertyChanged(nameof(LimitSpeedVisible));
            }
        }

        public virtual IList<int> OffDelaySource => MetadataConfigurations.OffDelaysSource;

        public virtual IList<int> OnDelaySource => MetadataConfigurations.OnDelaysSource;

        // Mode
        public override IdValueText SelectedMode
        {
            get => _selectedMode;
            // UpdateSelectedMode runs even when the same entry is set again, so setting the mode
            // always rebuilds or clears the tap rows.
            set
            {
                SetProperty(ref _selectedMode, value);
                UpdateSelectedMode();
            }
        }

        // Input voltage type
        public IdValueText SelectedInputType
        {
            get => _selectedInputType;
            // Casts the entry Id to ControlVoltage, so the ids must match the enum. A null value
            // throws on the Id read. The new type is passed to existing tap rows and the 230 V
            // locking is applied again.
            set
            {
                SetProperty(ref _selectedInputType, value);
                Model.InputType = (ControlVoltage)_selectedInputType.Id;

                if (MotorTaps == null)
                {
                    return;
                }
                MotorTaps.VoltageInputType = (ControlVoltage)_selectedInputType.Id;
                MaintainTapsUIBasedOnInputVoltage();
            }
        }

        // Braking Enable
        public IdValueText SelectedBrakingEnabled
        {
            get => _selectedBrakingEnabled;
            set
            {
                SetProperty(ref _selectedBrakingEnabled, value);
                // Stores the entry's Value string itself, which BindModel later matches back
                // against the same list.
                Model.BrakingEnabled = _selectedBrakingEnabled.Value;
            }
        }

        public IdValueText SelectedEnduraEmulationEnabled
        {
            get => _enduraEmulationEnabled;
            set
            {
                SetProperty(ref _enduraEmulationEnabled, value);
                Model.SerializedEnduraEmulation = _enduraEmulationEnabled.Value;
            }
        }

        // Low Speed Limit
        public IdValueText SelectedLowSpeedLimit
        {
            get => _selectedLowSpeedLimit;
            set
            {
                SetProperty(ref _selectedLowSpeedLimit, value);
                Model.LowSpeedLimit = _selectedLowSpeedLimit.Value;
            }
        }
        
        public override HorsepowerRange SelectedHorsepower
        {
            get => _selectedHorsepower;
            // Converts the Id to HorsePower for the model and passes the range's Max to
            // MotorTaps.MaxTorque whenever tap rows exist.
            set
            {
                SetProperty(ref _selectedHorsepower, value);
                Model.HP = (HorsePower)_selectedHorsepower.Id;

                if (MotorTaps == null) return;
                MotorTaps.MaxTorque = value.Max;
            }
        }

        public override IdValueText SelectedDirectionOfRotation
        {
            get => _selectedDirectionOfRotation;
            // Also refreshes the backing value field, so the bound value label follows the new
            // selection.
            set
            {
                SetProperty(ref _selectedDirectionOfRotation, value);
                Model.DirectionOfRotation = (RotationDirection) _selectedDirectionOfRotation.Id;

                _selectedDirectionOfRotationValue = SelectedDirectionOfRotation?.Value;
                OnPropertyChanged(nameof(SelectedDirectionOfRotationValue));
            }
        }

        #endregion
        public string MotorImage
        {
            get => _motorImage;
            set => SetProperty(ref _motorImage, value);
        }

        public bool MotorImageVisibility
        {
            get => _motorImageVisibility;
            set => SetProperty(ref _motorImageVisibility, value);
        }

        /// <summary>
        /// Hides the base Model with a typed view of the same storage. The as cast gives null if
        /// the stored model has another type.
        /// </summary>
        public new EnsiteAir460ConfigurationModel Model
        {
            get => _model as EnsiteAir460ConfigurationModel;
            set => SetProperty(ref _model, value);
        }

        public new EnsiteAir460MetadataConfiguration MetadataConfigurations
        {
            get => _metadataConfiguration as EnsiteAir460MetadataConfiguration;
            // Writes the value both to the field and through the base property, so base-class code
            // sees the same metadata.
            set
            {
                _metadataConfiguration = value;
                base.MetadataConfigurations = value;
            }
        }
        
        public double MinVertical
        {
            get => _minVertical;
            set => SetProperty(ref _minVertical, value);
        }

        /// <summary>
        /// Only the no-run mode (id 5) hides the speed limit.
        /// </summary>
        public bool LimitSpeedVisible => !IsNoRunSelected;
        

        public double MaxVertical
        {
            get => _maxVertical;
            set => SetProperty(ref _maxVertical, value);
        }

        public string HorizontalAxisLabel
        {
            get => _horizontalAxisLabel;
            set => SetProperty(ref _horizontalAxisLabel, value);
        }

        public string VerticalAxisLabel
        {
            get => _verticalAxisLabel;
            set => SetProperty(ref _verticalAxisLabel, value);
        }

        public bool IsDiscreteSpeedSelected
        {
            get => _isDiscreteSpeedSelected;
            set => SetProperty(ref _isDiscreteSpeedSelected, value);
        }

        public bool IsPwmSelected
        {
            get => _isPwmSelected;
            set => SetProperty(ref _isPwmSelected, value);
        }

        public bool IsNoRunSelected
        {
            get => _isNoRunSelected;
            set => SetProperty(ref _isNoRunSelected, value);
        }

        /// <summary>
        /// Fixed order value for this configuration section.
        /// </summary>
        public override float OrderIndex => -1;

        public MotorTapsViewModel MotorTaps
        {
            get => _motorTaps;
            set => SetProperty(ref _motorTaps, value);
        }

        public bool RefreshMotorTaps
        {
            get => _refreshMotorTaps;
            set => SetProperty(ref _refreshMotorTaps, value);
        }

        public virtual string ProgramEditExpander => Resources.ConfigurationExpanderHeader ?? "";

        /// <summary>
        /// Any state that is not the EnduraPro flag shows the Ensite title, including when both
        /// flags are false.
        /// </summary>
        public virtual string MotorTypeTitle =>
            !IsEnduraProII460 ? "Ensite Air 460" : "Endura Pro II 460";

        //Speed

        public double DemandMaximumValue => Model.DemandMaximumValue;

        public double OffDemand
        {
            get => _offDemand;
            // Keeps one decimal: 12.34 is stored as 12.3.
            set => SetProperty(ref _offDemand, Math.Round(value, 1));
        }

        /// <summary>
        /// When interpolation is on, the on point sits level with the minimum demand. Otherwise
        /// UserMemory.GetIntersection places it from the minimum and maximum duty-cycle/demand
        /// points at OnDutyCycle.
        /// </summary>
        public double OnDemand => OnDemandInterpolation ? MinimumDemand : 
            UserMemory.GetIntersection(MinimumDutyCycle, MinimumDemand, MaximumDutyCycle, MaximumDemand, OnDutyCycle);

        /// <summary>
        /// With inverted PWM the stored minimum and maximum swap roles, so this reads and writes
        /// the stored maximum. The setter raises notifications and redraws even when the write was
        /// refused, which makes the control show the unchanged stored value again.
        /// </summary>
        public double MinimumDemand
        {
            get => InvertedPWM ? GetVspdMaxDemand() : GetVspdMinDemand();
            set
            {
                if (InvertedPWM)
                {
                    SetVspdMaxDemand(value);
                }
                else
                {
                    SetVspdMinDemand(value);
                }
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);

                DrawChart();
            }
        }

        /// <summary>
        /// The mirror of MinimumDemand: with inverted PWM it reads and writes the stored minimum.
        /// </summary>
        public double MaximumDemand
        {
            get => InvertedPWM ? GetVspdMinDemand() : GetVspdMaxDemand();
            set
            {
                if (InvertedPWM)
                {
                    SetVspdMinDemand(value);
                }
                else
                {
                    SetVspdMaxDemand(value);
                }
                this.OnPropertyChanged(() => this.MaximumDemand);
                this.OnPropertyChanged(() => this.OnDemand);


                DrawChart();
            }
        }

        /// <summary>
        /// In speed regulation the stored value is turned into RPM with the user memory's speed
        /// factor. Otherwise it is scaled from 0–255 to percent (255 gives 100) and converted into
        /// the selected torque unit.
        /// </summary>
        private double GetVspdMinDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                return Model.UserMemory.SpeedInRPM(Model.VariableSpeedMinDemand, Model.UserMemory.DemandSpeedFactor);
            }
            return ConvertDemand((Model.VariableSpeedMinDemand) * 100 / 255, UnitsType.Demand,
                _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// The range check runs only without inverted PWM, which is the path taken from
        /// MinimumDemand's setter. The value must stay more than 0.4% below MaximumDemand. Speed
        /// values are cut to whole RPM before SpeedInByte. Torque values are turned into percent,
        /// scaled by 255/100 and rounded: 50% gives 127.5, which rounds to 128. The byte cast
        /// requires the result to fit 0–255.
        /// </summary>
        private void SetVspdMinDemand(double value)
        {
            if (!InvertedPWM && value > MaximumDemand - MaximumDemand * DEMAND_EPSILON)
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue,
             CommonResource.Title_EnrGRiterInputError);
                return;
            }
            if (Model.RegMode == RegulationMode.Speed)
            {
                Model.VariableSpeedMinDemand = (byte)Model.UserMemory.SpeedInByte((int) value, Model.UserMemory.DemandSpeedFactor);
            }
            else
            {
                Model.VariableSpeedMinDemand = (byte)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits, UnitsType.Demand) * 255 / 100);
            }
        }

        /// <summary>
        /// In speed regulation, a stored maximum whose RPM exceeds GetMaxSpeed is rewritten as the
        /// clamped value before it is returned, so merely reading this property can change the
        /// model.
        /// </summary>
        private double GetVspdMaxDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                if (Model.UserMemory.SpeedInRPM(Model.VariableSpeedMaxDemand, Model.UserMemory.DemandSpeedFactor) >
                    Model.UserMemory.GetMaxSpeed())
                {
                    Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte((int) Model.UserMemory.GetMaxSpeed(), Model.UserMemory.DemandSpeedFactor);
                }
                return Model.UserMemory.SpeedInRPM(Model.VariableSpeedMaxDemand, Model.UserMemory.DemandSpeedFactor);
            }
            return ConvertDemand((Model.VariableSpeedMaxDemand) * 100 / 255, UnitsType.Demand,
                _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// The inverted-only check is the path taken from MinimumDemand's setter when PWM is
        /// inverted. It compares the new minimum with the displayed maximum. The ceiling is
        /// GetMaxSpeed in speed regulation, or 100% converted into the torque unit and rounded to
        /// two decimals. Above the ceiling, a dialog is shown and nothing is stored.
        /// </summary>
        private void SetVspdMaxDemand(double value)
        {
            var localMaxDemand = 0d;

            if (InvertedPWM && value > MaximumDemand - MaximumDemand * DEMAND_EPSILON)
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue,
             CommonResource.Title_EnrGRiterInputError);
                return;
            }

            if (Model.RegMode == RegulationMode.Speed)
            {
                localMaxDemand = Model.UserMemory.GetMaxSpeed();
                if (value > localMaxDemand)
                {
                    this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, localMaxDemand), CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MaximumDemand);
                }
                else
                {
                    Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte((int) value, Model.UserMemory.DemandSpeedFactor);
                }
                
            }
            else
            {
                localMaxDemand = Math.Round(ConvertDemand(100, UnitsType.Demand,
               _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits), 2);
                if (value > localMaxDemand)
                {
                    this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, localMaxDemand), CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MaximumDemand);
                }
                else
                {
                    Model.VariableSpeedMaxDemand = (byte)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits, UnitsType.Demand) * 255 / 100);
                }
            }
        }

        // Duty cycle settings

        public bool InvertedPWM
        {
            get => Model.UserMemory.InvertedPWM;
            // Flips every duty-cycle and demand getter, because they all read this flag, so each
            // of them is raised again and the chart is redrawn. Turning inversion on also zeroes
            // the rescue demand through its setter, which runs its usual conversion and
            // validation.
            set
            {
                Model.UserMemory.InvertedPWM = value;
                if (value)
                {
                    RescueModeDemand = 0;
                }
                this.OnPropertyChanged(() => this.InvertedPWM);
                this.OnPropertyChanged(() => this.OffDutyCycle);
                this.OnPropertyChanged(() => this.MinimumDutyCycle);
                this.OnPropertyChanged(() => this.OnDutyCycle);
                this.OnPropertyChanged(() => this.MaximumDutyCycle);
                this.OnPropertyChanged(() => this.OffDemand);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.MaximumDemand);
                DrawChart();
            }
        }

        public string DutyCycleUnitDescription => "Duty Factor (%)";

        /// <summary>
        /// Reads the stored 0–255 rescue demand in the unit of the regulation mode. In airflow mode
        /// it is scaled by AirflowDemandMax and converted to airflow units, in speed mode it is
        /// RPM, and otherwise it is a percent converted into torque units. The setter has a speed
        /// branch and treats every other mode with the torque branch.
        /// </summary>
        public double RescueModeDemand
        {
            get
            {
                if (Model.RegMode == RegulationMode.Airflow)
                {
                    return ConvertDemand(
                        ((Model.UserMemory.RescueModeDemand) * Model.UserMemory.AirflowDemandMax) /
                        255, UnitsType.Airflow,
                        _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
                }

                if (Model.RegMode == RegulationMode.Speed)
                {
                    return Model.UserMemory.SpeedInRPM(Model.UserMemory.RescueModeDemand, Model.UserMemory.DemandSpeedFactor);
                }
                return ConvertDemand((Model.UserMemory.RescueModeDemand) * 100 / 255, UnitsType.Demand,
                    _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
            set
            {
                var localMaxDemand = 0d;
                if (Model.RegMode == RegulationMode.Speed)
                {
                    // The RPM ceiling is whatever the largest storable value, 255, converts to.
                    localMaxDemand = Model.UserMemory.SpeedInRPM(RESCUE_MODE_DEMAND_MAXIMUM, Model.UserMemory.DemandSpeedFactor);
                    if (value > localMaxDemand)
                    {
                        this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue,
                    localMaxDemand), CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);
                        return;
                    }
                    else
                    {
                        // Still clamped to 255 in case SpeedInByte returns more for a value just
                        // under the ceiling.
                        var resqueModeDemand = Model.UserMemory.SpeedInByte((int) value, Model.UserMemory.DemandSpeedFactor);
                        if (resqueModeDemand > RESCUE_MODE_DEMAND_MAXIMUM)
                        {
                            Model.UserMemory.RescueModeDemand = RESCUE_MODE_DEMAND_MAXIMUM;
                        }
                        else
                        {
                            Model.UserMemory.RescueModeDemand = resqueModeDemand;
                        }
                    }
                }
                else
                {
                    // The torque ceiling is 100% demand, the largest storable value, converted into
                    // the selected torque unit.
                    localMaxDemand = ConvertDemand(100, UnitsType.Demand,
               _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
                    if (value > localMaxDemand)
                    {
                        this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue,
                    localMaxDemand), CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);
                        return;
                    }
                    else
                    {
                        // Percent scaled to the 0–255 range and rounded: 100% stores 255.
                        Model.UserMemory.RescueModeDemand = (short)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits, UnitsType.Demand) * 255 / 100);
                    }
                }
                this.OnPropertyChanged(() => this.RescueModeDemand);                
            }
        }

        /// <summary>
        /// Shows the off threshold with its direction. Stored off 51 gives "&lt;20" without
        /// inversion, and "&gt;80" with inversion, since (255 - 51) * 100 / 255 = 80.
        /// </summary>
        public string OffDutyCycle => (InvertedPWM ? ">" : "<") + MinimumDutyCycle.ToString("0.##");

        public double MinimumDutyCycle
        {
            // Stored 0–255 to percent. Inversion mirrors the value, so stored 51 reads 20 normally
            // and 80 inverted.
            get => InvertedPWM ? (255 - Model.VariableSpeedOff) * 100.0 / 255.0 : (Model.VariableSpeedOff) * 100.0 / 255.0;
            // An inverted entry is mirrored back with 100 - value before it is checked and stored.
            // Negative values are refused, as is anything within 0.4% of the stored on percentage. With On at
            // 40, for example, 39.9 is refused (the limit is 39.84) and 39.8 is accepted.
            set
            {
                if (this.InvertedPWM)
                {
                    value = 100.0 - value;
                }
                if (value < 0)
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_MinDutyCycleMinimumValue,
                        CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                    return;
                }
                if (value >= (Model.VariableSpeedOn * 100.0 / 255.0) - (Model.VariableSpeedOn * 100.0 / 255.0) * DEMAND_EPSILON)
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue,
                        CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                    return;
                }
                // Percent back to the 0–255 scale, rounded to the nearest step and kept whole.
                // 39.8% gives 101.49, which is stored as 101.
                this.Model.VariableSpeedOff = (double)(short)Math.Round(value / 100.0 * 255.0);
                this.OnPropertyChanged(() => this.MinimumDutyCycle);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.OffDutyCycle);
                DrawChart();
            }
        }

        public double OnDutyCycle
        {
            get => InvertedPWM ? (255 - Model.VariableSpeedOn) * 100.0 / 255.0 : (Model.VariableSpeedOn) * 100.0 / 255.0;
            // Once mirrored, must stay more than 0.4% below 100 and above the stored minimum percentage
            // by the same margin. Without inversion, 99.7 is refused. With the minimum at 20, an entry of
            // 40 passes, because 20 is below 39.84, and 40% is stored as 102.
            set
            {
                if (this.InvertedPWM)
                {
                    value = 100.0 - value;
                }
                if (value > 100.0 - 100.0 * DEMAND_EPSILON)
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_OnDCMaxDCMaximumValue,
                        CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.OnDutyCycle);
                    return;
                }
                if ((Model.VariableSpeedOff * 100.0 / 255.0) >= value - value * DEMAND_EPSILON)
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue,
                        CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.OnDutyCycle);
                    return;
                }

                this.Model.VariableSpeedOn = (double)(short)Math.Round(value * 255.0 / 100.0);
                this.OnPropertyChanged(() => this.OnDutyCycle);
                this.OnPropertyChanged(() => this.OnDemand);
                DrawChart();
            }
        }

        /// <summary>
        /// The far end of the duty-cycle axis: 100 percent normally, 0 when inverted.
        /// </summary>
        public double MaximumDutyCycle => InvertedPWM ? 0.0 : 100.0;


        public string VerticalAxisTitle
        {
            get => _verticalAxisTitle;
            set => SetProperty(ref _verticalAxisTitle, value);
        }
        public int VerticalAxisMin
        {
            get => _verticalAxisMin;
            set => SetProperty(ref _verticalAxisMin, value);
        }
        public int VerticalAxisMax
        {
            get => _verticalAxisMax;
            set => SetProperty(ref _verticalAxisMax, value);
        }

        public string HorizontalAxisTitle
        {
            get => _horizontalAxisTitle;
            set => SetProperty(ref _horizontalAxisTitle, value);
        }
        public int HorizontalAxisMin
        {
            get => _horizontalAxisMin;
            set => SetProperty(ref _horizontalAxisMin, value);
        }
        public int HorizontalAxisMax
        {
            get => _horizontalAxisMax;
            set => SetProperty(ref _horizontalAxisMax, value);
        }


        /// <summary>
        /// Replaced, not cleared, by every DrawChart call, so bindings must follow the property
        /// rather than the original collection.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
        {
            get => _analysisDataChartSource;
            set => SetProperty(ref _analysisDataChartSource, value);
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
        {
            get => _analysisDataChartOffSource;
            set => SetProperty(ref _analysisDataChartOffSource, value);
        }

        /// <summary>
        /// Stored on the model. Toggling it changes OnDemand, so that value is raised and the chart
        /// redrawn.
        /// </summary>
        public bool OnDemandInterpolation
        {
            get => Model.OnDemandInterpolation;
            set
            {
                Model.OnDemandInterpolation = value;
                this.OnPropertyChanged(() => this.OnDemandInterpolation);

                this.OnPropertyChanged(() => this.OnDemand);

                DrawChart();
            }
        }

        /// <summary>
        /// Both are created in the constructor after the initial selections. Their can-execute
        /// state is refreshed after every row change.
        /// </summary>
        public Command AddTapCommand { get; set; }
        public Command RemoveTapCommand { get; set; }

        #endregion

        #region Service methods

        /// <summary>
        /// Rebuilds a configuration from the bound model's current user memory, copies it into
        /// Model, reapplies the selections without resetting the user memory identifier, and marks
        /// the event args as cancelled once it has handled them.
        /// </summary>
        public override void UpdateByUserMemory(UserMemoryUpdatingEventArgs args)
        {
            var userMemory = Model.UserMemory;
            var maxDiscreteSpeeds = userMemory.MaxDiscreteSpeeds;
            var configurationModel = new EnsiteAir460ConfigurationModel(userMemory, maxDiscreteSpeeds);
            UpdateModel(configurationModel);
            SetSelectedItemsFromModel(this.Model, false);
            args.Cancel = true;
        }

        private ICommand _openSettingsViewCommand;

        /// <summary>
        /// Created on first read. Executing it publishes a request to open the device settings
        /// section, and it is always executable. The setter can replace it.
        /// </summary>
        public ICommand OpenSettingsViewCommand
        {
            get => _openSettingsViewCommand ?? (_openSettingsViewCommand = new Command(() =>
                  {
                      this._communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(new OpenSettingsViewEventArgs(SettingSection.DeviceSettings));
                  }, () => true));

            set => _openSettingsViewCommand = value;
        }

        /// <summary>
        /// Removes the last row. Its delays and demand are zeroed before the tap is dropped from
        /// the model and then from the row list, so both lists shrink together. It needs at least
        /// one row, and the callers in UpdateSelectedMode loop only while Count is above zero.
        /// </summary>
        private void OnRemoveTap()
        {
            if (MotorTaps == null)
            {
                return;
            }
            MotorTaps[MotorTaps.Count - 1].OffDelay = 0;
            MotorTaps[MotorTaps.Count - 1].OnDelay = 0;
            MotorTaps[MotorTaps.Count - 1].DemandValue = 0;
            Model.RemoveTap();
            MotorTaps.RemoveAt(MotorTaps.Count - 1);
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            RemoveTapCommand.RaiseCanExecuteChanged();
            AddTapCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Allowed only above the five-row floor: six rows return true, five return false. With no
        /// rows object at all, it also returns true.
        /// </summary>
        private bool OnCanRemoveTap()
        {
            if (MotorTaps == null || MotorTaps.Count > MINIMUM_TAPS_NUMBER)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refused once the rows reach the model's supported maximum. With no rows object, it
        /// returns true.
        /// </summary>
        private bool OnCanAddTap()
        {
            if (MotorTaps != null && MotorTaps.Count >= (int)Model.MaxDiscreteSpeedsSupported)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a zeroed tap to the model and wraps it as the next 1-based row number, with the
        /// current unit, the input type selection's Id and the horsepower ceiling. Both commands
        /// re-evaluate afterwards.
        /// </summary>
        private void OnAddTap()
        {
            if (MotorTaps == null)
            {
                return;
            }
            var motorTapViewModel = new MotorTapViewModel(Model.AddTap(0, 0, 0), MotorTaps.Count + 1,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id,
                Model.UserMemory,
                SelectedHorsepower.Max);
            
            MotorTaps.Add(motorTapViewModel);
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            RemoveTapCommand?.RaiseCanExecuteChanged();
            AddTapCommand?.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
