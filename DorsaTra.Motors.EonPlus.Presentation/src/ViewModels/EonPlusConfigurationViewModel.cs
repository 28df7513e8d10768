/*
 * Backs a motor configuration screen. It keeps the PWM duty-cycle-to-demand curve in two forms:
 * display fields in the user's chosen demand unit, and byte-scaled registers on
 * EonPlusConfigurationModel that are rewritten on every accepted edit. Property setters validate
 * input, show a dialog and leave state unchanged on rejection, and otherwise update the model,
 * recompute dependent demands and rebuild the chart series. An inverted signal flips the
 * duty-cycle scale and swaps which model register holds the full demand. Unit changes come from
 * the regulation mode or from a settings event, and the full recalculation they trigger only runs
 * once the constructor has set isInitialized after loading. Copy and paste commands move the four
 * airflow constants through a shared service.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.UIControls.Models;
using Microsoft.Practices.ServiceLocation;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Motors.EonPlus.Presentation.ViewModels {
    /// <summary>
    ///     View model for configuration view
    /// </summary>
    public class EonPlusConfigurationViewModel : ConfigurationViewModelBase {
        /// <summary>
        /// Number format used for duty-cycle percentages and blink limits in text and messages:
        /// always one decimal place.
        /// </summary>
        private const string PCT_FORMAT = "0.0";
        /// <summary>
        /// Inclusive bounds for HighLimitSpeed. Values outside 200 to 2000 are rejected with a
        /// dialog that quotes both limits.
        /// </summary>
        private const int _minMultHiLimitSpeed = 200;
        private const int _maxMultHiLimitSpeed = 2000;
        /// <summary>
        /// Caption of every validation dialog shown by this class.
        /// </summary>
        private const string MESSAGES_TITLE = "ENR∙G∙RITER™ - Input Error";
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ICommunicationService _communicationService;
        private readonly IInteractivityService _interactivityService;
        private readonly ISharedVariablesService _sharedVariableService;
        /// <summary>
        /// Stays false while the constructor binds the model or loads defaults. Until it is set,
        /// the extra recalculation in SelectedHorsepower, RecalculateDemandValues,
        /// DemandUnitChanges and RegulationModeUnitChanged is skipped.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Accepted ranges for the constant-airflow values A1 to A4. The validators also always
        /// accept zero, even where zero lies outside the range, as it does for A1 and A3.
        /// </summary>
        private const double A1_AF_MIN = 1.0;
        private const double A1_AF_MAX = 2.0;
        private const double A2_AF_MIN = 0;
        private const double A2_AF_MAX = 1;
        private const double A3_AF_MIN = 0.000000000234;
        private const double A3_AF_MAX = 0.001;
        private const double A4_AF_MIN = 0;
        private const double A4_AF_MAX = 2;

        private bool _isMultipliersModeActive;
        private double _offDutyCycle;
        /// <summary>
        /// Display copies of the curve points. Duty cycles are percentages with one decimal and
        /// demands are whole numbers in the current display unit; the model holds the same points
        /// as bytes and motor demand codes.
        /// </summary>
        private double _minimumDutyCycle;
        private double _onDutyCycle;
        private double _maximumDutyCycle;
        private double _onDemand;
        private double _offDemand;
        private double _minimumDemand;
        private double _maximumDemand;
        private bool _rescueModeEnabled;
        private double _rescueModeSpeed;
        private string _verticalAxixTitle;
        private int _verticalAxixmin;
        private int _verticalAxixMax;
        private string _horizontalAxixTitle;
        private int _horizontalAxixmin;
        private int _horizontalAxixMax;
        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;
        private bool _onDemandInterpolation;
        private bool _isInvertedSignal;
        private int _highLimitSpeed;
        private ObservableCollection<HiLimitRate> _hiLimitRates;
        private HiLimitRate _selectedHiLimitRate;
        private IdValueText _selectedOutputMode;
        private double _outputBlinks;
        private short _maximumAirflow;
        private double _a1;
        private double _a2;
        private double _a3;
        private double _a4;

        /// <summary>
        /// Runtime constructor: resolves the four services from the service locator and delegates
        /// to the injectable constructor. It then loads metadata and either copies the model into
        /// the display fields or applies metadata defaults. Only after that does it set
        /// isInitialized, so setters fired during loading skip the recalculation they perform on
        /// later edits. The user-memory identifier is reset last.
        /// </summary>
        public EonPlusConfigurationViewModel(
            ProgramConfigurationModel configurationModel, IConfigurationBusinessLogic configurationBusinessLogic,
            bool isEditMode, bool loadFromModel)
            : this(
                configurationModel, configurationBusinessLogic,
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ISharedVariablesService>(), isEditMode) {
            MetadataConfigurations =
                (EonPlusMetadataConfiguration) configurationBusinessLogic.GetMetadataConfiguration();
            _isMultipliersModeActive = false;
            OpenAdjustmetPopupRequest = new InteractionRequest<Notification>();
            // Edit mode and an explicit load request both mean the model already holds values
            // worth showing; any other case starts from metadata defaults.
            if (loadFromModel || isEditMode) {
                BindModel((EonPlusConfigurationModel)Model);
            }
            else {
                SetConfigurationDefaultValues();
            }

            isInitialized = true;
            Model.ResetUserMemoryGuid();
        }

        /// <summary>
        /// Injectable constructor: throws ArgumentNullException for any missing service, then
        /// subscribes DemandUnitChanges to the settings-changed event so the displayed unit follows
        /// the application settings.
        /// </summary>
        public EonPlusConfigurationViewModel(
            ProgramConfigurationModel configurationModel, IConfigurationBusinessLogic configurationBusinessLogic,
            IApplicationSettingsServiceBase applicationSettingsService, ICommunicationService communicationService,
            IInteractivityService interactivityService, ISharedVariablesService sharedVariableService,
            bool isEditMode)
            : base(configurationModel, isEditMode) {
            _applicationSettingsService = applicationSettingsService
                                          ?? throw new ArgumentNullException(
                                              nameof(applicationSettingsService));
            _communicationService = communicationService
                                    ?? throw new ArgumentNullException(
                                        nameof(communicationService));
            _interactivityService = interactivityService
                                    ?? throw
                                    new ArgumentNullException(
                                        nameof(interactivityService));
            _sharedVariableService = sharedVariableService
                                     ?? throw
                                     new ArgumentNullException(
                                         nameof(sharedVariableService));

            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent,
                ValuesAndStatisticsChangedEventArgs>(DemandUnitChanges);
        }


        /// <summary>
        /// Typed view of the base model field; the cast throws if the base holds a different
        /// configuration type.
        /// </summary>
        public EonPlusConfigurationModel Model {
            get => (EonPlusConfigurationModel) _model;
            set { _model = value; }
        }

        public EonPlusMetadataConfiguration MetadataConfigurations {
            get => (EonPlusMetadataConfiguration) _metadataConfiguration;
            set { _metadataConfiguration = value; }
        }

        /// <summary>
        /// Torque regulation (Id 0) describes the unit with the torque enum and any other mode uses
        /// the airflow enum, both mapped from the same Model.DemandUnit.
        /// </summary>
        public string DemandUnitDescription =>
            SelectedRegulationMode.Id == 0
                ? EnumUtils<TorqueDemandUnits>.GetDescription(
                    ConvertUserMemoryUnitToTorqueDemandUnit(Model.DemandUnit))
                : EnumUtils<AirflowDemandUnits>.GetDescription(
                    ConvertUserMemoryUnitToAirflowDemandUnit(Model.DemandUnit));

        /// <summary>
        /// Writes the mode Id into the model as RegulationMode, then reloads the demand unit and
        /// recomputes demands. A null value throws, because its Id is read right after it is
        /// stored.
        /// </summary>
        public IdValueText SelectedRegulationMode {
            get => _selectedRegulationMode;

            set {
                SetProperty(ref _selectedRegulationMode, value);
                Model.RegulationMode = (RegulationMode)_selectedRegulationMode.Id;
                RegulationModeUnitChanged();
            }
        }

        /// Variable Speed

        #region Variable Speed Section

        public override HorsepowerRange SelectedHorsepower {
            get => base.SelectedHorsepower;
            // A new horsepower changes the motor limits, so demands are recomputed. Once
            // initialized, it also does three more things: the blink value is reloaded from user
            // memory in the display unit to one decimal, airflow mode takes the model's new
            // maximum as MaximumAirFlow, and the cached HiLimitRates list is dropped so its getter
            // rebuilds it.
            set {
                base.SelectedHorsepower = value;
                RecalculateDemandValues();
                if (isInitialized) {
                    SetOutputBlinksValue(
                        Math.Round(
                            ConvertDemand(
                                Math.Round(Model.UserMemory.MultAuxOutBlink(false)),
                                UnitsType.English, Model.DemandUnit), 1));
                    if (SelectedRegulationMode.Id == 1) MaximumAirFlow = (short) Model.DemandMaximumValue;
                    OnPropertyChanged(nameof(OutputBlinks));
                    _hiLimitRates = null;
                    OnPropertyChanged(nameof(HiLimitRates));
                }
            }
        }

        public bool IsMultipliersModeActive {
            get => _isMultipliersModeActive;
            set => SetProperty(ref _isMultipliersModeActive, value);
        }

        /// <summary>
        /// Mode Id 0 takes the demand unit from the application settings. Any other mode forces
        /// torque regulation (Id 0), whose setter reloads the unit itself.
        /// </summary>
        public override IdValueText SelectedMode {
            get => base.SelectedMode;
            set {
                base.SelectedMode = value;
                if (value.Id == 0) {
                    SetDemanUnitFromApplicationSettings();
                }
                else {
                    SelectedRegulationMode = MetadataConfigurations.RegulationModes.SingleOrDefault(m => m.Id == 0);
                }
            }
        }

        /// <summary>
        /// Text for the off region, built from the minimum duty cycle. Normal signal: 0 shows "= 0"
        /// and 12.5 shows "&lt;12.5". Inverted: 100 shows "= 100" and 90 shows "&gt;90.0".
        /// </summary>
        public string OffDutyCycle {
            get {
                if (IsInvertedSignal) {
                    return _minimumDutyCycle == 100 ? "= 100" : $">{_minimumDutyCycle.ToString(PCT_FORMAT)}";
                }

                return _minimumDutyCycle == 0 ? "= 0" : $"<{_minimumDutyCycle.ToString(PCT_FORMAT)}";
            }

            // Parses with the current culture; text that is not a number throws FormatException.
            set => SetProperty(ref _offDutyCycle, double.Parse(value));
        }

        public double MinimumDutyCycle {
            get => _minimumDutyCycle;

            set {
                // The equality test uses the raw value, so 12.04 against a stored 12.0 still
                // continues and then rounds back to 12.0.
                if (value == _minimumDutyCycle) {
                    return;
                }

                var adjustedValue = Math.Round(value, 1);
                bool setOriginalMinimumDutyCycle;
                bool RecalculateMinimumDemand;
                AdjustmentResult valueToAdjust;
                double? adjustValue;
                // A rejected value has already shown a dialog; the field and model stay as they
                // were and no change notice is raised.
                if (IsMinimumDutyCycleValueValid(
                    adjustedValue,
                    out setOriginalMinimumDutyCycle,
                    out RecalculateMinimumDemand,
                    out valueToAdjust,
                    out adjustValue)) {
                    // The model byte is written before the demand recalculations, because
                    // CalculateMinDemand reads Model.VariableSpeedOff for an inverted signal.
                    UpdateModelMinimumDutyCycle(adjustedValue);
                    SetProperty(ref _minimumDutyCycle, adjustedValue);

                    // Only requested for a normal signal. GetIntersection receives the points (0,
                    // 0) and (100, MaximumDemand) and the new duty cycle. The field is written
                    // directly, so MinimumDemand's validation does not run for this intermediate
                    // value.
                    if (RecalculateMinimumDemand) {
                        // Recalculating the Minimum demand
                        _minimumDemand = Math.Round(UserMemory.GetIntersection(0, 0, 100,
                            MaximumDemand, adjustedValue));

                        OnPropertyChanged(nameof(MinimumDemand));
                    }

                    if (adjustValue.HasValue)
                        if (valueToAdjust == AdjustmentResult.MaximumDemand)
                            MaximumDemand = adjustValue.Value;
                        else
                            MinimumDemand = adjustValue.Value;

                    // Assigning through the property runs MinimumDemand's validation, which
                    // returns early if the value is unchanged. OnDemand must follow, because
                    // CalculateOnDemand reads MinimumDemand.
                    MinimumDemand = CalculateMinDemand();
                    OnDemand = CalculateOnDemand();
                    OnPropertyChanged(nameof(OffDutyCycle));
                    DrowChart();
                }
            }
        }

        /// <summary>
        /// Percent to byte. For 40%, a normal signal gives 40/100*255 = 102 and an inverted signal
        /// gives (1 - 0.4)*255 = 153.
        /// </summary>
        private void UpdateModelMinimumDutyCycle(double value) {
            if (_isInvertedSignal) {
                Model.VariableSpeedOff = (short) Math.Round((1 - value / 100) * 255);
            }
            else {
                Model.VariableSpeedOff = (short) Math.Round(value / 100 * 255);
            }
        }

        public double OnDutyCycle {
            get => _onDutyCycle;
            set {
                if (value == _onDutyCycle) {
                    return;
                }

                var adjustedValue = Math.Round(value, 1);
                // Keeps the on point more than 0.4% away from the minimum, on the side the signal
                // direction requires. Only OnDemand and the chart follow; the minimum demand is
                // left as it is.
                if (IsOnDutyCycleValid(adjustedValue)) {
                    UpdateModelOnDutyCycle(adjustedValue);
                    SetProperty(ref _onDutyCycle, adjustedValue);
                    OnDemand = CalculateOnDemand();
                    DrowChart();
                }
            }
        }

        private void UpdateModelOnDutyCycle(double value) {
            if (_isInvertedSignal) {
                Model.VariableSpeedOn = (short) Math.Round((1 - value / 100) * 255);
            }
            else {
                Model.VariableSpeedOn = (short) Math.Round(value / 100 * 255);
            }
        }

        /// <summary>
        /// Not validated. Its values come from CalculateMaxDutyCycle: 100 for a normal signal, 0
        /// inverted.
        /// </summary>
        public double MaximumDutyCycle {
            get => _maximumDutyCycle;
            set => SetProperty(ref _maximumDutyCycle, Math.Round(value, 1));
        }

        /// <summary>
        /// Demands are rounded to whole display units on every assignment, so 37.6 is stored as 38.
        /// </summary>
        public double OnDemand {
            get => _onDemand;
            set => SetProperty(ref _onDemand, Math.Round(value));
        }

        public double OffDemand {
            get => _offDemand;
            set => SetProperty(ref _offDemand, Math.Round(value));
        }

        public double MinimumDemand {
            get => _minimumDemand;

            set {
                if (value == _minimumDemand) {
                    return;
                }

                var adjustedValue = Math.Round(value);
                bool CalculateMinimumDutyCycle;
                AdjustmentResult valueToAdjust;
                double? adjustValue;

                // Rejects negatives and anything within 0.4% of MaximumDemand or above it. With a
                // maximum of 1000 the limit is 996, so 996 is refused and 995 accepted.
                if (IsMinimumDemandValueValid(
                    adjustedValue,
                    out CalculateMinimumDutyCycle,
                    out valueToAdjust,
                    out adjustValue)) {
                    if (CalculateMinimumDutyCycle) {
                        _minimumDutyCycle = Math.Round(UserMemory.GetXAxisIntercept(0, 0, 100,
                                                           MaximumDemand, adjustedValue),
                            1);
                        OnPropertyChanged(nameof(MinimumDutyCycle));
                    }

                    // The model is updated first. UpdateModelMinimumDemand uses only the passed
                    // value and the other curve points, never _minimumDemand.
                    UpdateModelMinimumDemand(adjustedValue);
                    SetProperty(ref _minimumDemand, adjustedValue);

                    if (adjustValue.HasValue)
                        if (valueToAdjust == AdjustmentResult.MaximumDemand)
                            MinimumDutyCycle = adjustValue.Value;
                        else
                            MaximumDemand = adjustValue.Value;

                    // OnDemand and the chart depend on the new minimum, so they are rebuilt after
                    // the field is stored.
                    OnDemand = CalculateOnDemand();
                    DrowChart();
                }
            }
        }

        /// <summary>
        /// The model stores the start of the curve, not the displayed minimum. Normal signal: the
        /// points (MinimumDutyCycle, value) and (MaximumDutyCycle, MaximumDemand) go to
        /// GetYAxisIntercept, and the result is truncated and converted to motor units. Inverted:
        /// the minimum-demand register takes MaximumDemand, because the inverted curve starts at
        /// full demand at 0% duty; CalculateMaxDemand reads it back from that register.
        /// </summary>
        private void UpdateModelMinimumDemand(double value) {
            if (_isInvertedSignal) {
                Model.VariableSpeedMinDemand = DemandValue((short) Math.Round(MaximumDemand));
            }
            else {
                Model.VariableSpeedMinDemand = DemandValue((short) Math.Round(UserMemory.GetYAxisIntercept(
                    MinimumDutyCycle, value, MaximumDutyCycle, MaximumDemand)));
            }
        }

        public double MaximumDemand {
            get => _maximumDemand;

            set {
                if (value == _maximumDemand) {
                    return;
                }

                var adjustedValue = Math.Round(value);
                bool CalculateMinimumDutyCycle;

                // The cap is the motor's torque maximum converted to the display unit in torque
                // mode, or the user-memory airflow maximum otherwise. The value must also exceed
                // MinimumDemand by more than 0.4% of itself.
                if (IsMaximumDemandValueValid(
                    adjustedValue,
                    out CalculateMinimumDutyCycle)) {
                    // The field is set before the model update and the recalculations, because
                    // CalculateMinDemand and CalculateOnDemand read MaximumDemand.
                    SetProperty(ref _maximumDemand, adjustedValue);

                    if (CalculateMinimumDutyCycle) {
                        _minimumDutyCycle = Math.Round(UserMemory.GetXAxisIntercept(0, 0, 100,
                                                           adjustedValue, MinimumDemand),
                            1);
                        OnPropertyChanged(nameof(MinimumDutyCycle));
                    }

                    UpdateModelMaximumDemand(adjustedValue);
                    MinimumDemand = CalculateMinDemand();
                    OnDemand = CalculateOnDemand();
                    DrowChart();
                }
            }
        }

        /// <summary>
        /// An inverted signal keeps the maximum-demand register at the code for zero demand, since
        /// its curve falls to zero at 100% duty; the full demand lives in the minimum-demand
        /// register.
        /// </summary>
        private void UpdateModelMaximumDemand(double value) {
            if (_isInvertedSignal) {
                Model.VariableSpeedMaxDemand = DemandValue(0);
            }
            else {
                Model.VariableSpeedMaxDemand = DemandValue(value);
            }
        }

        public bool RescueModeEnabled {
            get => _rescueModeEnabled;

            set {
                SetProperty(ref _rescueModeEnabled, value);
                Model.RescueMode = value;
            }
        }

        public double RescueModeSpeed {
            get => _rescueModeSpeed;
            // Values above the current maximum are clamped without a dialog, then rounded to one
            // decimal and written to the model in motor units. For example, with a torque maximum
            // of 80, an entry of 95 becomes 80.
            set {
                var adjustedValue = IsRescueModeValueValid(value);
                SetProperty(ref _rescueModeSpeed, Math.Round(adjustedValue, 1));
                Model.RescueModeSpeed = DemandValue(_rescueModeSpeed);
            }
        }

        public double DemandMaximumValue => Model.DemandMaximumValue;


        public string VerticalAxixTitle {
            get => _verticalAxixTitle;
            set => SetProperty(ref _verticalAxixTitle, value);
        }

        public int VerticalAxixMin {
            get => _verticalAxixmin;
            set => SetProperty(ref _verticalAxixmin, value);
        }

        public int VerticalAxixMax {
            get => _verticalAxixMax;
            set => SetProperty(ref _verticalAxixMax, value);
        }

        public string HorizontalAxixTitle {
            get => _horizontalAxixTitle;
            set => SetProperty(ref _horizontalAxixTitle, value);
        }

        public int HorizontalAxixMin {
            get => _horizontalAxixmin;
            set => SetProperty(ref _horizontalAxixmin, value);
        }

        public int HorizontalAxixMax {
            get => _horizontalAxixMax;
            set => SetProperty(ref _horizontalAxixMax, value);
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource {
            get => _analysisDataChartSource;
            set => SetProperty(ref _analysisDataChartSource, value);
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource {
            get => _analysisDataChartOffSource;
            set => SetProperty(ref _analysisDataChartOffSource, value);
        }

        /// <summary>
        /// Only stored here. The effect shows at the next recalculation, when CalculateOnDemand
        /// returns MinimumDemand while this flag is set.
        /// </summary>
        public bool OnDemandInterpolation {
            get => _onDemandInterpolation;

            set {
                SetProperty(ref _onDemandInterpolation, value);
                Model.OnDemandInterpolation = value;
            }
        }

        public bool IsInvertedSignal {
            get => _isInvertedSignal;
            // Flipping the direction keeps the model bytes and reinterprets them: a
            // VariableSpeedOff of 51 reads as 20.0% normally and 80.0% inverted. The duty-cycle
            // fields are written directly to bypass their setters' validation, and are then
            // announced.
            set {
                SetProperty(ref _isInvertedSignal, value);
                Model.InvertedSignal = value;

                _minimumDutyCycle = CalculateMinDutyCycle();
                _maximumDutyCycle = CalculateMaxDutyCycle();
                _onDutyCycle = CalculateOnDutyCycle();

                OnPropertyChanged(nameof(MinimumDutyCycle));
                OnPropertyChanged(nameof(MaximumDutyCycle));
                OnPropertyChanged(nameof(OnDutyCycle));
                OnPropertyChanged(nameof(OffDutyCycle));

                DrowChart();
            }
        }

        /// <summary>
        /// Created only by the runtime constructor, so it stays null when the injectable
        /// constructor is used on its own.
        /// </summary>
        public InteractionRequest<Notification> OpenAdjustmetPopupRequest { get; }
        #endregion

        /// Hi limits

        #region Hi Limits Section

        public int HighLimitSpeed {
            get => _highLimitSpeed;

            // Out-of-range values show a dialog and change nothing. No change notice is raised in
            // either case; the field and Model.HighLimitSpeed always move together.
            set {
                if (IsHighSpeedLimitValid(value)) {
                    _highLimitSpeed = value;
                    Model.HighLimitSpeed = (short) value;
                }
            }
        }

        /// <summary>
        /// Built on first read from the model's rate strings. "none" in any letter case becomes an
        /// entry with a null value, and every other string is parsed with the current culture, so a
        /// non-numeric string throws. Setting the field to null forces a rebuild.
        /// </summary>
        public ObservableCollection<HiLimitRate> HiLimitRates {
            get {
                if (_hiLimitRates == null) {
                    _hiLimitRates = new ObservableCollection<HiLimitRate>();

                    foreach (var modelHiLimitRate in Model.HiLimitRates)
                        _hiLimitRates.Add(new HiLimitRate(
                            modelHiLimitRate.ToLower() == "none" ? null : (double?) double.Parse(modelHiLimitRate),
                            modelHiLimitRate));
                }

                return _hiLimitRates;
            }
        }

        public HiLimitRate SelectedHiLimitRate {
            get => _selectedHiLimitRate;

            // A null selection, such as BindModel produces when no rate matches the model, is
            // replaced by the entry whose value equals the model's default rate; First throws if
            // there is none. The chosen value, null for "none", goes to Model.HighLimitRate.
            set {
                if (value == null) {
                    SelectedHiLimitRate =
                        HiLimitRates.First(r => r.Value == Model.GetHighLimitRateDefaultValue());
                    SetProperty(ref _selectedHiLimitRate, SelectedHiLimitRate);
                }
                else {
                    SetProperty(ref _selectedHiLimitRate, value);
                }

                Model.HighLimitRate = _selectedHiLimitRate.Value;
            }
        }

        #endregion

        /// Output Blink

        #region Output Blinks Section

        public IdValueText SelectedOutputMode {
            get => _selectedOutputMode;

            // The Id is cast straight to OutputMode. Blink visibility and the blink unit label are
            // refreshed because both depend on this mode.
            set {
                SetProperty(ref _selectedOutputMode, value);
                Model.OutputState = (OutputMode) value.Id;
                OnPropertyChanged(nameof(IsBlinkVisible));
                OnPropertyChanged(nameof(BlinksUnitDescription));
            }
        }

        public double OutputBlinks {
            get => _outputBlinks;

            set {
                //have to make sure that user value fits in the bounds:
                var adjustedValue = ValidateOutPutBlinks(value);

                // The clamped value is converted from display to English units for the model.
                // ConvertDemand truncates it to a whole number first.
                Model.AuxOutBlink = ConvertDemand(adjustedValue, Model.DemandUnit, UnitsType.English);
                SetProperty(ref _outputBlinks, adjustedValue);
            }
        }

        /// <summary>
        /// Writes the value to the model in English units and raises the change under this method's name,
        /// so callers follow with a notice for OutputBlinks.
        /// </summary>
        private void SetOutputBlinksValue(double newValue) {
            Model.AuxOutBlink = ConvertDemand(newValue, Model.DemandUnit, UnitsType.English);
            SetProperty(ref _outputBlinks, newValue, nameof(SetOutputBlinksValue));
        }

        #endregion

        /// Constant Airflow

        #region Constant Airflow section

        public short MaximumAirFlow {
            get => _maximumAirflow;

            // Accepts 0 to 9999 and ignores anything else without a dialog. The value is stored in
            // the model in English units; the maximum demand is then reread from the model
            // registers, and the chart and axes are rebuilt.
            set {
                if (IsMaximumAirflowValid(value)) {
                    SetProperty(ref _maximumAirflow, value);
                    Model.AirflowDemandMax =
                        (short) ConvertDemand(value, Model.DemandUnit, UnitsType.English);
                    _maximumDemand = CalculateMaxDemand();
                    OnPropertyChanged(nameof(MaximumDemand));
                    DrowChart();
                    SetChartAxis();
                }
            }
        }

        public double A1 {
            get => _a1;

            set {
                // The field keeps the value rounded to four places while the model receives it as
                // entered. Zero, or a value from 1 to 2, is accepted.
                if (IsA1Valid(value)) {
                    SetProperty(ref _a1, Math.Round(value, 4));
                    Model.A1 = value;
                }
            }
        }

        public double A2 {
            get => _a2;

            set {
                // Same pattern as A1, with an accepted range of 0 to 1.
                if (IsA2Valid(value)) {
                    SetProperty(ref _a2, Math.Round(value, 4));
                    Model.A2 = value;
                }
            }
        }

        public double A3 {
            get => _a3;

            set {
                // Not rounded, because valid values go down to 0.000000000234 and rounding to four
                // places would turn them into zero.
                if (IsA3Valid(value)) {
                    SetProperty(ref _a3, value);
                    Model.A3 = value;
                }
            }
        }

        public double A4 {
            get => _a4;

            set {
                // Same pattern as A1, with an accepted range of 0 to 2.
                if (IsA4Valid(value)) {
                    SetProperty(ref _a4, Math.Round(value, 4));
                    Model.A4 = value;
                }
            }
        }

        public string BlinksUnitDescription {
            get {
                // For the same mode Ids that IsBlinkVisible checks, the label is the demand unit
                // text followed by "/blink"; any other mode, or no mode, gives an empty string.
                if (SelectedOutputMode != null &&
                    (SelectedOutputMode.Id == 4 ||
                    SelectedOutputMode.Id == 8))
                    return DemandUnitDescription + "/blink";

                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Throws if no output mode has been selected yet, unlike BlinksUnitDescription, which
        /// checks for null.
        /// </summary>
        public bool IsBlinkVisible => SelectedOutputMode.Id == 4 || SelectedOutputMode.Id == 8;

        #region MetadataSetingSection

        /// <summary>
        /// Any failure while picking defaults is rethrown as CorruptedMetadataException, with the
        /// original as inner exception. Examples are no regulation mode marked Selected (First), or
        /// zero or several output modes marked (Single).
        /// </summary>
        protected override void SetDefaultItemsFromMetadata() {
            try {
                base.SetDefaultItemsFromMetadata();

                SelectedRegulationMode =
                    MetadataConfigurations.RegulationModes.First(element => element.Selected);
                SelectedOutputMode = MetadataConfigurations.OutputModes.Single(m => m.Selected);
            }
            catch (Exception ex) {
                throw new CorruptedMetadataException("Corrupted metadata", ex);
            }
        }

        public override void BindModel(ProgramConfigurationModel model, bool restUserMemoryGuid = true) {
            var eonPlusModel = (EonPlusConfigurationModel) model;
            // Copies a stored configuration into the display state. The regulation mode goes
            // through its setter, so the demand unit follows it before SetPwmSignalValues converts
            // the registers. Later fields are written directly without change notices.
            base.BindModel(model, restUserMemoryGuid);

            #region Constant Airflow

            // Metadata entries are matched by their Value text against the enum name, ignoring
            // case; without a match the current mode stays.
            var regulationModesWhere = MetadataConfigurations.RegulationModes.Where(element =>
                string.Equals(element.Value, eonPlusModel.RegulationMode.ToString(),
                    StringComparison.CurrentCultureIgnoreCase));

            var regulationModesWhereList = regulationModesWhere.ToList();
            if (regulationModesWhereList.Any())
                SelectedRegulationMode = regulationModesWhereList.First(element =>
                    string.Equals(element.Value, eonPlusModel.RegulationMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));

            if (Model.VariableSpeedMaxDemand < Model.VariableSpeedMinDemand)
                _isInvertedSignal = true;

            // Loads the curve, rescue and interpolation values from the model, then sets the axes
            // and draws.
            SetPwmSignalValues();
            SetChartAxis();
            DrowChart();

            #endregion

            #region MultiplierSection

            var outputModesWhere = MetadataConfigurations.OutputModes.Where(element => string.Equals(element.Value,
            eonPlusModel.OutputState.ToString(),
            StringComparison.CurrentCultureIgnoreCase));

            var outputModesWhereList = outputModesWhere.ToList();
            if (outputModesWhereList.Any()) {
                SelectedOutputMode = outputModesWhereList.First(element =>
                string.Equals(element.Value, eonPlusModel.OutputState.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            // Fields assigned directly. Constants keep four decimals, except A3, which keeps
            // eleven so its very small valid values survive.
            _highLimitSpeed = Model.HighLimitSpeed;
            // FirstOrDefault returns null when the model's rate is not in the list; the setter
            // then falls back to the default rate.
            SelectedHiLimitRate = HiLimitRates.FirstOrDefault(r => r.Value == Model.HighLimitRate);
            // The airflow maximum and blink count are stored in English units and shown in the
            // display unit.
            _maximumAirflow =
                (short) ConvertDemand(Model.AirflowDemandMax, UnitsType.English, Model.DemandUnit);
            _a1 = Math.Round(Model.A1, 4);
            _a2 = Math.Round(Model.A2, 4);
            _a3 = Math.Round(Model.A3, 11);
            _a4 = Math.Round(Model.A4, 4);
            _outputBlinks =
                ConvertDemand(Model.AuxOutBlink, UnitsType.English, Model.DemandUnit);

            #endregion


            if (restUserMemoryGuid) Model.ResetUserMemoryGuid();
        }

        /// <summary>
        /// Does nothing until a regulation mode is chosen. Torque mode takes the torque unit from
        /// the settings; any other mode takes the airflow unit.
        /// </summary>
        private void SetDemanUnitFromApplicationSettings() {
            if (SelectedRegulationMode != null) {
                if (SelectedRegulationMode.Id == 0) {
                    Model.DemandUnit =
                        ConvertTorqueDemandUnitToUserMemoryUnit(_applicationSettingsService.ValuesAndStatistics
                            .TorqueDemandUnits);
                }
                else {
                    Model.DemandUnit =
                        ConvertAirflowDemandUnitToUserMemoryUnit(_applicationSettingsService.ValuesAndStatistics
                            .AirFlowDemandUnits);
                }
            }
        }

        /// <summary>
        /// Settings change handler. After the unit is reloaded, every derived display value is
        /// reconverted, and airflow mode rereads the maximum airflow from the model in the new
        /// unit. The blink value is reloaded from user memory and rounded to a whole number.
        /// </summary>
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args) {
            SetDemanUnitFromApplicationSettings();

            OnPropertyChanged(nameof(DemandUnitDescription));

            if (SelectedRegulationMode.Id == 1)
                MaximumAirFlow =
                    (short) ConvertDemand(Model.AirflowDemandMax, UnitsType.English, Model.DemandUnit);

            RecalculateDemandValues();
            OnPropertyChanged(nameof(BlinksUnitDescription));

            if (isInitialized) {
                SetChartAxis();
                DrowChart();
                SetOutputBlinksValue(Math.Round(
                    ConvertDemand(
                        Math.Round(Model.UserMemory.MultAuxOutBlink(false)),
                        UnitsType.English, Model.DemandUnit)));
                OnPropertyChanged(nameof(OutputBlinks));
            }
        }

        /// <summary>
        /// Called by the SelectedRegulationMode setter. Unlike DemandUnitChanges, in airflow mode
        /// it reloads the airflow maximum and the four constants from user memory.
        /// </summary>
        public void RegulationModeUnitChanged() {
            SetDemanUnitFromApplicationSettings();
            OnPropertyChanged(nameof(DemandUnitDescription));
            RecalculateDemandValues();
            OnPropertyChanged(nameof(BlinksUnitDescription));

            if (isInitialized) {
                SetOutputBlinksValue(Math.Round(
                    ConvertDemand(
                        Math.Round(Model.UserMemory.MultAuxOutBlink(false)),
                        UnitsType.English, Model.DemandUnit)));

                if (SelectedRegulationMode.Id == 1) SetAirFlowSectionValues();
                OnPropertyChanged(nameof(OutputBlinks));
            }
        }


        /// <summary>
        /// Builds a fresh configuration. Metadata defaults come first, which also sets the
        /// regulation mode and so the demand unit; then the high-limit, blink and airflow defaults;
        /// then the curve from the model registers. Most fields are set directly, so only
        /// HighLimitSpeed is announced.
        /// </summary>
        public void SetConfigurationDefaultValues() {
            SetDefaultItemsFromMetadata();

            #region HiLimitSetions

            _highLimitSpeed = Model.UserMemory.MultHiLimitSpeed(false);
            OnPropertyChanged(nameof(HighLimitSpeed));

            _outputBlinks = Math.Round(
                ConvertDemand(
                    Math.Round(Model.AuxOutBlinkDefaultValue),
                    UnitsType.English, Model.DemandUnit));
            SelectedHiLimitRate =
                HiLimitRates.First(r => r.Value == Model.GetHighLimitRateDefaultValue());
            _maximumAirflow = (short) Math.Round(Model.AirflowMaximumValue);

            #endregion

            #region VariableSpeedSection

            SetPwmSignalValues();
            SetChartAxis();
            DrowChart();

            #endregion
        }

        #endregion

        #region VariableSpeedSectionCalculations

        /// <summary>
        ///     Validate the minimum duty cycle to not exceed the maximun duty cycle.
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="setOriginalMinimumDutyCycle"></param>
        /// <param name="RecalculateMinimumDemand"></param>
        /// <param name="valueToAdjust"></param>
        /// <param name="adjustValue"></param>
        /// <returns></returns>
        private bool IsMinimumDutyCycleValueValid(
            double newValue, out bool setOriginalMinimumDutyCycle, out bool RecalculateMinimumDemand,
            out AdjustmentResult valueToAdjust,
            out double? adjustValue) {
            setOriginalMinimumDutyCycle = false;
            RecalculateMinimumDemand = false;
            adjustValue = null;
            valueToAdjust = AdjustmentResult.None;
            if (newValue < 0) {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDutyCycleMinimumValue,
                    MESSAGES_TITLE);
                return false;
            }

            // For a normal signal the minimum must stay below the on point by more than 0.4% of
            // the on point. With OnDutyCycle 50 the limit is 49.8, so 49.8 is rejected and 49.7
            // accepted. Inverted, the minimum must sit above the on point by the same relative
            // margin.
            if (!_isInvertedSignal) {
                if (newValue >= OnDutyCycle - OnDutyCycle * 0.004) {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue,
                        MESSAGES_TITLE);
                    return false;
                }

                // Only a normal signal asks the caller to recompute the minimum demand from the
                // straight line to full demand.
                RecalculateMinimumDemand = true;
            }
            else {
                if (OnDutyCycle >= newValue - newValue * 0.004) {
                    _interactivityService.MessageDialog(CommonResource.Msg_MinDCOnDCMinimumValue,
                        MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Validate the minimum demand, to not exceed the maximum demand and also to stay in a valid point in the graph.
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="calculateMinimumDutyCycle"></param>
        /// <param name="valueToAdjust"></param>
        /// <param name="adjustValue"></param>
        /// <returns></returns>
        private bool IsMinimumDemandValueValid(
            double newValue, out bool calculateMinimumDutyCycle, out AdjustmentResult valueToAdjust,
            out double? adjustValue) {
            calculateMinimumDutyCycle = false;
            adjustValue = null;
            valueToAdjust = AdjustmentResult.None;
            if (newValue < 0) {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemanMinimumValue,
                    MESSAGES_TITLE);
                return false;
            }

            // Each failed check shows its own dialog and returns false; the caller then leaves the
            // field and model untouched.
            if (newValue >= MaximumDemand - MaximumDemand * 0.004) {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue,
                    MESSAGES_TITLE);
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Validate the maximum demand is not less than the minimum demand.
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="CalculateMinimumDutyCycle"></param>
        /// <returns></returns>
        private bool IsMaximumDemandValueValid(double newValue, out bool CalculateMinimumDutyCycle) {
            CalculateMinimumDutyCycle = false;
            var aux = 0.0;
            // In torque mode, if DemandMax converts to 120 in the display unit, then 121 is
            // refused with a message quoting 120. With MinimumDemand 100, a value of 100 is
            // refused (100 >= 99.6) and 101 accepted.
            if (SelectedRegulationMode.Id == 0)
                aux = Model.UserMemory.ConvertDemand(Model.UserMemory.DemandMax, UnitsType.English,
                    Model.DemandUnit);
            else
                aux = Model.UserMemory.AirflowDemandMax;

            if (newValue > aux) {
                _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, aux), MESSAGES_TITLE);
                return false;
            }

            if (MinimumDemand >= newValue - newValue * 0.004) {
                _interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue,
                    MESSAGES_TITLE);
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Validate that the on duty cycle keeps its distance from the minimum duty cycle.
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool IsOnDutyCycleValid(double newValue) {
            if (!_isInvertedSignal) {
                // Mirror of the minimum duty-cycle check, scaled here by the new on value. With
                // MinimumDutyCycle 20, an on value of 20.0 is rejected (20 >= 19.92) and 20.1
                // accepted (20 < 20.0196).
                if (MinimumDutyCycle >= newValue - newValue * 0.004) {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue,
                        MESSAGES_TITLE);
                    return false;
                }
            }
            else {
                if (newValue >= MinimumDutyCycle - MinimumDutyCycle * 0.004) {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue,
                        MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the value clamped to the current maximum rather than a verdict. Values at or
        /// below the cap, including negatives, pass unchanged.
        /// </summary>
        private double IsRescueModeValueValid(double newValue) {
            var maximumDemand = 0.0;
            if (SelectedRegulationMode.Id == 0)
                maximumDemand = Model.DemandMaximumValue;
            else
                maximumDemand = Model.AirflowDemandMax;

            if (newValue > maximumDemand)
                return maximumDemand;

            return newValue;
        }

        /// <summary>
        ///     Calculate Maximum Demand value considering if the signal is inverted.
        /// </summary>
        /// <returns></returns>
        private double CalculateMaxDemand() {
            // An inverted signal keeps the full demand in the minimum-demand register (see
            // UpdateModelMinimumDemand), so the registers are read crosswise.
            if (IsInvertedSignal)
                return Math.Round(DemandInDisplay(Model.VariableSpeedMinDemand));

            return Math.Round(DemandInDisplay(Model.VariableSpeedMaxDemand));
        }

        /// <summary>
        ///     Calculate O DutyCicle value considering if the signal is inverted.
        /// </summary>
        /// <returns></returns>
        private double CalculateOnDutyCycle() {
            // Byte to percent, rounded to one decimal: 102 gives 40.0 normally and 60.0 inverted.
            if (IsInvertedSignal)
                return Math.Round((1 - Model.VariableSpeedOn / 255d) * 100, 1);

            return Math.Round(Model.VariableSpeedOn / 255d * 100, 1);
        }

        private double CalculateMinDutyCycle() {
            if (IsInvertedSignal)
                return Math.Round((1 - Model.VariableSpeedOff / 255d) * 100, 1);

            return Math.Round(Model.VariableSpeedOff / 255d * 100, 1);
        }

        /// <summary>
        /// The full-demand end of the duty-cycle scale: 100% for a normal signal, 0% inverted.
        /// </summary>
        private double CalculateMaxDutyCycle() {
            if (IsInvertedSignal)
                return 0;

            return 100;
        }

        private double CalculateMinDemand() {
            // Inverted: GetIntersection gets (0, full demand from the minimum register) and (100,
            // 0), with the off byte reinterpreted as an inverted percentage as the duty cycle.
            // Normal: it gets (0, curve start from the minimum register) and (MaximumDutyCycle,
            // maximum register), with MinimumDutyCycle as the duty cycle. Registers are converted
            // to the display unit and results rounded to whole units.
            if (IsInvertedSignal)
                return Math.Round(UserMemory.GetIntersection(
                    0, DemandInDisplay(Model.VariableSpeedMinDemand),
                    100,
                    0, Math.Round((1 - Model.VariableSpeedOff / 255d) * 100, 1)), 0);

            return Math.Round(UserMemory.GetIntersection(
                0, DemandInDisplay(Model.VariableSpeedMinDemand),
                MaximumDutyCycle, DemandInDisplay(Model.VariableSpeedMaxDemand),
                MinimumDutyCycle), 0);
        }

        /// <summary>
        /// With interpolation on, the on demand equals the minimum demand. Otherwise
        /// GetIntersection gets (turn-off %, MinimumDemand) and (MaximumDutyCycle, MaximumDemand),
        /// with the turn-on % as the duty cycle, both percentages taken straight from the model
        /// bytes.
        /// </summary>
        private double CalculateOnDemand() {
            if (OnDemandInterpolation) return MinimumDemand;

            return Math.Round(UserMemory.GetIntersection(
                TurnOffPointAsPercent, MinimumDemand,
                MaximumDutyCycle, MaximumDemand,
                TurnOnPointAsPercent));
        }

        /// <summary>
        /// Unrounded single-precision percentage of the on byte, unlike OnDutyCycle, which is
        /// rounded: a byte of 100 gives about 39.2157 here, where OnDutyCycle shows 39.2.
        /// </summary>
        private double TurnOnPointAsPercent {
            get {
                if (IsInvertedSignal)
                    return 100 - Model.VariableSpeedOn / 255f * 100;

                return Model.VariableSpeedOn / 255f * 100;
            }
        }

        /// <summary>
        /// Same conversion as TurnOnPointAsPercent, applied to the off byte.
        /// </summary>
        private double TurnOffPointAsPercent {
            get {
                if (IsInvertedSignal)
                    return 100 - Model.VariableSpeedOff / 255f * 100;

                return Model.VariableSpeedOff / 255f * 100;
            }
        }

        /// <summary>
        /// Writes all curve points back to the model at once with the same byte scaling as the
        /// per-field methods. For an inverted signal the minimum-demand register gets the code for
        /// zero; the maximum register always receives _maximumDemand.
        /// </summary>
        private void UpdateModelUserMemoryByPwmSignalValues() {
            if (_isInvertedSignal) {
                Model.VariableSpeedOff = (short) Math.Round((1 - _minimumDutyCycle / 100) * 255);
                Model.VariableSpeedOn = (short) Math.Round((1 - _onDutyCycle / 100) * 255);

                Model.VariableSpeedMinDemand = DemandValue(0);
            }
            else {
                Model.VariableSpeedOff = (short) Math.Round(_minimumDutyCycle / 100 * 255);
                Model.VariableSpeedOn = (short) Math.Round(_onDutyCycle / 100 * 255);

                Model.VariableSpeedMinDemand = DemandValue((short) Math.Round(
                    UserMemory.GetYAxisIntercept(_minimumDutyCycle, _minimumDemand,
                        _maximumDutyCycle, _maximumDemand)));
            }

            Model.VariableSpeedMaxDemand = DemandValue(_maximumDemand);
        }

        /// <summary>
        /// Does nothing before initialization. Minimum and maximum are computed before OnDemand
        /// because CalculateOnDemand reads both, and the rescue speed is reconverted for the
        /// current unit. Fields are written directly, so no validation dialogs appear during a unit
        /// change.
        /// </summary>
        private void RecalculateDemandValues() {
            if (isInitialized) {
                _minimumDemand = CalculateMinDemand();
                _maximumDemand = CalculateMaxDemand();
                _onDemand = CalculateOnDemand();

                _rescueModeSpeed = Math.Round(DemandInDisplay(Model.RescueModeSpeed));

                OnPropertyChanged(nameof(MinimumDemand));
                OnPropertyChanged(nameof(OnDemand));
                OnPropertyChanged(nameof(OffDutyCycle));
                OnPropertyChanged(nameof(MaximumDemand));
                OnPropertyChanged(nameof(RescueModeSpeed));

                SetChartAxis();
                DrowChart();
            }
        }

        /// <summary>
        /// The horizontal axis ends at the high-duty end of the curve: MinimumDutyCycle when
        /// inverted, otherwise MaximumDutyCycle, truncated to int. The vertical axis tops out at
        /// the user-memory airflow maximum in both regulation modes.
        /// </summary>
        private void SetChartAxis() {
            if (IsInvertedSignal)
                HorizontalAxixMax = (int) MinimumDutyCycle;
            else
                HorizontalAxixMax = (int) MaximumDutyCycle;

            HorizontalAxixMin = 0;


            VerticalAxixMax = Model.UserMemory.AirflowDemandMax;
            VerticalAxixMin = 0;
        }

        /// <summary>
        /// New collections are assigned every time, so SetProperty raises a change and a bound
        /// chart replaces both series. Each series is a shape dropped to the axis at both ends: the
        /// off series spans minimum to on duty cycle, and the main series spans on to maximum.
        /// </summary>
        private void DrowChart() {
            AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();

            // Example, normal signal, with minimum 20, on 30 and maximum 100 and demands 10, 15
            // and 80: the off series is (20,0) (20,10) (30,15) (30,0) and the main series is
            // (30,0) (30,15) (100,80) (100,0).
            if (!_isInvertedSignal) {
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _minimumDutyCycle,
                    Y = 0
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _minimumDutyCycle,
                    Y = _minimumDemand
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = _onDemand
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = 0
                });

                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = 0
                });
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = OnDemand
                });
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _maximumDutyCycle,
                    Y = _maximumDemand
                });
                
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _maximumDutyCycle,
                    Y = 0
                });
            }
            else {
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = 0
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = _onDemand
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _minimumDutyCycle,
                    Y = _minimumDemand
                });
                AnalysisDataChartOffSource.Add(new AnalysisChartData {
                    X = _minimumDutyCycle,
                    Y = 0
                });

                // The inverted main series starts at duty cycle 1 with the full maximum demand and
                // runs down to the on point.
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = 1,
                    Y = 0
                });
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = 1,
                    Y = _maximumDemand
                });
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = _onDemand
                });
                AnalysisDataChartSource.Add(new AnalysisChartData {
                    X = _onDutyCycle,
                    Y = 0
                });
            }
        }

        /// <summary>
        /// Loads the curve from the model, and the order matters. The demand unit must be set
        /// before any conversion to display units, and the inversion flag before every Calculate
        /// call. The duty cycles must be set before CalculateMinDemand, and both demands before
        /// CalculateOnDemand.
        /// </summary>
        private void SetPwmSignalValues() {
            SetDemanUnitFromApplicationSettings();
            _isInvertedSignal = Model.InvertedSignal;
            _maximumDemand = CalculateMaxDemand();
            _onDutyCycle = CalculateOnDutyCycle();
            _minimumDutyCycle = CalculateMinDutyCycle();
            _maximumDutyCycle = CalculateMaxDutyCycle();
            _minimumDemand = CalculateMinDemand();
            _onDemand = CalculateOnDemand();
            OffDutyCycle = MinimumDutyCycle.ToString();
            _rescueModeEnabled = Model.RescueMode;

            // The rescue speed is truncated to a whole number, then passes through the setter,
            // which clamps it to the current maximum and writes it back to the model.
            RescueModeSpeed = (short) DemandInDisplay(Model.RescueModeSpeed);
            OnDemandInterpolation = Model.OnDemandInterpolation;
        }
        #endregion

        #region Limit Sections

        private bool IsHighSpeedLimitValid(int newValue) {
            if (newValue < _minMultHiLimitSpeed || newValue > _maxMultHiLimitSpeed) {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_HiLimitSpdValidation, _minMultHiLimitSpeed,
                        _maxMultHiLimitSpeed), MESSAGES_TITLE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clamps rather than rejects, with limits taken from the model's blink multipliers in the
        /// display unit. Below the minimum the result is the minimum to one decimal; above the
        /// maximum it is the maximum rounded to a whole number; otherwise it is the value to one
        /// decimal. Each clamp shows a dialog quoting the limit.
        /// </summary>
        private double ValidateOutPutBlinks(double newValue) {
            var minValue = ConvertDemand(Model.MinMultAuxOutBlink, UnitsType.English, Model.DemandUnit);
            var maxValue = ConvertDemand(Model.MaxMultAuxOutBlink, UnitsType.English, Model.DemandUnit);

            if (newValue < minValue) {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMinimum,
                        Math.Round(minValue, 1).ToString(PCT_FORMAT)), MESSAGES_TITLE);
                return Math.Round(minValue, 1);
            }

            if (newValue > maxValue) {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMaximum,
                        Math.Round(maxValue).ToString(PCT_FORMAT)), MESSAGES_TITLE);
                return Math.Round(maxValue);
            }

            return Math.Round(newValue, 1);
        }

        private bool IsMaximumAirflowValid(short newValue) {
            // No dialog here; the MaximumAirFlow setter silently ignores a value outside 0 to
            // 9999.
            if (newValue < 0 || newValue > 9999)
                return false;

            return true;
        }

        private bool IsA1Valid(double newValue) {
            // Zero always passes. Any other value must lie from 1 to 2, and a rejection quotes
            // both limits.
            if (newValue != 0)
                if (newValue < A1_AF_MIN || newValue > A1_AF_MAX) {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_A1ValuesValidation, A1_AF_MIN, A1_AF_MAX),
                        MESSAGES_TITLE);
                    return false;
                }

            return true;
        }

        private bool IsA2Valid(double newValue) {
            if (newValue != 0)
                if (newValue < A2_AF_MIN || newValue > A2_AF_MAX) {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_A1ValuesValidation, A2_AF_MIN, A2_AF_MAX),
                        MESSAGES_TITLE);
                    return false;
                }

            return true;
        }

        private bool IsA3Valid(double newValue) {
            if (newValue != 0) {
                if (newValue < A3_AF_MIN || newValue > A3_AF_MAX) {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_A1ValuesValidation, A3_AF_MIN, A3_AF_MAX),
                        MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        private bool IsA4Valid(double newValue) {
            if (newValue != 0)
                if (newValue < A4_AF_MIN || newValue > A4_AF_MAX) {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_A1ValuesValidation, A4_AF_MIN, A4_AF_MAX),
                        MESSAGES_TITLE);
                    return false;
                }

            return true;
        }

        private void SetAirFlowSectionValues() {
            // Airflow-mode reload. MaximumAirFlow goes through its setter, which updates the
            // model, demand and chart. The four constants are read from user memory into the
            // fields, with A3 kept to eleven places as in BindModel, and are then announced.
            MaximumAirFlow = (short) Model.DemandMaximumValue;
            _a1 = Math.Round(Model.UserMemory.DemandConstantAirflow(ConstantLetter.A1, false), 4);
            _a2 = Math.Round(Model.UserMemory.DemandConstantAirflow(ConstantLetter.A2, false), 4);
            _a3 = Math.Round(Model.UserMemory.DemandConstantAirflow(ConstantLetter.A3, false), 11);
            _a4 = Math.Round(Model.UserMemory.DemandConstantAirflow(ConstantLetter.A4, false), 4);
            OnPropertyChanged(nameof(A1));
            OnPropertyChanged(nameof(A2));
            OnPropertyChanged(nameof(A3));
            OnPropertyChanged(nameof(A4));
        }

        #endregion

        #region UnitsConversions

        /// <summary>
        /// Maps between the settings unit enums and the user-memory unit; any value not listed in
        /// the switch falls back to Percent. The three methods below follow the same rule.
        /// </summary>
        private UnitsType ConvertTorqueDemandUnitToUserMemoryUnit(TorqueDemandUnits unit) {
            switch (unit) {
                case TorqueDemandUnits.English:
                    return UnitsType.English;
                case TorqueDemandUnits.Metric:
                    return UnitsType.Metric;
                case TorqueDemandUnits.Percent:
                    return UnitsType.Percent;
            }

            return UnitsType.Percent;
        }

        private TorqueDemandUnits ConvertUserMemoryUnitToTorqueDemandUnit(UnitsType unit) {
            switch (unit) {
                case UnitsType.English:
                    return TorqueDemandUnits.English;
                case UnitsType.Metric:
                    return TorqueDemandUnits.Metric;
                case UnitsType.Percent:
                    return TorqueDemandUnits.Percent;
            }

            return TorqueDemandUnits.Percent;
        }

        private UnitsType ConvertAirflowDemandUnitToUserMemoryUnit(AirflowDemandUnits unit) {
            switch (unit) {
                case AirflowDemandUnits.English:
                    return UnitsType.English;
                case AirflowDemandUnits.Metric:
                    return UnitsType.Metric;
                case AirflowDemandUnits.Percent:
                    return UnitsType.Percent;
            }

            return UnitsType.Percent;
        }

        private AirflowDemandUnits ConvertUserMemoryUnitToAirflowDemandUnit(UnitsType unit) {
            switch (unit) {
                case UnitsType.English:
                    return AirflowDemandUnits.English;
                case UnitsType.Metric:
                    return AirflowDemandUnits.Metric;
                case UnitsType.Percent:
                    return AirflowDemandUnits.Percent;
            }

            return AirflowDemandUnits.Percent;
        }

        /// <summary>
        /// Model register to display unit: truncates to short, normalizes with ProperDemand, then
        /// converts from English to the current unit.
        /// </summary>
        private double DemandInDisplay(double demandValue) {
            return Model.UserMemory.ConvertDemand(Model.UserMemory.ProperDemand((short) demandValue),
                UnitsType.English,
                Model.DemandUnit);
        }

        /// <summary>
        /// Truncates toward zero before converting, so 12.9 is converted as 12.
        /// </summary>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, UnitsType toUnit) {
            return
                Model.UserMemory.ConvertDemand((short) demandValue, fromUnit, toUnit);
        }

        /// <summary>
        /// Inverse of DemandInDisplay: converts from the display unit to English, truncates to
        /// short, then encodes with ProperDemandInByte.
        /// </summary>
        private short DemandValue(double displayedDemand) {
            var newValue = Model.UserMemory.ConvertDemand(displayedDemand, Model.DemandUnit, UnitsType.English);
            return Model.UserMemory.ProperDemandInByte((short) newValue, false);
        }
        #endregion

        #region Commands

        private ICommand _openSettingsViewCommand;

        public ICommand OpenSettingsViewCommand {
            get {
                // Always enabled. Publishes an event asking the settings view to open at its
                // variable speed section.
                return _openSettingsViewCommand ?? (_openSettingsViewCommand = new Command(() => {
                    _communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                        new OpenSettingsViewEventArgs(SettingSection.VariableSpeedSettings));
                }, () => { return true; }));
            }

            set { _openSettingsViewCommand = value; }
        }

        private Command _copyConstantsCommand;

        public Command CopyConstantsCommand {
            get {
                if (_copyConstantsCommand == null) {
                    // Replaces the shared constants with the current four values under the letter
                    // names A1 to A4, then re-queries PastConstantsCommand so paste becomes enabled.
                    _copyConstantsCommand = new Command(() => {
                        _sharedVariableService.AirflowConstants.Clear();
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A1.ToString(), A1);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A2.ToString(), A2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A3.ToString(), A3);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A4.ToString(), A4);
                        PastConstantsCommand.RaiseCanExecuteChanged();
                    });
                }

                return _copyConstantsCommand;
            }

            set { _copyConstantsCommand = value; }
        }

        private Command _pastConstantsCommand;

        public Command PastConstantsCommand {
            get {
                if (_pastConstantsCommand == null) {
                    // Enabled once any constant is shared. Pasting assigns through the A1 to A4
                    // setters, so each value is validated on its own: an out-of-range one is
                    // refused with a dialog while the others still apply.
                    _pastConstantsCommand = new Command(() => {
                        A1 = _sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                        A2 = _sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                        A3 = _sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                        A4 = _sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
                    }, () => {
                        return _sharedVariableService.AirflowConstants.Count > 0;
                    });
                }

                return _pastConstantsCommand;
            }

            set { _pastConstantsCommand = value; }
        }

        #endregion
    }
}
