/*
 * Presents a motor configuration model to a WPF screen. Property setters write user choices into
 * the model and its user memory, check ranges, show a message dialog on bad input, and raise
 * change notifications so bound controls refresh. The duty-cycle and demand points are stored as
 * raw values scaled to 255. They are turned into percent or into the current demand unit through
 * the user memory's converter, and each change to them rebuilds two four-point chart series. The
 * tap list lives both in the model and in a MotorTapsViewModel, and the two are kept in step;
 * RefreshMotorTaps is pulsed true then false to tell the view. The constructor's order matters:
 * services, metadata, selected items, taps, the initialized flag, commands, then the unit-change
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using static System.Math;
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.UIControls.Models;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Microsoft.Practices.ServiceLocation;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using Resources = DorsaTra.Motors.Ensite.Resources;


namespace DorsaTra.Motors.MPT51.ViewModels
{
    /// <summary>
    /// Screen model for one motor's configuration. Fields it uses but does not declare, such as
    /// _model, _metadataConfiguration, _selectedMode, _selectedHorsepower and
    /// _selectedRegulationMode, come from ConfigurationViewModelBase. Most setters follow one
    /// pattern: store the selection, copy its Id or Value into Model, then notify the dependent
    /// properties or redraw the chart.
    /// </summary>
    public class MPT51ConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Private Fields

        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ICommunicationService _communicationService;
        private readonly IInteractivityService _interactivityService;
        /// <summary>
        /// Public so that callers and derived types can query licensing. The getters below ask it
        /// on every read, so their answers follow the current license state rather than a value
        /// cached at construction.
        /// </summary>
        public readonly ILicenseProvider LicenseProvider;
        private readonly ISharedVariablesService _sharedVariableService;
        /// <summary>
        /// Set to true only after the constructor has loaded selections and built the taps.
        /// RefreshPWMDisplayValues and DemandUnitChanges check it, so setters that run during
        /// construction do not raise demand notifications or redraw the chart from half-built
        /// state.
        /// </summary>
        private readonly bool _isInitialized;

        /// <summary>
        /// Relative margin that keeps the minimum, on and maximum points apart. For example, with
        /// OnDutyCycle at 40 the margin is 40 * 0.004 = 0.16, so MinimumDutyCycle must be below
        /// 39.84 to be accepted.
        /// </summary>
        private const float DEMAND_EPSILON = 0.004f;
        private const string PCT_FORMAT = "0.0";
        /// <summary>
        /// Dialog title used by the high-limit speed, output blink and airflow constant checks; the
        /// duty-cycle and demand checks use the CommonResource title instead.
        /// </summary>
        private const string MESSAGES_TITLE = "Energy Riter - Input Error";

        private ICommand _openSettingsViewCommand;
        private DorsaTra.Shared.MVVM.Commands.Command _copyCCFM1ConstantsCommand;
        private DorsaTra.Shared.MVVM.Commands.Command _pasteCCFM1ConstantsCommand;
        private DorsaTra.Shared.MVVM.Commands.Command _copyCCFM2ConstantsCommand;
        private DorsaTra.Shared.MVVM.Commands.Command _pasteCCFM2ConstantsCommand;
        private bool _isMPT51;
        private bool _isEonK460;
        private IdValueText _selectedInputType;
        private IdValueText _selectedOutputMode;
        private IdValueText _selectedBrakingEnabled;
        private IdValueText _enduraEmulationEnabled;
        private IdValueText _selectedLowSpeedLimit;
        /// <summary>
        /// Floor for the tap list. ConfigureMotorTaps pads the list up to this count, and
        /// OnCanRemoveTap disables removal at or below it. It is a double, so int counts are
        /// widened when compared with it.
        /// </summary>
        private const double MINIMUM_TAPS_NUMBER = 5;
        /// <summary>
        /// Inclusive bounds that the HighLimitSpeed setter checks: 200 through 2001 are stored, and
        /// anything outside shows a dialog.
        /// </summary>
        private const int MINIMUM_HI_LIMIT_SPEED = 200;
        private const int MAXIMUM_HI_LIMIT_SPEED = 2001;
        /// <summary>
        /// Inclusive bounds for the CCFM1 airflow constants. The validators always accept zero,
        /// whatever these ranges say.
        /// </summary>
        private const double A0_AF_MIN = 1d;
        private const double A0_AF_MAX = 2d;
        private const double A1_AF_MIN = 0d;
        private const double A1_AF_MAX = 1d;
        private const double A2_AF_MIN = 2.34e-10;
        private const double A2_AF_MAX = 0.001;
        private const double A3_AF_MIN = 0d;
        private const double A3_AF_MAX = 2d;
        /// <summary>
        /// Display-unit copy of the maximum airflow, seeded in SetConfigurationDefaultValues. The
        /// MaximumAirFlow getter recomputes its value from user memory rather than reading this
        /// field.
        /// </summary>
        private short _maximumAirflow;
        private double _offDemand;
        private bool _selectedMotorOffAtZeroDC;
        private string _verticalAxisTitle;
        private int _verticalAxisMin;
        private int _verticalAxisMax;
        private string _horizontalAxisTitle;
        private int _horizontalAxisMin;
        private int _horizontalAxisMax;
        private double _minVertical;
        private double _maxVertical;
        private string _horizontalAxisLabel;
        private string _verticalAxisLabel;
        /// <summary>
        /// Run-region series of the duty-cycle chart. DrawChart replaces the whole instance on
        /// every redraw, so the bound chart gets a change notification instead of item-level
        /// updates.
        /// </summary>
        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        /// <summary>
        /// Off-region series, covering the area between the minimum and on duty cycles; it is
        /// replaced together with the run series.
        /// </summary>
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;
        private bool _isAutoswitchSelected;
        private bool _isDiscreteSpeedSelected;
        private bool _isPwmSelected;
        private bool _isPwm_0_10vSelected;
        private bool _isSerialSelected;
        private bool _isNoRunSelected;
        private bool _isDiscreteTabSelected;
        private bool _isPwmTabSelected;
        private bool _is0_10VTabSelected;
        private bool _isCCFMSelected;
        private bool _isMultipliersTabSelected;
        private bool _isPwmRotationDirectionVisible;
        private bool _isBrakingEnabledVisible;
        private bool _isMultipliersScreenActive;
        private string _motorImage;
        private bool _motorImageVisibility;
        private MotorTapsViewModel _motorTaps;
        /// <summary>
        /// Backing field for a pulse signal. It is set true then false after every tap rebuild so
        /// that a bound view sees two changes.
        /// </summary>
        private bool _refreshMotorTaps;

        /// <summary>
        /// Holds the 5/8 HP item that EnforceLicenseRestrictions removed from the metadata list, so
        /// that it can be inserted again at index 2 later. It is null until the first removal.
        /// </summary>
        private HorsepowerRange _removedHP;

        private bool _isCustomFeedback;
        /// <summary>
        /// One collection instance kept for binding. The HiLimitRates getter clears and refills it
        /// on every read rather than creating a new one.
        /// </summary>
        private ObservableCollection<HiLimitRate> _hiLimitRates;

        #endregion

        #region Commands

        /// <summary>
        /// Created lazily on first read. When run, it publishes an event asking the settings view
        /// to open at the formats and units section; it can always execute.
        /// </summary>
        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return _openSettingsViewCommand
                    ?? (_openSettingsViewCommand
                        = new Command(() =>
                        {
                            _communicationService
                                .PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                                    new OpenSettingsViewEventArgs(SettingSection.FormatsAndUnits));
                        }, () => true));
            }
            set { _openSettingsViewCommand = value; }
        }

        /// <summary>
        /// These three are assigned in the constructor only after the taps exist. Before that they
        /// are null, which is why ConfigureMotorTaps and OnAddTap raise CanExecuteChanged through
        /// the null-conditional operator.
        /// </summary>
        public Command FillDemandTapsCommand { get; set; }
        public Command AddTapCommand { get; set; }
        public Command RemoveTapCommand { get; set; }

        /// <summary>
        /// Copies the CCFM1 maximum airflow and the A0 to A3 constants into the shared variables
        /// service, under the airflow tool's names A1 to A4, where a paste command can read them
        /// back. The shared dictionary is cleared first so that keys left by an earlier CCFM2 copy
        /// (A0, A5, A6) do not sit next to this set.
        /// </summary>
        public Command CopyCCFM1ConstantsCommand
        {
            get
            {
                if (_copyCCFM1ConstantsCommand == null)
                {
                    _copyCCFM1ConstantsCommand = new Command(() =>
                    {
                        // CCFM shared constants
                        _sharedVariableService.AirflowConstants.Clear();
                        _sharedVariableService.MaxAirflow = MaximumAirFlow;
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A1.ToString(), A0_CCFM1);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A2.ToString(), A1_CCFM1);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A3.ToString(), A2_CCFM1);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A4.ToString(), A3_CCFM1);
                    });
                }
                return _copyCCFM1ConstantsCommand;
            }
            set { _copyCCFM1ConstantsCommand = value; }
        }

        /// <summary>
        /// Reads back what a copy command stored. Values go through the MaximumAirFlow and A0_CCFM1
        /// to A3_CCFM1 setters, so the 9999 clamp and each constant's range check still apply; a
        /// value that fails is rejected and the old constant stays. It expects the A1 to A4 keys
        /// (A0_CCFM1 to A3_CCFM1) to be present.
        /// </summary>
        public Command PasteCCFM1ConstantsCommand
        {
            get
            {
                if (_pasteCCFM1ConstantsCommand == null)
                {
                    _pasteCCFM1ConstantsCommand = new Command(() =>
                    {
                        // CCFM shared constants
                        MaximumAirFlow = _sharedVariableService.MaxAirflow;
                        A0_CCFM1 = _sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                        A1_CCFM1 = _sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                        A2_CCFM1 = _sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                        A3_CCFM1 = _sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
                    });
                }
                return _pasteCCFM1ConstantsCommand;
            }
            set { _pasteCCFM1ConstantsCommand = value; }
        }

        /// <summary>
        /// Same as the CCFM1 copy but for the seven CCFM2 constants A0 to A6, again clearing the
        /// shared dictionary first so only this set remains.
        /// </summary>
        public Command CopyCCFM2ConstantsCommand
        {
            get
            {
                if (_copyCCFM2ConstantsCommand == null)
                {
                    _copyCCFM2ConstantsCommand = new Command(() =>
                    {
                        // CCFM shared constants
                        _sharedVariableService.AirflowConstants.Clear();
                        _sharedVariableService.MaxAirflow = MaximumAirFlow;
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A0.ToString(), A0_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A1.ToString(), A1_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A2.ToString(), A2_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A3.ToString(), A3_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A4.ToString(), A4_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A5.ToString(), A5_CCFM2);
                        _sharedVariableService.AirflowConstants.Add(ConstantLetter.A6.ToString(), A6_CCFM2);
                    });
                }
                return _copyCCFM2ConstantsCommand;
            }
            set { _copyCCFM2ConstantsCommand = value; }
        }

        /// <summary>
        /// Restores all seven CCFM2 constants through their setters. An out-of-range value is
        /// replaced by the current constant, so that entry stays unchanged. It expects the A0 to A6
        /// keys written by the CCFM2 copy.
        /// </summary>
        public Command PasteCCFM2ConstantsCommand
        {
            get
            {
                if (_pasteCCFM2ConstantsCommand == null)
                {
                    _pasteCCFM2ConstantsCommand = new Command(() =>
                    {
                        // CCFM shared constants
                        MaximumAirFlow = _sharedVariableService.MaxAirflow;
                        A0_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A0.ToString()];
                        A1_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                        A2_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                        A3_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                        A4_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
                        A5_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A5.ToString()];
                        A6_CCFM2 = _sharedVariableService.AirflowConstants[ConstantLetter.A6.ToString()];
                    });
                }
                return _pasteCCFM2ConstantsCommand;
            }
            set { _pasteCCFM2ConstantsCommand = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Setup order matters. Metadata must exist before selections are made, selections (input
        /// type, horsepower, voltage) must exist before ConfigureMotorTaps reads them, and
        /// _isInitialized turns on only after that. Edit mode or loadFromModel restores selections
        /// from the model; otherwise the metadata defaults and default PWM values are used.
        /// </summary>
        public MPT51ConfigurationViewModel(
            IConfigurationBusinessLogic configurationBusinessLogic,
            MPT51ConfigurationModel configurationModel,
            IInteractivityService interactivityService,
            ICommunicationService communicationService,
            IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider,
            bool isEditMode = false,
            bool loadFromModel = false)
            : base(configurationModel, isEditMode)
        {
            if (configurationBusinessLogic == null)
                throw new ArgumentNullException("configurationBusinessLogic");

            _applicationSettingsService = applicationSettingsService ??
                                          throw new ArgumentNullException("applicationSettingsService");

            _communicationService = communicationService ??
                                          throw new ArgumentNullException("communicationService");

            _interactivityService = interactivityService ??
                                          throw new ArgumentNullException("interactivityService");

            if (licenseProvider == null) throw new ArgumentNullException("licenseProvider");
            LicenseProvider = licenseProvider;

            // A direct cast, so it throws InvalidCastException if the business logic returns a
            // metadata object of any other type.
            MetadataConfigurations = (MPT51MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Resolved through the service locator rather than injected. The same instance backs
            // the copy, paste and fill-taps commands.
            _sharedVariableService = ServiceLocator.Current.GetInstance<ISharedVariablesService>();

            if (loadFromModel || isEditMode)
                SetSelectedItemsFromModel(Model, true);
            else
                SetConfigurationDefaultValues();

            // Passing Model itself means the tap copy inside is skipped; only the tap view model
            // is built and padded to five entries.
            ConfigureMotorTaps(Model);

            _isInitialized = true;

            AddTapCommand = new Command(OnAddTap, OnCanAddTap);
            RemoveTapCommand = new Command(OnRemoveTap, OnCanRemoveTap);
            FillDemandTapsCommand = new Command(FillDemandTaps);

            // Unsubscribing first keeps DemandUnitChanges from being registered twice on this
            // instance, which would make it run twice per unit change.
            _communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(
                DemandUnitChanges);
            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(
                DemandUnitChanges);

            // Runs after the taps exist so that the taps that do not apply to 0-10V input can be
            // disabled.
            MaintainTapsUIBasedOnInputVoltage();
            Model.ResetUserMemoryGuid();
        }

        /// <summary>
        /// The form MotorProgramModuleBase creates configuration view models in; the services come
        /// from the container.
        /// </summary>
        public MPT51ConfigurationViewModel(MPT51ConfigurationModel configurationModel, IConfigurationBusinessLogic configurationBusinessLogic, bool isEditMode, bool loadFromModel)
            : this(configurationBusinessLogic, configurationModel, ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(), ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(), isEditMode, loadFromModel)
        {
        }

        /// <summary>
        /// Casts the base _model field with as, so this is null if the base holds a model of
        /// another type.
        /// </summary>
        public MPT51ConfigurationModel Model
        {
            get { return _model as MPT51ConfigurationModel; }
            set { SetProperty(ref _model, value); }
        }

        #endregion

        #region Metadata File

        /// <summary>
        /// Holds the same base field that the constructor assigns after casting the business
        /// logic's metadata; the getter casts it back with as.
        /// </summary>
        public MPT51MetadataConfiguration MetadataConfigurations
        {
            get { return _metadataConfiguration as MPT51MetadataConfiguration; }
            set { SetProperty(ref _metadataConfiguration, value); }
        }

        #endregion

        #region Product Types

        public bool IsMPT51
        {
            get { return _isMPT51; }
            set { SetProperty(ref _isMPT51, value); }
        }

        public bool IsEonk460
        {
            get { return _isEonK460; }
            set { SetProperty(ref _isEonK460, value); }
        }

        #endregion

        #region Auto Switch Delays

        /// <summary>
        /// The delay, slew-rate and rotation sources are passed straight through from metadata for
        /// the per-tap pickers.
        /// </summary>
        public IList<int> OffDelaySource
        {
            get
            {
                return MetadataConfigurations.OffDelaysSource;
            }
        }

        public IList<int> OnDelaySource
        {
            get
            {
                return MetadataConfigurations.OnDelaysSource;
            }
        }

        public IList<int> OnSlewRateSource
        {
            get
            {
                return MetadataConfigurations.OnSlewRatesSource;
            }
        }

        public IList<int> OffSlewRateSource
        {
            get
            {
                return MetadataConfigurations.OffSlewRatesSource;
            }
        }

        public IList<RotationDirection> RotationDirectionSource
        {
            get
            {
                return MetadataConfigurations.RotationsDirectionsSource;
            }
        }

        #endregion

        #region Operation Mode

        /// <summary>
        /// For Autoswitch the demand unit is reset from application settings before the mode is
        /// written to the model. UpdateSelectedMode then sets the panel flags and adds or removes
        /// taps. The value must not be null, because its Id is read right after the base stores it.
        /// </summary>
        public override IdValueText SelectedMode
        {
            get { return base.SelectedMode; }
            set
            {
                base.SelectedMode = value;
                if (value.Id == (int)OperatingMode.Autoswitch)
                {
                    SetDemandUnitFromApplicationSettings();
                }
                Model.OpMode = (OperatingMode)value.Id;

                UpdateSelectedMode();
            }
        }

        #endregion

        #region Input Type

        /// <summary>
        /// When built from metadata defaults in the constructor, MotorTaps is still null, so only
        /// the model is updated. Later changes also pass the voltage type to the taps and reapply
        /// the 0-10V tap disabling.
        /// </summary>
        public IdValueText SelectedInputType
        {
            get { return _selectedInputType; }
            set
            {
                SetProperty(ref _selectedInputType, value);
                Model.InputType = (ControlVoltage)(_selectedInputType.Id);

                if (MotorTaps == null)
                    return;

                MotorTaps.VoltageInputType = (ControlVoltage)_selectedInputType.Id;

                MaintainTapsUIBasedOnInputVoltage();
            }
        }

        #endregion

        #region Output Mode

        /// <summary>
        /// Stores the selection and writes its Id to Model.OutputMode as an OutputMode enum.
        /// </summary>
        public IdValueText SelectedOutputMode
        {
            get { return _selectedOutputMode; }
            set
            {
                SetProperty(ref _selectedOutputMode, value);
                Model.OutputMode = (OutputMode)(_selectedOutputMode.Id);
            }
        }

        #endregion

        #region Horsepower

        /// <summary>
        /// Raises change for HiLimitRates and its index because both are re-read from the model
        /// after a horsepower change. Tap maximum: speed mode uses a fixed 1484; airflow mode
        /// resets MaximumAirFlow to the user memory default, which replaces any value the user
        /// entered; torque mode uses the range's Max.
        /// </summary>
        public override HorsepowerRange SelectedHorsepower
        {
            get { return _selectedHorsepower; }
            set
            {
                SetProperty(ref _selectedHorsepower, value);
                Model.HP = (HorsePower)(_selectedHorsepower.Id);
                OnPropertyChanged(() => HiLimitRates);
                OnPropertyChanged(() => SelectedHiLimitRateIndex);
                if (MotorTaps == null)
                    return;
                if (Model.UserMemory?.RegMode == RegulationMode.Speed)
                {
                    MotorTaps.MaxTorque = 1484;
                }
                else if (Model.UserMemory?.RegMode == RegulationMode.Cfm)
                {
                    MaximumAirFlow = Model.UserMemory.GetDefaultMaxAirflow();
                    MotorTaps.MaxTorque = MaximumAirFlow;
                }
                else
                {
                    MotorTaps.MaxTorque = value.Max;
                }
                RefreshPWMDisplayValues();
            }
        }

        #endregion

        #region Regulation Mode

        /// <summary>
        /// Writes the mode to the model, updates tap limits and the demand unit through
        /// RegulationModeUnitChanged, and then recomputes the axis label. The label is notified
        /// before it is recomputed; the recompute raises its own notification through SetProperty.
        /// </summary>
        public override IdValueText SelectedRegulationMode
        {
            get { return _selectedRegulationMode; }
            set
            {
                SetProperty(ref _selectedRegulationMode, value);
                Model.RegMode = (RegulationMode)_selectedRegulationMode.Id;
               
                OnPropertyChanged(() => VerticalAxisLabel);
                RegulationModeUnitChanged();
                GetVerticalAxisLabelBasedOnDemandUnit();
            }
        }

        #endregion

        #region Braking Enabled
        /// <summary>
        /// The braking, emulation and low speed limit selections store the item's Value string on
        /// the model, not its Id.
        /// </summary>
        public IdValueText SelectedBrakingEnabled
        {
            get { return _selectedBrakingEnabled; }
            set
            {
                SetProperty(ref _selectedBrakingEnabled, value);
                Model.BrakingEnabled = _selectedBrakingEnabled.Value;
            }
        }

        #endregion

        #region Endura Emulation

        public IdValueText SelectedEnduraEmulationEnabled
        {
            get { return _enduraEmulationEnabled; }
            set
            {
                SetProperty(ref _enduraEmulationEnabled, value);
                Model.SerializedEnduraEmulation = _enduraEmulationEnabled.Value;
            }
        }
        #endregion

        #region Low Speed Limit

        public IdValueText SelectedLowSpeedLimit
        {
            get
            {
                return _selectedLowSpeedLimit;
            }
            set
            {
                SetProperty(ref _selectedLowSpeedLimit, value);
                Model.LowSpeedLimit = _selectedLowSpeedLimit.Value;
            }
        }

        #endregion

        #region Demands
        /// <summary>
        /// demand unit description.
        /// </summary>
        public string DemandUnitDescription
        {
            get
            {
                if (SelectedRegulationMode.Id == (int)RegulationMode.Speed)
                {
                    return EnumUtils<SpeedDemandUnits>.GetDescription(ConvertUserMemoryUnitToSpeedDemandUnit(Model.DemandUnit));
                }
                else if (SelectedRegulationMode.Id == (int)RegulationMode.Cfm)
                {
                    return EnumUtils<AirflowDemandUnits>.GetDescription(ConvertUserMemoryUnitToAirflowDemandUnit(Model.DemandUnit));
                }
                else
                {
                    return EnumUtils<TorqueDemandUnits>.GetDescription(ConvertUserMemoryUnitToTorqueDemandUnit(Model.DemandUnit));
                }
            }
        }
        /// <summary>
        /// The model stores the maximum in CFM, and this property shows it in the current demand
        /// unit. The setter clamps to 9999 (12000 becomes 9999), converts to CFM and truncates to
        /// short before storing. In UIMode and DivergentRunOnCommand it also rebuilds the taps with
        /// the new display maximum.
        /// </summary>
        public short MaximumAirFlow
        {
            get { return (short)ConvertDemand(Model.UserMemory.AirflowDemandMax, UnitsType.CFM, Model.DemandUnit); }
            set
            {
                if (value > 9999)
                {
                    value = 9999;
                }

                Model.AirflowDemandMax = (short)ConvertDemand(value, Model.DemandUnit, UnitsType.CFM);

                if (Model.OpMode == OperatingMode.UIMode ||
                    Model.OpMode == OperatingMode.DivergentRunOnCommand)
                {
                    MotorTaps.DisplayMaxTorque = value;
                    ConfigureMotorTaps(Model);
                }

                SetProperty(ref _maximumAirflow, value);
                OnPropertyChanged(() => OutputBlinks);
                OnPropertyChanged(() => MaximumAirFlow);
                RefreshPWMDisplayValues();
            }
        }
        #endregion

        #region Preset Signal Values

        /// <summary>
        /// A fixed label for the duty-cycle axis; it does not change with polarity or unit.
        /// </summary>
        public string DutyCycleUnitDescription
        {
            get
            {
                return "Duty Factor (%)";
            }
        }

        /// <summary>
        /// Prefixes the threshold with the side on which the motor is off. For example, a raw
        /// VariableSpeedOff of 51, not inverted, gives 51 * 100 / 255 = 20, shown as &lt;20; when
        /// inverted it gives 80, shown as &gt;80.
        /// </summary>
        public string OffDutyCycle
        {
            get
            {
                return (!InvertedPWM ? "<" : ">") + MinimumDutyCycle.ToString("0.##");
            }
        }

        /// <summary>
        /// Minimum DutyCycle
        /// </summary>
        public double MinimumDutyCycle
        {
            get
            {
                return !InvertedPWM ? (Model.VariableSpeedOff) * 100 / 255 : (255 - Model.VariableSpeedOff) * 100 / 255;
            }
            set
            {
                if (InvertedPWM)
                {
                    value = 100 - (value);
                }
                if (value < 0)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MinDutyCycleMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MinimumDutyCycle);
                    return;
                }
                // The on DC in the same raw orientation as value.
                var onDutyCycle = InvertedPWM ? 100 - OnDutyCycle : OnDutyCycle;
                if (value >= onDutyCycle - onDutyCycle * DEMAND_EPSILON)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MinimumDutyCycle);
                    return;
                }

                Model.VariableSpeedOff = (short)Round((value / 100) * 255);
                OnPropertyChanged(() => MinimumDutyCycle);
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => OnDemand);
                OnPropertyChanged(() => OffDutyCycle);

                DrawChart();
            }
        }
        /// <summary>
        /// On DutyCycle
        /// </summary>
        public double OnDutyCycle
        {
            get
            {
                return !InvertedPWM ? (Model.VariableSpeedOn) * 100 / 255 : (255 - Model.VariableSpeedOn) * 100 / 255;
            }
            set
            {
                if (InvertedPWM)
                {
                    value = 100 - (value);
                }
                if (value > MaximumDutyCycle - MaximumDutyCycle * DEMAND_EPSILON && !InvertedPWM)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMaxDCMaximumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => OnDutyCycle);
                    return;
                }
                if (value < MaximumDutyCycle + MaximumDutyCycle * DEMAND_EPSILON && InvertedPWM)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMaxDCMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => OnDutyCycle);
                    return;
                }
                if (MinimumDutyCycle >= value - value * DEMAND_EPSILON && !InvertedPWM)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => OnDutyCycle);
                    return;
                }
                if (MinimumDutyCycle <= value - value * DEMAND_EPSILON && InvertedPWM)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMaximumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => OnDutyCycle);
                    return;
                }
                Model.VariableSpeedOn = (short)Round((value * 255) / 100);
                OnPropertyChanged(() => OnDutyCycle);
                OnPropertyChanged(() => OnDemand);

                DrawChart();
            }
        }

        /// <summary>
        /// Max DutyCycle
        /// </summary>
        public double MaximumDutyCycle
        {
            get
            {
                return InvertedPWM ? 0 : 100;
            }
        }

        /// <summary>
        /// Rescue Mode Demand
        /// </summary>
        public double RescueModeDemand
        {
            get
            {
                if (Model.RegMode == RegulationMode.Cfm)
                {
                    return ConvertDemand(
                            Model.UserMemory.RescueModeDemand * Model.UserMemory.AirflowDemandMax / 255,
                            UnitsType.CFM,
                            _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
                }
                else if (Model.RegMode == RegulationMode.Speed)
                {
                    return Model.UserMemory.SpeedInRPM(Model.UserMemory.RescueModeDemand, Model.UserMemory.DemandSpeedFactor);
                }
                else
                {
                    return ConvertDemand(
                            Model.UserMemory.RescueModeDemand * 100 / 255,
                            UnitsType.PCT,
                            _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
                }
            }
            // Checks the value against a per-mode upper bound, shows that bound in a dialog and
            // reverts if it is exceeded. Speed converts RPM to a byte and caps it at 255. Airflow
            // and torque convert to percent and scale by 255 / 100, so 50% is stored as
            // Round(127.5) = 128.
            set
            {
                double speed = 0;

                if (Model.RegMode == RegulationMode.Speed)
                {
                    speed = Model.UserMemory.SpeedInRPM(255, Model.UserMemory.DemandSpeedFactor);

                    if (value > speed)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, speed), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }


                    short rpmToByteVlaue = Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);

                    if (rpmToByteVlaue > 255)
                    {
                        Model.UserMemory.RescueModeDemand = 255;
                    }
                    else
                    {
                        Model.UserMemory.RescueModeDemand = rpmToByteVlaue;
                    }
                }
                else if (Model.RegMode == RegulationMode.Cfm)
                {
                    speed = ConvertDemand(
                            Model.UserMemory.AirflowDemandMax,
                            UnitsType.CFM,
                            _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);

                    if (value > speed)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, speed), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }

                    Model.UserMemory.RescueModeDemand = (short)Round(
                            ConvertDemand(
                                    value,
                                    _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits,
                                    UnitsType.PCT) * 255 / 100);
                }
                else
                {
                    speed = ConvertDemand(
                            Model.UserMemory.GetFullOutputTorque(),
                            UnitsType.CFM,
                            _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);

                    if (value > speed)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, speed), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }

                    Model.UserMemory.RescueModeDemand = (short)Round(
                             ConvertDemand(
                                     value,
                                     _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                                     UnitsType.PCT) * 255 / 100);
                }

                OnPropertyChanged(() => RescueModeDemand);
            }
        }

        /// <summary>
        /// Off Demand.
        /// </summary>
        public double OffDemand
        {
            get { return _offDemand; }
            set { SetProperty(ref _offDemand, System.Math.Round(value, 1)); }
        }

        /// <summary>
        /// Minimum Demand
        /// </summary>
        public double MinimumDemand
        {
            get
            {
                return !InvertedPWM ? GetVspdMinDemand() : GetVspdMaxDemand();
            }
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
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }
        /// <summary>
        /// OnDemand  isInterpolation
        /// </summary>

        public double OnDemand
        {
            get
            {
                if (OnDemandInterpolation)
                    return MinimumDemand;
                else
                    return UserMemory.GetIntersection(MinimumDutyCycle, MinimumDemand, MaximumDutyCycle, MaximumDemand, OnDutyCycle);
            }
        }

        /// <summary>
        /// MaximumDemand
        /// </summary>
        public double MaximumDemand
        {
            get
            {
                return !InvertedPWM ? GetVspdMaxDemand() : GetVspdMinDemand();
            }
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
                OnPropertyChanged(() => MaximumDemand);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }

        public double DemandMaximumValue
        {
            get
            {
                return Model.DemandMaximumValue;
            }
        }

        /// <summary>
        /// Reads and writes the model flag directly. A change re-evaluates OnDemand and redraws,
        /// because the on point depends on it.
        /// </summary>
        public bool OnDemandInterpolation
        {
            get
            {
                return Model.OnDemandInterpolation;
            }
            set
            {
                Model.OnDemandInterpolation = value;
                OnPropertyChanged(() => OnDemandInterpolation);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }

        #endregion

        #region Max DC
        /// <summary>
        /// Kept as a bool here but serialized on the model as its ToString text, True or False.
        /// BindModel reads it back with bool.Parse.
        /// </summary>
        public bool SelectedMotorOffAtZeroDC
        {
            get { return _selectedMotorOffAtZeroDC; }
            set
            {
                SetProperty(ref _selectedMotorOffAtZeroDC, value);
                Model.SerializedmotorOffAtZeroDC = _selectedMotorOffAtZeroDC.ToString();
            }
        }

        /// <summary>
        /// Speed mode turns the stored byte into RPM with the demand speed factor. Airflow and
        /// torque scale it to a percent (51 gives 20) and convert that into the unit set in the
        /// application settings.
        /// </summary>
        private double GetVspdMinDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                return Model.UserMemory.SpeedInRPM((short)Model.VariableSpeedMinDemand, Model.UserMemory.DemandSpeedFactor);
            }
            else if (Model.RegMode == RegulationMode.Cfm)
            {
                return ConvertDemand(
                        Model.VariableSpeedMinDemand * 100 / 255,
                        UnitsType.PCT,
                        _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
            }
            else
            {
                return ConvertDemand(Model.VariableSpeedMinDemand * 100 / 255,
                        UnitsType.PCT,
                        _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
        }
        /// <summary>
        /// With normal polarity this must stay below MaximumDemand by the epsilon margin. Inverted
        /// callers pass the displayed maximum here, and their check happens in SetVspdMaxDemand's
        /// counterpart path. The value becomes a byte by the same per-mode conversions the getter
        /// reverses.
        /// </summary>
        private void SetVspdMinDemand(double value)
        {
            if (!InvertedPWM && value > MaximumDemand - (MaximumDemand * DEMAND_EPSILON))
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }
            if (Model.RegMode == RegulationMode.Speed)
            {
                Model.VariableSpeedMinDemand = (byte)Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);

            }
            else if (Model.RegMode == RegulationMode.Cfm)
            {
                Model.VariableSpeedMinDemand = (byte)Round(ConvertDemand(
                                    value,
                                    _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits,
                                    UnitsType.PCT) * 255 / 100);
            }
            else
            {
                Model.VariableSpeedMinDemand = (byte)Round(ConvertDemand(
                                    value,
                                    _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                                    UnitsType.PCT) * 255 / 100);
            }
        }

        /// <summary>
        /// Reading this in speed mode can change the model. If the stored byte maps above
        /// GetMaxSpeed, it is rewritten from the maximum speed using a fixed factor of 44 instead
        /// of DemandSpeedFactor, and the RPM is then read back from the rewritten byte.
        /// </summary>
        private double GetVspdMaxDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                if (Model.UserMemory.SpeedInRPM(
                    (short)Model.VariableSpeedMaxDemand,
                    Model.UserMemory.DemandSpeedFactor) > Model.UserMemory.GetMaxSpeed())
                {
                    Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte(
                        (int)Model.UserMemory.GetMaxSpeed(),
                        44);

                }
                return Model.UserMemory.SpeedInRPM(
                    (short)Model.VariableSpeedMaxDemand,
                    Model.UserMemory.DemandSpeedFactor);
            }
            else if (Model.RegMode == RegulationMode.Cfm)
            {
                return ConvertDemand(
                        Model.VariableSpeedMaxDemand * 100 / 255,
                        UnitsType.PCT,
                        _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
            }
            else
            {
                return ConvertDemand(Model.VariableSpeedMaxDemand * 100 / 255,
                        UnitsType.PCT,
                        _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
        }

        /// <summary>
        /// When inverted, this field is shown as MinimumDemand, so the value must stay below
        /// MaximumDemand, which then reads the stored minimum. The upper bound is GetMaxSpeed in
        /// speed mode, or 100 percent converted to the current unit and rounded to two decimals
        /// otherwise. On success, change is raised for MaximumDemand.
        /// </summary>
        private void SetVspdMaxDemand(double value)
        {
            double demandMax = 0d;
            if (InvertedPWM && value > MaximumDemand - (MaximumDemand * DEMAND_EPSILON))
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }
            if (Model.RegMode == RegulationMode.Speed)
            {
                demandMax = Model.UserMemory.GetMaxSpeed();
                if (value > demandMax)
                {

                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, demandMax), CommonResource.Title_EnrGRiterInputError);
                    return;
                }
                Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);
            }
            else if (Model.RegMode == RegulationMode.Cfm)
            {
                demandMax = Math.Round(ConvertDemand(100, UnitsType.PCT, _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits), 2);
                if (value > demandMax)
                {

                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, demandMax), CommonResource.Title_EnrGRiterInputError);
                    return;
                }
                Model.VariableSpeedMaxDemand = (byte)Round(ConvertDemand(
                                    value,
                                    _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits,
                                    UnitsType.PCT) * 255 / 100);
            }
            else
            {
                demandMax = Math.Round(ConvertDemand(
                                        100,
                                        UnitsType.PCT,
                                        _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits),
                                        2);
                if (value > demandMax)
                {

                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, demandMax), CommonResource.Title_EnrGRiterInputError);
                    return;
                }
                Model.VariableSpeedMaxDemand = (byte)Round(
                                ConvertDemand(
                                        value,
                                        _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                                        UnitsType.PCT) * 255 / 100);
            }
            OnPropertyChanged(() => MaximumDemand);
        }

        #endregion

        #region Chart Properties   

        /// <summary>
        /// Axis settings bound by the chart. Only SetChartAxis and
        /// GetVerticalAxisLabelBasedOnDemandUnit assign them in this class.
        /// </summary>
        public string VerticalAxisTitle
        {
            get { return _verticalAxisTitle; }
            set { SetProperty(ref _verticalAxisTitle, value); }
        }

        public int VerticalAxisMin
        {
            get { return _verticalAxisMin; }
            set { SetProperty(ref _verticalAxisMin, value); }
        }

        public int VerticalAxisMax
        {
            get { return _verticalAxisMax; }
            set { SetProperty(ref _verticalAxisMax, value); }
        }

        public string HorizontalAxisTitle
        {
            get { return _horizontalAxisTitle; }
            set { SetProperty(ref _horizontalAxisTitle, value); }
        }

        public int HorizontalAxisMin
        {
            get { return _horizontalAxisMin; }
            set { SetProperty(ref _horizontalAxisMin, value); }
        }

        public int HorizontalAxisMax
        {
            get { return _horizontalAxisMax; }
            set { SetProperty(ref _horizontalAxisMax, value); }
        }

        public double MinVertical
        {
            get { return _minVertical; }
            set { SetProperty(ref _minVertical, value); }
        }

        public double MaxVertical
        {
            get { return _maxVertical; }
            set { SetProperty(ref _maxVertical, value); }
        }

        public string HorizontalAxisLabel
        {
            get { return _horizontalAxisLabel; }
            set { SetProperty(ref _horizontalAxisLabel, value); }
        }

        public string VerticalAxisLabel
        {
            get { return _verticalAxisLabel; }
            set { SetProperty(ref _verticalAxisLabel, value); }
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
        {
            get
            {
                return _analysisDataChartSource;
            }
            set
            {
                SetProperty(ref _analysisDataChartSource, value);
            }
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
        {
            get
            {
                return _analysisDataChartOffSource;
            }
            set
            {
                SetProperty(ref _analysisDataChartOffSource, value);
            }
        }
        #endregion

        #region Config Screen Variables
        /// <summary>
        /// Panel and tab flags bound by the view. UpdateSelectedMode sets them as a group for each
        /// operating mode.
        /// </summary>
        public bool IsAutoswitchSelected
        {
            get { return _isAutoswitchSelected; }
            set { SetProperty(ref _isAutoswitchSelected, value); }
        }
        public bool IsDiscreteSpeedSelected
        {
            get { return _isDiscreteSpeedSelected; }
            set { SetProperty(ref _isDiscreteSpeedSelected, value); }
        }
        public bool IsPwmSelected
        {
            get { return _isPwmSelected; }
            set { SetProperty(ref _isPwmSelected, value); }
        }
        public bool IsPwm_0_10vSelected
        {
            get { return _isPwm_0_10vSelected; }
            set { SetProperty(ref _isPwm_0_10vSelected, value); }
        }
        public bool IsSerialSelected
        {
            get { return _isSerialSelected; }
            set { SetProperty(ref _isSerialSelected, value); }
        }
        public bool IsNoRunSelected
        {
            get { return _isNoRunSelected; }
            set { SetProperty(ref _isNoRunSelected, value); }
        }
        public bool IsDiscreteTabSelected
        {
            get { return _isDiscreteTabSelected; }
            set { SetProperty(ref _isDiscreteTabSelected, value); }
        }
        public bool IsPwmTabSelected
        {
            get { return _isPwmTabSelected; }
            set { SetProperty(ref _isPwmTabSelected, value); }
        }
        public bool Is0_10VTabSelected
        {
            get { return _is0_10VTabSelected; }
            set { SetProperty(ref _is0_10VTabSelected, value); }
        }
        public bool IsCCFMSelected
        {
            get { return _isCCFMSelected; }
            set { SetProperty(ref _isCCFMSelected, value); }
        }

        public bool IsMultipliersTabSelected
        {
            get
            {
                return _isMultipliersTabSelected;
            }
            set { SetProperty(ref _isMultipliersTabSelected, value); }
        }

        public bool IsPwmRotationDirectionVisible
        {
            get { return _isPwmRotationDirectionVisible; }
            set { SetProperty(ref _isPwmRotationDirectionVisible, value); }
        }
        public bool IsBrakingEnabledVisible
        {
            get { return _isBrakingEnabledVisible; }
            set { SetProperty(ref _isBrakingEnabledVisible, value); }
        }

        public bool IsMultipliersScreenActive
        {
            get { return _isMultipliersScreenActive; }
            set { SetProperty(ref _isMultipliersScreenActive, value); }
        }

        #endregion

        #region Direction Of Rotation
        /// <summary>
        /// Also copies the Value into the base's _selectedDirectionOfRotationValue field. Because
        /// that field is written directly rather than through a setter, its property change is
        /// raised by name here.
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
        #endregion

        #region Motor Image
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
        #endregion

        /// <summary>
        /// Depends on the license and on NoRun mode. UpdateSelectedMode raises change for it after
        /// each mode switch, because nothing else notifies it.
        /// </summary>
        public virtual bool LimitSpeedVisible
        {
            get
            {
                return LicenseProvider.IsLowerSpeedSupported(ProductTypes.MPT51) && !IsNoRunSelected;
            }
        }

        /// <summary>
        /// Returns a constant -1 as this section's sort key.
        /// </summary>
        public override float OrderIndex
        {
            // Makes it bottom most.
            get { return -1; }
        }


        public MotorTapsViewModel MotorTaps
        {
            get
            {
                return _motorTaps;
            }
            set { SetProperty(ref _motorTaps, value); }
        }

        /// <summary>
        /// Used as a pulse. Callers assign true then false, so each rebuild produces a notification
        /// for each transition. BindModel uses the reverse order and so leaves the flag true.
        /// </summary>
        public bool RefreshMotorTaps
        {
            get { return _refreshMotorTaps; }
            set
            {
                SetProperty(ref _refreshMotorTaps, value);
            }
        }

        /// <summary>
        /// Falls back to an empty string when the resource text is null.
        /// </summary>
        public virtual string ProgramEditExpander
        {
            get
            {
                return Resources.ConfigurationExpanderHeader ?? "";
            }
        }

        /// <summary>
        /// EnableMaximumValueInverted
        /// </summary>
        public bool InvertedPWM
        {
            get { return Model.UserMemory.InvertedPWM; }
            set
            {
                Model.UserMemory.InvertedPWM = value;
                if (value == true)
                {
                    RescueModeDemand = 0;
                }
                if (value == false)
                {
                    SelectedMotorOffAtZeroDC = false;
                }
                OnPropertyChanged(() => InvertedPWM);
                OnPropertyChanged(() => OffDutyCycle);
                OnPropertyChanged(() => MinimumDutyCycle);
                OnPropertyChanged(() => OnDutyCycle);
                OnPropertyChanged(() => MaximumDutyCycle);
                OnPropertyChanged(() => OffDemand);
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => OnDemand);
                OnPropertyChanged(() => MaximumDemand);
                DrawChart();
            }
        }

        public InteractionRequest<Notification> OpenAdjustmentPopupRequest { get; }

        /// <summary>
        /// Takes the item marked Selected from each metadata list. Voltage, input type and
        /// horsepower are set before the operating mode, because the mode's tap rebuild reads them.
        /// Any exception, including First finding no marked item, is rethrown as
        /// CorruptedMetadataException.
        /// </summary>
        protected override void SetDefaultItemsFromMetadata()
        {
            try
            {
                SelectedInputType = MetadataConfigurations.InputTypes.First(element => element.Selected);
                SelectedBrakingEnabled = MetadataConfigurations.BrakingEnableds.First(element => element.Selected);
                SelectedEnduraEmulationEnabled = MetadataConfigurations.EnduraEmulations.First(element => element.Selected);
                SelectedLowSpeedLimit = MetadataConfigurations.LowSpeedLimits.First(element => element.Selected);
                SelectedRegulationMode = MetadataConfigurations.RegulationModes.First(element => element.Selected);
                SelectedHorsepower = MetadataConfigurations.Horsepowers.First(element => element.Selected);

                SelectedDirectionOfRotation = MetadataConfigurations.DirectionOfRotations.First(element => element.Selected);
                SelectedVoltage = MetadataConfigurations.Voltages.First(element => element.Selected);
                SelectedOutputMode = MetadataConfigurations.OutputModes.First(element => element.Selected);
                SelectedMode = MetadataConfigurations.Modes.First(element => element.Selected);
            }
            catch (Exception ex)
            {
                throw new CorruptedMetadataException("Corrupted metadata", ex);
            }
        }

        /// <summary>
        /// Builds a fresh model from the current user memory and its discrete speed limit, copies
        /// it into Model, reselects the items, and sets Cancel on the event args.
        /// </summary>
        public override void UpdateByUserMemory(UserMemoryUpdatingEventArgs args)
        {
            var userMemory = Model.UserMemory;
            var maxDiscreteSpeeds = userMemory.MaxDiscreteSpeeds;
            var updatedModel = new MPT51ConfigurationModel(userMemory, maxDiscreteSpeeds);

            UpdateModel(updatedModel);
            SetSelectedItemsFromModel(Model, false);
            args.Cancel = true;
        }

        /// <summary>
        /// The argument must be an MPT51ConfigurationModel; otherwise the as cast yields null and
        /// the next line throws. The tap list is taken by reference, not copied.
        /// </summary>
        protected override void UpdateModel(ProgramConfigurationModel model)
        {
            base.UpdateModel(model);

            var mpt51Model = model as MPT51ConfigurationModel;

            Model.BrakingEnabled = mpt51Model.BrakingEnabled;
            Model.InputType = mpt51Model.InputType;
            Model.LowSpeedLimit = mpt51Model.LowSpeedLimit;
            Model.Taps = mpt51Model.Taps;
        }

        /// <summary>
        /// Copies taps only when a different model instance is passed, as when loading a file, and
        /// always builds a new tap view model. It then pads to five: with three taps, the loop adds
        /// taps 4 and 5. OnAddTap needs MotorTaps set, so padding must follow the construction.
        /// </summary>
        private void ConfigureMotorTaps(MPT51ConfigurationModel model)
        {
            if (Model != model)
            {
                // Only update Taps if we are loading a file.
                Model.Taps.Clear();

                foreach (var tap in model.Taps)
                {
                    Model.Taps.Add(tap);
                }
            }

            MotorTaps = new MotorTapsViewModel(
                Model.Taps,
                Model.Taps.Count,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id,
                SelectedHorsepower.Max,
                (int)model.MaxDiscreteSpeedsSupported,
                Model.UserMemory);

            for (int i = Model.Taps.Count + 1; i <= MINIMUM_TAPS_NUMBER; i++)
            {
                OnAddTap();
            }

            RefreshMotorTaps = true;
            RefreshMotorTaps = false;

            AddTapCommand?.RaiseCanExecuteChanged();
            RemoveTapCommand?.RaiseCanExecuteChanged();

            HorizontalAxisLabel = Resources.OffDelayAxisTitle;
            GetVerticalAxisLabelBasedOnDemandUnit();
        }

        /// <summary>
        /// Resets the last tap's delays, slew rates and demand to 0 and its direction to CCW, the
        /// same values OnAddTap creates, and then drops it from both the model and the view list.
        /// At least one tap must exist.
        /// </summary>
        private void OnRemoveTap()
        {
            if (MotorTaps == null)
                return;

            MotorTaps[MotorTaps.Count - 1].OffDelay = 0;
            MotorTaps[MotorTaps.Count - 1].OnDelay = 0;
            MotorTaps[MotorTaps.Count - 1].OnSlewRate = 0;
            MotorTaps[MotorTaps.Count - 1].OffSlewRate = 0;
            MotorTaps[MotorTaps.Count - 1].DemandValue = 0;
            MotorTaps[MotorTaps.Count - 1].RotationDirectionValue = RotationDirection.CCW;

            Model.RemoveTap();
            MotorTaps.RemoveAt(MotorTaps.Count - 1);

            RefreshMotorTaps = true;
            RefreshMotorTaps = false;

            RemoveTapCommand.RaiseCanExecuteChanged();
            AddTapCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Allows removal only above five taps, so six gives true and five gives false. It also
        /// returns true while MotorTaps is null.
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
        /// Blocks adding once the count reaches the model's supported discrete speeds; it returns
        /// true while MotorTaps is null.
        /// </summary>
        private bool OnCanAddTap()
        {
            if (MotorTaps != null && MotorTaps.Count >= (int)Model.MaxDiscreteSpeedsSupported)
                return false;

            return true;
        }

        /// <summary>
        /// Creates a zeroed CCW tap in the model and wraps it with a 1-based number equal to the
        /// new count. It uses SelectedVoltage's Id as the control voltage, so a voltage must
        /// already be selected.
        /// </summary>
        private void OnAddTap()
        {
            if (MotorTaps == null)
                return;

            MotorTapViewModel taps = new MotorTapViewModel(
                Model.AddTap(0, 0, 0, RotationDirection.CCW, 0, 0),
                MotorTaps.Count + 1,
                (int)_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedVoltage.Id,
                Model.UserMemory,
                SelectedHorsepower.Max);

            MotorTaps.Add(taps);
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            RemoveTapCommand?.RaiseCanExecuteChanged();
            AddTapCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Airflow mode takes the airflow unit from application settings; speed and torque both
        /// take the torque unit. Nothing changes until a regulation mode is selected.
        /// </summary>
        private void SetDemandUnitFromApplicationSettings()
        {
            if (this.SelectedRegulationMode == null) return;
            if (this.SelectedRegulationMode.Id == (int)RegulationMode.Cfm)
            {
                this.Model.DemandUnit = ConvertAirflowDemandUnitToUserMemoryUnit(_applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
            }
            else
            {
                this.Model.DemandUnit = ConvertTorqueDemandUnitToUserMemoryUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
        }

        public string[] FeedbackPresetList { get; } = new[] { "Normal loads, standard response",
                                                                   "Light loads, slow response",
                                                                   "Heavier loads, fast response",
                                                                   "Custom"};


        /// <summary>
        /// Seeds the airflow field directly, without the setter's clamp or conversion.
        /// RefreshPWMDisplayValues does nothing before _isInitialized is set, so the axes and chart
        /// are set explicitly here.
        /// </summary>
        public void SetConfigurationDefaultValues()
        {
            SetDefaultItemsFromMetadata();

            this._maximumAirflow = (short)System.Math.Round(this.Model.AirflowMaximumValue);
            this.SetPwmSignalValues();
            this.SetChartAxis();

            this.DrawChart();
        }

        /// <summary>
        /// Updates the tap maximum (a fixed 1484 for speed, the model's demand maximum for airflow,
        /// the horsepower Max for torque) and the demand unit. IsCCFMSelected is true only when the
        /// mode Id equals 1. PWM modes refresh their values; discrete modes tell the taps whether
        /// speed regulation is active.
        /// </summary>
        public void RegulationModeUnitChanged()
        {
            if (MotorTaps != null)
            {
                if (Model.UserMemory?.RegMode == RegulationMode.Speed)
                {
                    MotorTaps.MaxTorque = 1484;
                }
                else if (Model.UserMemory?.RegMode == RegulationMode.Cfm)
                {
                    MotorTaps.MaxTorque = Model.DemandMaximumValue;
                }
                else
                {
                    MotorTaps.MaxTorque = SelectedHorsepower.Max;
                }
            }

            SetDemandUnitFromApplicationSettings();

            OnPropertyChanged(() => DemandUnitDescription);

            if (SelectedRegulationMode.Id == 1)
            {
                IsCCFMSelected = true;
            }
            else if (SelectedRegulationMode.Id == 2)
            {
                IsCCFMSelected = false;
            }
            else
            {
                IsCCFMSelected = false;
            }
            if (Model.OpMode == OperatingMode.Autoswitch || Model.OpMode == OperatingMode.Divergent0_10V)
            {
                RefreshPWMDisplayValues();
            }
            else if (Model.OpMode == OperatingMode.DivergentRunOnCommand)
            {
                RefreshPWMDisplayValues();
                if (MotorTaps != null)
                {
                    MotorTaps.RegulationModeChanged = SelectedRegulationMode.Id == (int)RegulationMode.Speed;
                }

            }
            else
            {
                if (MotorTaps != null)
                {
                    MotorTaps.RegulationModeChanged = SelectedRegulationMode.Id == (int)RegulationMode.Speed;
                }
            }
        }

        //--------------------------- Helper Methods -----------------
        /// <summary>
        /// Maintains Tabs UI based on input-type i.e. 0-10V.
        /// </summary>
        private void MaintainTapsUIBasedOnInputVoltage()
        {
            if (MotorTaps == null || MotorTaps.Count == 0)
            {
                return;
            }
            if (MotorTaps.VoltageInputType == ControlVoltage.Volts_0_10)
            {
                MotorTaps[2].IsEnabled = false;
                if (Model.Taps.Count <= 5)
                {
                    MotorTaps[4].IsEnabled = false;

                }
                else
                {
                    MotorTaps[5].IsEnabled = false;
                    MotorTaps[7].IsEnabled = false;
                    MotorTaps[8].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Refreshes PWM display values.
        /// </summary>
        private void RefreshPWMDisplayValues()
        {
            if (_isInitialized)
            {
                OnPropertyChanged(() => RescueModeDemand);
                OnPropertyChanged(() => OnDemand);
                OnPropertyChanged(() => OffDemand);
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => MaximumDemand);
                SetChartAxis();
                DrawChart();
            }
        }

        /// <summary>
        /// Calculates on DC. 
        /// </summary>
        private double CalculateOnDutyCycle()
        {
            return (Model.VariableSpeedOn) * 100 / 255;
        }


        /// <summary>
        /// Calculates min DC.
        /// </summary>
        private double CalculateMinDutyCycle()
        {
            return (Model.VariableSpeedOff) * 100 / 255;
        }


        private double CalculateMinDemand()
        {
            return ((Model.VariableSpeedMinDemand) * 100f / 255f);
        }

        /// <summary>
        /// Both divide by 255 as a double, so 100 gives about 39.22 percent rather than a whole
        /// number.
        /// </summary>
        private double TurnOnPointAsPercent { get { return
                    (Model.VariableSpeedOn / (double)255) * 100; } }
        private double TurnOffPointAsPercent { get { return (Model.VariableSpeedOff / (double)255) * 100; } }

        /// <summary>
        /// The horizontal axis is always 0 to 100 percent duty. The vertical axis runs from 0 to
        /// the model's airflow maximum in every regulation mode.
        /// </summary>
        private void SetChartAxis()
        {
            HorizontalAxisMax = 100;
            HorizontalAxisMin = 0;

            VerticalAxisMax = Model.AirflowDemandMax;
            VerticalAxisMin = 0;
        }

        /// <summary>
        /// Builds two closed outlines. The off series goes from (MinDC, 0) up to MinimumDemand,
        /// across to (OnDC, OnDemand) and down to zero. The run series goes from (OnDC, 0) up to
        /// OnDemand, across to (MaxDC, MaxDemand) and down. For example, min 20, on 40, max 100
        /// splits the axis at 40.
        /// </summary>
        private void DrawChart()
        {
            AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();


            AnalysisDataChartOffSource.Add(new AnalysisChartData() { X = MinimumDutyCycle, Y = 0 });
            AnalysisDataChartOffSource.Add(new AnalysisChartData() { X = MinimumDutyCycle, Y = MinimumDemand });
            AnalysisDataChartOffSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = OnDemand });
            AnalysisDataChartOffSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = 0 });


            AnalysisDataChartSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = 0 });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = OnDutyCycle, Y = OnDemand });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = MaximumDutyCycle, Y = MaximumDemand });
            AnalysisDataChartSource.Add(new AnalysisChartData() { X = MaximumDutyCycle, Y = 0 });
        }
        /// <summary>
        /// Speed uses one fixed title. Airflow in percent reuses the torque percentage title, and
        /// unrecognised units fall back to the CFM or lb-ft titles.
        /// </summary>
        private void GetVerticalAxisLabelBasedOnDemandUnit()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                VerticalAxisLabel = CommonResource.SpeedLinearAxisTitle;
            }
            else if (Model.RegMode == RegulationMode.Cfm)
            {
                switch (_applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits)
                {
                    case AirflowDemandUnits.PCT:
                        VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                        break;
                    case AirflowDemandUnits.CFM:
                        VerticalAxisLabel = CommonResource.CFMLinearAxisTitle;
                        break;
                    case AirflowDemandUnits.M3H:
                        VerticalAxisLabel = CommonResource.CubicMetersPerHourLabel;
                        break;
                    default:
                        VerticalAxisLabel = CommonResource.CFMLinearAxisTitle;
                        break;
                }
            }
            else
            {
                switch (_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits)
                {
                    case TorqueDemandUnits.PCT:
                        VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                        break;
                    case TorqueDemandUnits.LBFT:
                        VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                        break;
                    case TorqueDemandUnits.NM:
                        VerticalAxisLabel = CommonResource.TorqueNewtonsAxisTitle;
                        break;
                    default:
                        VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                        break;
                }
            }
        }

        #region Demand Taps

        /// <summary>
        /// Copies shared tap percentages into at most as many taps as both lists allow; seven
        /// values and five taps fill five. Null entries are skipped, so those taps keep their
        /// demand. MotorTaps must exist whenever shared values exist.
        /// </summary>
        private void FillDemandTaps()
        {
            if (_sharedVariableService.TapValues == null)
            {
                return;
            }

            var iterations = _sharedVariableService.TapValues.Count <= MotorTaps.Count ? _sharedVariableService.TapValues.Count : MotorTaps.Count;

            for (int i = 0; i < iterations; i++)
            {
                if (_sharedVariableService.TapValues[i].HasValue)
                {
                    MotorTaps[i].DemandValue = DemandUnitConverterHelper.PercentageToDemand(_sharedVariableService.TapValues[i].GetValueOrDefault());
                }
            }
        }
        #endregion

        #region Licensing

        /// <summary>
        /// Hides the 5/8 HP option when it is unlicensed, in Autoswitch, or in UIMode with other
        /// than five taps (a null tap list also counts as not five). A selected 5/8 HP first
        /// switches to 3/4 HP. In UIMode otherwise, the remembered item returns at index 2.
        /// </summary>
        protected virtual void EnforceLicenseRestrictions()
        {
            if (!LicenseProvider.IsFiveEightsHPSupported(ProductTypes.MPT51) ||
                Model.OpMode == OperatingMode.Autoswitch ||
                (Model.OpMode == OperatingMode.UIMode && MotorTaps?.Count != MINIMUM_TAPS_NUMBER))
            {
                if(MetadataConfigurations.Horsepowers.Any(x=>x.Text.CompareIgnoreCase(
                    EnumUtils<HorsePower>.GetDescription(
                        HorsePower.FiveEights))))
                {
                    _removedHP = MetadataConfigurations.Horsepowers.First(x => x.Text.CompareIgnoreCase(
                        EnumUtils<HorsePower>.GetDescription(
                            HorsePower.FiveEights)));
                    if (SelectedHorsepower == _removedHP)
                    {
                        SelectedHorsepower = MetadataConfigurations.Horsepowers.First(x => x.Text.CompareIgnoreCase(
                            EnumUtils<HorsePower>.GetDescription(HorsePower.ThreeQuarter)));
                    }
                    MetadataConfigurations.Horsepowers.Remove(_removedHP);
                }
            }
            else if (Model.OpMode == OperatingMode.UIMode)
            {
                if(!MetadataConfigurations.Horsepowers.Any(x => x.Text.CompareIgnoreCase(
                    EnumUtils<HorsePower>.GetDescription(
                        HorsePower.FiveEights))))
                {
                    MetadataConfigurations.Horsepowers.Insert(2, _removedHP);
                }
            }

        }
        #endregion

        /// <summary>
        /// PWM-style modes remove every tap by calling OnRemoveTap directly, so the five-tap floor
        /// that gates RemoveTapCommand does not apply. Discrete modes rebuild the taps and then add
        /// until the supported maximum. Autoswitch shows the PWM panel with the Autoswitch flag
        /// cleared. Speed-limit visibility and license filtering are then re-evaluated.
        /// </summary>
        private void UpdateSelectedMode()
        {
            if (_selectedMode == null)
            {
                return;
            }
            Model.OpMode = (OperatingMode)(_selectedMode.Id);
            if (_selectedMode.Id == (int)OperatingMode.Autoswitch)
            {
                IsAutoswitchSelected = false;
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = true;
                IsPwm_0_10vSelected = false;
                IsSerialSelected = false;
                IsNoRunSelected = false;
                IsPwmTabSelected = true;
                IsPwmRotationDirectionVisible = true;
                IsBrakingEnabledVisible = true;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.UIMode)
            {
                IsDiscreteSpeedSelected = true;
                IsPwmSelected = false;
                IsPwm_0_10vSelected = false;
                IsSerialSelected = false;
                IsNoRunSelected = false;
                IsDiscreteTabSelected = true;
                IsPwmRotationDirectionVisible = false;
                IsBrakingEnabledVisible = true;
                ConfigureMotorTaps(Model);
                while (MotorTaps?.Count < (int)Model.MaxDiscreteSpeedsSupported)
                {
                    OnAddTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.DivergentRunOnCommand)
            {
                IsDiscreteSpeedSelected = true;
                IsPwmSelected = true;
                IsPwm_0_10vSelected = false;
                IsSerialSelected = false;
                IsNoRunSelected = false;
                IsPwmRotationDirectionVisible = true;
                IsBrakingEnabledVisible = true;
                IsDiscreteTabSelected = true;
                ConfigureMotorTaps(Model);
                while (MotorTaps?.Count < (int)Model.MaxDiscreteSpeedsSupported)
                {
                    OnAddTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.Divergent0_10V)
            {
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = false;
                IsPwm_0_10vSelected = true;
                IsSerialSelected = false;
                IsNoRunSelected = false;
                Is0_10VTabSelected = true;
                IsPwmRotationDirectionVisible = true;
                IsBrakingEnabledVisible = true;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.Serial)
            {
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = false;
                IsPwm_0_10vSelected = false;
                IsSerialSelected = true;
                IsNoRunSelected = false;
                IsMultipliersTabSelected = true;
                IsPwmRotationDirectionVisible = false;
                IsBrakingEnabledVisible = false;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            else
            {
                IsDiscreteSpeedSelected = false;
                IsPwmSelected = false;
                IsPwm_0_10vSelected = false;
                IsSerialSelected = false;
                IsNoRunSelected = true;
                IsPwmRotationDirectionVisible = false;
                IsBrakingEnabledVisible = false;
                IsMultipliersScreenActive = false;
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            OnPropertyChanged("LimitSpeedVisible");
            EnforceLicenseRestrictions();
        }

        /// <summary>
        /// Selects each metadata item whose Value matches the model's text, ignoring case. Tap
        /// regulation handling is suspended meanwhile, and the mode is selected last so its tap
        /// rebuild sees the other choices. Feedback gains and the high-limit speed are then loaded
        /// from user memory through their validating setters.
        /// </summary>
        public override void BindModel(ProgramConfigurationModel model, bool resetUserMemoryGuid = true)
        {
            MPT51ConfigurationModel MPT51ConfigModel = model as MPT51ConfigurationModel;
            var userMemory = Model.UserMemory;

            // Used when a different model is passed in: copies its discrete speed limit and
            // its VEE into the current user memory.
            if (Model != MPT51ConfigModel)
            {
                Model.MaxDiscreteSpeedsSupported = MPT51ConfigModel.MaxDiscreteSpeedsSupported;
                userMemory.UpdateVEE(
                    MPT51ConfigModel.UserMemory.VEE.ToArray(),
                    (short)MPT51ConfigModel.UserMemory.VEE.ToArray().Length);
            }

            if (MotorTaps != null)
                foreach (MotorTapViewModel tap in MotorTaps)
                {
                    tap.SuspendRegulationMode = true;
                }

            var brakingEnabled = MetadataConfigurations.BrakingEnableds.Where(element => string.Equals(element.Value, MPT51ConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            if (brakingEnabled.Any())
            {
                SelectedBrakingEnabled = brakingEnabled.First(
                    (element) => string.Equals(
                        element.Value, MPT51ConfigModel.BrakingEnabled,
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var directionOfRotation = MetadataConfigurations.DirectionOfRotations.Where(element => string.Equals(element.Value, userMemory.RotationDirection.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (directionOfRotation.Any())
            {
                SelectedDirectionOfRotation = directionOfRotation.First(
                    (element) => string.Equals(
                        element.Value, userMemory.RotationDirection.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var inputTypes = MetadataConfigurations.InputTypes.Where(element => string.Equals(element.Value, MPT51ConfigModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (inputTypes.Any())
            {
                SelectedInputType = inputTypes.First(
                    (element) => string.Equals(
                        element.Value, MPT51ConfigModel.InputType.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var lowSpeedLimits = MetadataConfigurations.LowSpeedLimits.Where(element => string.Equals(element.Value, MPT51ConfigModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            if (lowSpeedLimits.Any())
            {
                SelectedLowSpeedLimit = lowSpeedLimits.First(
                    (element) => string.Equals(
                        element.Value, MPT51ConfigModel.LowSpeedLimit,
                        StringComparison.CurrentCultureIgnoreCase));
            }


            var outputVoltage = MetadataConfigurations.Voltages.Where(element => string.Equals(element.Value, model.Voltage, StringComparison.CurrentCultureIgnoreCase));
            if (outputVoltage.Any())
            {
                SelectedVoltage = outputVoltage.First(
                    (element) => string.Equals(
                        element.Value, model.Voltage,
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var regulationModes = MetadataConfigurations.RegulationModes.Where(element => string.Equals(element.Value, MPT51ConfigModel.RegMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (regulationModes.Any())
            {
                SelectedRegulationMode = regulationModes.First(
                    (element) => string.Equals(
                        element.Value, MPT51ConfigModel.RegMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var horsepowers = MetadataConfigurations.Horsepowers.Where(element => string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (horsepowers.Any())
            {
                SelectedHorsepower = horsepowers.First(
                    (element) => string.Equals(
                        element.Value, model.HP.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            // Matches on the serialized text, then parses the Value of the item equal to the
            // bool's ToString, so the selection ends up as the model's stored flag.
            var motorOffAtZeroDC = MetadataConfigurations.MotorOffAtZeroDC.Where(element => string.Equals(element.Value, MPT51ConfigModel.SerializedmotorOffAtZeroDC, StringComparison.CurrentCultureIgnoreCase));
            if (motorOffAtZeroDC.Any())
            {
                SelectedMotorOffAtZeroDC = bool.Parse(motorOffAtZeroDC.First((element) => string.Equals(element.Value, MPT51ConfigModel.MotorOffAtZeroDC.ToString(), StringComparison.CurrentCultureIgnoreCase)).Value);
            }

            var outputMode = MetadataConfigurations.OutputModes.Where(element => string.Equals(element.Value, MPT51ConfigModel.OutputMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (outputMode.Any())
            {
                SelectedOutputMode = outputMode.First(
                    (element) => string.Equals(
                        element.Value, MPT51ConfigModel.OutputMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var mode = MetadataConfigurations.Modes.Where(element => string.Equals(element.Value, model.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (mode.Any())
            {
                SelectedMode = mode.First(
                    (element) => string.Equals(
                        element.Value, model.OpMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            if (MotorTaps != null)
                foreach (MotorTapViewModel tap in MotorTaps)
                {
                    tap.SuspendRegulationMode = false;
                }

            SetPwmSignalValues();
            SetChartAxis();
            DrawChart();

            if (resetUserMemoryGuid)
            {
                Model.ResetUserMemoryGuid();
            }

            if (model.OpMode == OperatingMode.UIMode)
            {
                ConfigureMotorTaps(Model);
            }
            if (MotorTaps != null)
            {
                MotorTaps.RegulationModeChanged = true;
            }

            // These go through the setters, so values outside 0 to 255 are ignored. The preset is
            // then notified so the picker shows the matching preset or Custom.
            FeedbackCoefficientP = userMemory.FeedbackCoeffP;
            FeedbackCoefficientI = userMemory.FeedbackCoeffI;
            FeedbackCoefficientD = userMemory.FeedbackCoeffD;
            OnPropertyChanged(() => FeedbackPreset);
            HighLimitSpeed = userMemory.MultHiLimitSpeed;

            RefreshMotorTaps = false;
            RefreshMotorTaps = true;
        }

        private void SetPwmSignalValues()
        {
            SetDemandUnitFromApplicationSettings();

            RefreshPWMDisplayValues();

        }

        /// <summary>
        /// Handles a units change from settings. Speed mode only updates the stored unit. Airflow
        /// mode re-sets MaximumAirFlow in the new unit through its setter. If the taps already use
        /// the new unit, the method returns before the pulse and the axis label update.
        /// </summary>
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            SetDemandUnitFromApplicationSettings();

            if (Model?.RegMode == RegulationMode.Speed)
            {
                return;
            }

            OnPropertyChanged(() => DemandUnitDescription);

            if (SelectedRegulationMode.Id == (int)RegulationMode.Cfm)
            {
                MaximumAirFlow = (short)ConvertDemand(Model.AirflowDemandMax, UnitsType.CFM, Model.DemandUnit);
            }

            RefreshPWMDisplayValues();

            if (_isInitialized)
            {
                SetChartAxis();
                DrawChart();
            }

            if (Model?.RegMode == RegulationMode.Cfm)
            {
                if (MotorTaps?.TorqueUnit == (int)args.SelectedAirflowDemandUnit)
                {
                    return;
                }
                if (MotorTaps != null)
                    MotorTaps.TorqueUnit = (int)args.SelectedAirflowDemandUnit;
            }
            else
            {
                if (MotorTaps?.TorqueUnit == (int)args.SelectedTorqueDemandUnit)
                {
                    return;
                }
                if (MotorTaps != null)
                    MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
            }

            RefreshMotorTaps = true;
            RefreshMotorTaps = false;

            GetVerticalAxisLabelBasedOnDemandUnit();
            OnPropertyChanged(() => VerticalAxisLabel);
        }

        /// <summary>
        /// A thin wrapper so every conversion goes through the current model's user memory.
        /// </summary>
        private double ConvertDemand(
            double demandValue,
            UnitsType fromUnit,
            UnitsType toUnit)
        {
            return Model.UserMemory.ConvertDemand(demandValue, fromUnit, toUnit);
        }

        // The settings' airflow and torque units, as the memory's units.
        private double ConvertDemand(double demandValue, UnitsType fromUnit, AirflowDemandUnits toUnit) => ConvertDemand(demandValue, fromUnit, ConvertAirflowDemandUnitToUserMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, AirflowDemandUnits fromUnit, UnitsType toUnit) => ConvertDemand(demandValue, ConvertAirflowDemandUnitToUserMemoryUnit(fromUnit), toUnit);

        private double ConvertDemand(double demandValue, UnitsType fromUnit, TorqueDemandUnits toUnit) => ConvertDemand(demandValue, fromUnit, ConvertTorqueDemandUnitToUserMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, TorqueDemandUnits fromUnit, UnitsType toUnit) => ConvertDemand(demandValue, ConvertTorqueDemandUnitToUserMemoryUnit(fromUnit), toUnit);

        /// <summary>
        /// Converts the displayed demand to percent and truncates it to short before the byte
        /// conversion, so 37.8 percent becomes 37.
        /// </summary>
        private short DemandValue(double displayedDemand)
        {
            double pctDemand = Model.UserMemory.ConvertDemand(displayedDemand, Model.DemandUnit, UnitsType.PCT);
            return Model.UserMemory.ProperDemandInByte((short)pctDemand, false);
        }

        /// <summary>
        /// Every input maps to RPM, so speed descriptions are always RPM.
        /// </summary>
        private MELVAVEL.Shared.ApplicationSettings.Base.Enums.SpeedDemandUnits ConvertUserMemoryUnitToSpeedDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.PCT:
                default:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.SpeedDemandUnits.RPM;
            }
        }


        /// <summary>
        /// Lbft and Nm map to their settings enum, and anything else falls back to percent; the
        /// airflow mapping below follows the same pattern.
        /// </summary>
        private MELVAVEL.Shared.ApplicationSettings.Base.Enums.TorqueDemandUnits ConvertUserMemoryUnitToTorqueDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.Lbft:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.TorqueDemandUnits.LBFT;
                case UnitsType.Nm:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.TorqueDemandUnits.NM;
                case UnitsType.PCT:
                default:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.TorqueDemandUnits.PCT;
            }
        }

        private MELVAVEL.Shared.ApplicationSettings.Base.Enums.AirflowDemandUnits ConvertUserMemoryUnitToAirflowDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.CFM:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.AirflowDemandUnits.CFM;
                case UnitsType.M3H:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.AirflowDemandUnits.M3H;
                case UnitsType.PCT:
                default:
                    return MELVAVEL.Shared.ApplicationSettings.Base.Enums.AirflowDemandUnits.PCT;
            }
        }

        /// <summary>
        /// The reverse mappings used by SetDemandUnitFromApplicationSettings; unknown units become
        /// PCT.
        /// </summary>
        private UnitsType ConvertTorqueDemandUnitToUserMemoryUnit(TorqueDemandUnits unit)
        {
            switch (unit)
            {
                case TorqueDemandUnits.LBFT:
                    return UnitsType.Lbft;
                case TorqueDemandUnits.NM:
                    return UnitsType.Nm;
                case TorqueDemandUnits.PCT:
                default:
                    return UnitsType.PCT;
            }
        }

        private UnitsType ConvertAirflowDemandUnitToUserMemoryUnit(AirflowDemandUnits unit)
        {
            switch (unit)
            {
                case AirflowDemandUnits.CFM:
                    return UnitsType.CFM;
                case AirflowDemandUnits.M3H:
                    return UnitsType.M3H;
                case AirflowDemandUnits.PCT:
                default:
                    return UnitsType.PCT;
            }
        }

        #region Feedback Coefficients

        /// <summary>
        /// Should be in the range of Short
        /// </summary>
        public short FeedbackCoefficientP
        {
            get { return Model.Kp; }
            set
            {
                if (value >= 0 && value <= 255)
                {
                    Model.Kp = value;
                }
                OnPropertyChanged(() => FeedbackCoefficientP);
            }
        }
        /// <summary>
        /// Should be in the range of Short
        /// </summary>
        public short FeedbackCoefficientI
        {
            get { return Model.Ki; }
            set
            {
                if (value >= 0 && value <= 255)
                {
                    Model.Ki = value;
                }
                OnPropertyChanged(() => FeedbackCoefficientI);
            }
        }

        /// <summary>
        /// Should be in the range of Short
        /// </summary>
        public short FeedbackCoefficientD
        {
            get { return Model.Kd; }
            set
            {
                if (value >= 0 && value <= 255)
                {
                    Model.Kd = value;
                }
                OnPropertyChanged(() => FeedbackCoefficientD);
            }
        }

        /// <summary>
        /// The getter recognises three exact P, I, D triples (32, 32, 48; 16, 64, 0; 96, 160, 0)
        /// and reports anything else as Custom. The setter applies a triple through the validating
        /// setters, and any other text turns on custom editing.
        /// </summary>
        public string FeedbackPreset
        {
            get
            {
                if (FeedbackCoefficientP == 32 && FeedbackCoefficientI == 32 && FeedbackCoefficientD == 48)
                {
                    return FeedbackPresetList[0];
                }
                if (FeedbackCoefficientP == 16 && FeedbackCoefficientI == 64 && FeedbackCoefficientD == 0)
                {
                    return FeedbackPresetList[1];
                }
                if (FeedbackCoefficientP == 96 && FeedbackCoefficientI == 160 && FeedbackCoefficientD == 0)
                {
                    return FeedbackPresetList[2];
                }
                return FeedbackPresetList[3];
            }
            set
            {
                IsCustomFeedback = false;

                if (value == FeedbackPresetList[0])
                {
                    FeedbackCoefficientP = 32;
                    FeedbackCoefficientI = 32;
                    FeedbackCoefficientD = 48;
                }
                else if (value == FeedbackPresetList[1])
                {
                    FeedbackCoefficientP = 16;
                    FeedbackCoefficientI = 64;
                    FeedbackCoefficientD = 0;
                }
                else if (value == FeedbackPresetList[2])
                {
                    FeedbackCoefficientP = 96;
                    FeedbackCoefficientI = 160;
                    FeedbackCoefficientD = 0;
                }
                else
                {
                    IsCustomFeedback = true;
                }
                OnPropertyChanged(() => FeedbackPreset);
            }
        }

        public bool IsCustomFeedback
        {
            get
            {
                return _isCustomFeedback;
            }
            set
            {
                SetProperty(ref _isCustomFeedback, value);
            }
        }

        #endregion

        #region High Limit Values

        /// <summary>
        /// Stores only 200 through 2001 and shows a range dialog otherwise. Any exception from the
        /// dialog is caught and ignored, so the change notification still runs and the input
        /// reverts.
        /// </summary>
        public int HighLimitSpeed
        {
            get { return Model.UserMemory.MultHiLimitSpeed; }
            set
            {
                if (value >= MINIMUM_HI_LIMIT_SPEED && value <= MAXIMUM_HI_LIMIT_SPEED)
                {
                    Model.UserMemory.MultHiLimitSpeed = (short)value;
                }
                else
                {
                    try
                    {
                        _interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_HiLimitSpdValidation, MINIMUM_HI_LIMIT_SPEED, MAXIMUM_HI_LIMIT_SPEED),
                        MESSAGES_TITLE);
                    }
                    catch (Exception) { }
                }

                OnPropertyChanged(() => HighLimitSpeed);
            }
        }

        /// <summary>
        /// Each read rebuilds the same collection from the model's strings. The text none, in any
        /// case, becomes a null rate, and other entries are parsed with double.Parse in the current
        /// culture, which throws on text that is not a number.
        /// </summary>
        public ObservableCollection<HiLimitRate> HiLimitRates
        {
            get
            {
                if (_hiLimitRates == null)
                {
                    _hiLimitRates = new ObservableCollection<HiLimitRate>();
                }
                else
                {
                    _hiLimitRates.Clear();
                }
                foreach (var item in Model.HiLimitRates)
                {
                    _hiLimitRates.Add(new HiLimitRate(item.ToLower() == "none" ? (double?)null : double.Parse(item), item));
                }
                return _hiLimitRates;
            }
        }

        /// <summary>
        /// The stored rate is the index times 4, so 12 shows as index 3. An index of -1, meaning no
        /// selection, keeps the current value.
        /// </summary>
        public int SelectedHiLimitRateIndex
        {
            get { return Model.UserMemory.MultHiLimitRate / 4; }
            set
            {
                if (value == -1)
                {
                    value = Model.UserMemory.MultHiLimitRate / 4;
                }
                Model.UserMemory.MultHiLimitRate = (short)(value * 4);
            }
        }

        /// <summary>
        /// The setter clamps to the allowed range in the display unit, then converts from the
        /// current demand unit to CFM before storing.
        /// </summary>
        public double OutputBlinks
        {
            get { return ConvertDemand(Model.UserMemory.MultAuxOutBlink, UnitsType.CFM, Model.DemandUnit); }
            set
            {
                var validatedValue = ValidateOutPutBlinks(value);
                Model.UserMemory.MultAuxOutBlink =
                    ConvertDemand(validatedValue, Model.DemandUnit, UnitsType.CFM);
            }
        }
        #endregion

        /// <summary>
        /// The CFM bounds are converted into the display unit. A value out of range shows the
        /// bound, rounded for the message, and returns that bound, so the input is clamped rather
        /// than rejected.
        /// </summary>
        private double ValidateOutPutBlinks(double newValue)
        {
            var min = ConvertDemand(Model.MinMultAuxOutBlink, UnitsType.CFM, Model.DemandUnit);
            var max = ConvertDemand(Model.MaxMultAuxOutBlink, UnitsType.CFM, Model.DemandUnit);
            if (newValue < min)
            {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMinimum, Math.Round(min, 1).ToString(PCT_FORMAT)),
                    MESSAGES_TITLE);
                return min;
            }
            if (newValue > max)
            {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMaximum, Math.Round(max).ToString(PCT_FORMAT)),
                    MESSAGES_TITLE);
                return max;
            }
            return newValue;
        }
        /// <summary>
        /// Starts from versions 1 and 2 and drops each one that is not licensed. For example, with
        /// only CCFM2 licensed the list is [2].
        /// </summary>
        public List<int> AlgorithmVersions
        {
            get
            {
                var versions = new List<int>() { 1, 2 };
                if (!LicenseProvider.IsCCFMSupported(ProductTypes.MPT51))
                {
                    versions.Remove(1);
                }
                if (!LicenseProvider.IsCCFM2Supported(ProductTypes.MPT51))
                {
                    versions.Remove(2);
                }
                return versions;
            }
        }
        /// <summary>
        /// The setter looks up the version at the given position, so with the list [2], index 0
        /// turns CCFM2 on. An index outside the list throws. Show7Constant is then notified because
        /// it follows the flag.
        /// </summary>
        public int AlgorithmVersionIndex
        {
            get
            {
                return AlgorithmVersions.IndexOf(Model.UserMemory.UseCCFM2 ? 2 : 1);
            }
            set
            {
                if (AlgorithmVersions[value] == 2)
                {
                    Model.UserMemory.UseCCFM2 = true;
                }
                else
                {
                    Model.UserMemory.UseCCFM2 = false;
                }
                OnPropertyChanged(() => Show7Constant);
            }
        }
        /// <summary>
        /// True while CCFM2 is in use; it drives whether all seven constants are shown.
        /// </summary>
        public bool Show7Constant
        {
            get
            {
                return Model.UserMemory.UseCCFM2;
            }
        }
        /// <summary>
        /// Rejects negatives and any value not below MaximumDemand by the epsilon margin, showing
        /// the matching dialog.
        /// </summary>
        private bool IsMinimumDemandValueValid(double newValue)
        {
            if (newValue < 0)
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }
            if (newValue >= MaximumDemand - (MaximumDemand * DEMAND_EPSILON))
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Converts the value from percent to the torque unit, then bounds it by full-output torque
        /// in torque mode or by the speed for byte 255 with factor 22 in speed mode. It also
        /// requires it to sit on the correct side of the converted minimum for the polarity.
        /// </summary>
        private bool IsMaximumDemandValueValid(double newValue)
        {
            double MaximumDemands = ConvertDemand(newValue, UnitsType.PCT, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            double demandMax = 0;
            if (Model.UserMemory.RegMode == RegulationMode.Torque)
            {
                demandMax = ConvertDemand(
                    Model.UserMemory.GetFullOutputTorque(),
                    UnitsType.Nm,
                    _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);

            }
            else if (Model.UserMemory.RegMode == RegulationMode.Speed)
            {
                demandMax = Model.UserMemory.SpeedInRPM(255, 22);
            }

            if (InvertedPWM)
            {
                var minimumDemands = ConvertDemand(this.MinimumDemand,
                    UnitsType.PCT, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) - DEMAND_EPSILON;

                if (minimumDemands <= MaximumDemands - (MaximumDemands * DEMAND_EPSILON))
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }
            else
            {
                if (MaximumDemands > demandMax)
                {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, demandMax), CommonResource.Title_EnrGRiterInputError);
                    return false;
                }

                var minimumDemands = ConvertDemand(this.MinimumDemand,
                    UnitsType.PCT, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) - DEMAND_EPSILON;

                if (minimumDemands >= MaximumDemands - (MaximumDemands * DEMAND_EPSILON))
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Returns a clamped value rather than a flag: the demand maximum for torque, otherwise the
        /// airflow maximum; for example, 3000 against 2400 returns 2400.
        /// </summary>
        private double IsRescueModeValueValid(double newValue)
        {
            double MaximumDemands = 0;

            if (this.SelectedRegulationMode.Id == (int)RegulationMode.Torque)
            {
                MaximumDemands = Model.DemandMaximumValue;
            }
            else
            {
                MaximumDemands = Model.AirflowDemandMax;
            }

            if (newValue > MaximumDemands)
            {
                return MaximumDemands;
            }

            return newValue;

        }

        /// <summary>
        /// The getter returns a fixed CFM figure for each horsepower, with 2400 for sizes not
        /// listed.
        /// </summary>
        private short MaxAirflow
        {
            get
            {
                switch (Model.UserMemory.Horsepower)
                {
                    case HorsePower.OneThird:
                        return 1200;
                    case HorsePower.OneHalf:
                        return 1400;
                    case HorsePower.ThreeQuarter:
                        return 2200;
                    case HorsePower.One:
                        return 2400;
                    default:
                        return 2400;
                }
            }
            set { MaxAirflow = Model.UserMemory.AirflowDemandMax; }
        }

        /// <summary>
        /// CCFM1 constants are read and written through DemandConstantAirflow with false as the
        /// flag. A value that fails its range check is not written, and the change notification
        /// makes the input revert; A1 to A3 follow the same pattern.
        /// </summary>
        public double A0_CCFM1
        {
            get { return Model.UserMemory.DemandConstantAirflow(ConstantLetter.A0, false); }
            set
            {
                if (IsA0Valid(value))
                {
                    Model.UserMemory.DemandConstantAirflow(ConstantLetter.A0, value, false);
                }

                OnPropertyChanged(() => A0_CCFM1);
            }
        }

        public double A1_CCFM1
        {
            get { return Model.UserMemory.DemandConstantAirflow(ConstantLetter.A1, false); }
            set
            {
                if (IsA1Valid(value))
                {
                    Model.UserMemory.DemandConstantAirflow(ConstantLetter.A1, value, false);
                }

                OnPropertyChanged(() => A1_CCFM1);
            }
        }

        public double A2_CCFM1
        {
            get { return Model.UserMemory.DemandConstantAirflow(ConstantLetter.A2, false); }
            set
            {
                if (IsA2Valid(value))
                {
                    Model.UserMemory.DemandConstantAirflow(ConstantLetter.A2, value, false);
                }

                OnPropertyChanged(() => A2_CCFM1);
            }
        }

        public double A3_CCFM1
        {
            get { return Model.UserMemory.DemandConstantAirflow(ConstantLetter.A3, false); }
            set
            {
                if (IsA3Valid(value))
                {
                    Model.UserMemory.DemandConstantAirflow(ConstantLetter.A3, value, false);
                }

                OnPropertyChanged(() => A3_CCFM1);
            }
        }

        /// <summary>
        /// CCFM2 constants are written every time. An invalid value is first replaced by the
        /// current constant, so it is written back unchanged, and the notification refreshes the
        /// input; A1 to A6 repeat this.
        /// </summary>
        public double A0_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A0); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A0))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A0);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A0);

                OnPropertyChanged(() => A0_CCFM2);
            }
        }

        public double A1_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A1); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A1))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A1);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A1);

                OnPropertyChanged(() => A1_CCFM2);
            }
        }

        public double A2_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A2); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A2))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A2);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A2);

                OnPropertyChanged(() => A2_CCFM2);
            }
        }

        public double A3_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A3); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A3))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A3);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A3);

                OnPropertyChanged(() => A3_CCFM2);
            }
        }

        public double A4_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A4); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A4))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A4);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A4);

                OnPropertyChanged(() => A4_CCFM2);
            }
        }

        public double A5_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A5); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A5))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A5);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A5);

                OnPropertyChanged(() => A5_CCFM2);
            }
        }

        public double A6_CCFM2
        {
            get { return Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A6); }
            set
            {
                if (!IsCCFM2ConstantValid(value, ConstantLetter.A6))
                {
                    value = Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A6);
                }

                Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A6);

                OnPropertyChanged(() => A6_CCFM2);
            }
        }

        /// <summary>
        /// Appends /blink to the demand unit description, for example RPM/blink in speed mode.
        /// </summary>
        public string BlinksUnitDescription
        {
            get { return DemandUnitDescription + "/blink"; }
        }

        /// <summary>
        /// Zero is always accepted. Other values must lie in 1 to 2 inclusive, so 0.5 is rejected
        /// and 1.5 is accepted.
        /// </summary>
        private bool IsA0Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < 1 || newValue > 2)
                {
                    _interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_A1ValuesValidation, 1, 2), MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Zero or any value up to 1 passes; only negatives and values above 1 show the dialog.
        /// </summary>
        private bool IsA1Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < 0 || newValue > 1)
                {
                    _interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_A1ValuesValidation, 0, 1), MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Bounds come from the A2 constants; for example, 0.01 is rejected because it exceeds
        /// 0.001.
        /// </summary>
        private bool IsA2Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < A2_AF_MIN || newValue > A2_AF_MAX)
                {
                    _interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_A1ValuesValidation, A2_AF_MIN, A2_AF_MAX), MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts 0 through 2 inclusive; zero is also let through by the separate zero check.
        /// </summary>
        private bool IsA3Valid(double newValue)
        {

            if (newValue != 0)
            {
                if (newValue < 0 || newValue > 2)
                {
                    _interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_A1ValuesValidation, 0, 2), MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same 0 to 65535 range for every letter, and the message shows ushort.MaxValue
        /// as the upper bound.
        /// </summary>
        private bool IsCCFM2ConstantValid(double newValue, ConstantLetter constantLetter)
        {
            if (newValue < 0 || newValue > 65535)
            {
                _interactivityService.MessageDialog(
                    string.Format(CommonResource.Msg_A1ValuesValidation, 0, ushort.MaxValue.ToString()),
                    MESSAGES_TITLE);
                return false;
            }

            return true;
        }
    }
}
