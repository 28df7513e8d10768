/*
 * Edits a motor program configuration through a view model that reads and writes the model's user
 * memory and shows every demand in the unit picked in application settings. Demand, duty-cycle and
 * rescue properties convert between stored 0–255 byte values and percentages, RPM or engineering
 * units. They check each entry against limits, show an error dialog and re-raise change
 * notification when an entry is refused, and redraw a duty-cycle-versus-demand chart when it is
 * accepted. The regulation mode chooses the conversion, and the inverted PWM flag mirrors duty
 * cycles and swaps the minimum and maximum demand bytes. A settings-changed subscription
 * re-derives the demand unit and refreshes every dependent display.
 */
namespace DorsaTra.Motors.EonC.Presentation.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Common;
    using Common.Helpers;
    using MELVAVEL.Shared.ApplicationSettings.Base;
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Infrastructure.Models;
    using Infrastructure.Models.MotorMemory;
    using Microsoft.Practices.ServiceLocation;
    using Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using Modules.MotorProgram.Infrastructure.Models;
    using Modules.MotorProgram.ViewModels.Base;
    using Prism.Interactivity.InteractionRequest;
    using Shared.Interactivity.Interfaces;
    using Shared.ModulesCommunication.Events;
    using Shared.ModulesCommunication.Events.Args;
    using Shared.ModulesCommunication.Interfaces;
    using Shared.MVVM.Commands;
    using Shared.UIControls.Models;
    using HorsepowerRange = Modules.MotorProgram.Infrastructure.Models.HorsepowerRange;
    using EonCConfigurationModel = Infrastructure.Models.EonCConfigurationModel;
    using ProgramConfigurationModel = Modules.MotorProgram.Infrastructure.Models.ProgramConfigurationModel;
    using ControlVoltage = Modules.MotorProgram.Infrastructure.Models.MotorMemory.ControlVoltage;
    using MotorTap = Modules.MotorProgram.Infrastructure.Models.MotorMemory.MotorTap;
    using OperatingMode = Modules.MotorProgram.Infrastructure.Models.MotorMemory.OperatingMode;
    using OutputMode = Modules.MotorProgram.Infrastructure.Models.MotorMemory.OutputMode;
    using RegulationMode = Modules.MotorProgram.Infrastructure.Models.MotorMemory.RegulationMode;
    using UnitsType = Modules.MotorProgram.Infrastructure.Models.MotorMemory.UnitsType;
    using UserMemory = Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory;
    using ConstantLetter = Modules.MotorProgram.Infrastructure.Models.MotorMemory.ConstantLetter;

    /// <summary>
    /// Holds no demand state of its own beyond the UI selections: almost every property reads or
    /// writes Model.UserMemory or Model directly, so getters always reflect the stored bytes and
    /// setters must raise notification for every property derived from the same byte.
    /// </summary>
    public class EonCConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// Order matters: the FeedbackPreset getter returns entries by index for three fixed gain
        /// triples, and its setter matches incoming text with string equality against these same
        /// entries, so renaming or reordering an entry changes which gains a selection writes.
        /// </summary>
        public string[] FeedbackPresetList { get; } =
        {
            "Normal loads, standard response",
            "Light loads, slow response",
            "Heavier loads, fast response",
            "Custom"
        };

        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        private readonly ICommunicationService _communicationService;
        private readonly IInteractivityService _interactivityService;
        private readonly ISharedVariablesService _sharedVariableService;
        /// <summary>
        /// Set to true only at the end of the constructor that takes the business logic, after
        /// binding or defaults have run; RefreshPWMDisplayValues and DemandUnitChanges skip chart
        /// and axis work while it is false, so setters fired during construction do not redraw from
        /// half-built state.
        /// </summary>
        private readonly bool _isInitialized;

        #region Validation Constants
        /// <summary>
        /// Title used only by the multiplier and airflow-constant dialogs; the duty-cycle and
        /// demand checks use the resource title instead.
        /// </summary>
        private const string MESSAGES_TITLE = "Energy Riter - Input Error";

        // Validation constants
        private const string PCT_FORMAT = "0.0";
        /// <summary>
        /// Relative margin for ordering checks: a limit L is treated as L minus L times 0.004, so
        /// values within 0.4% of it count as touching it. Example: with OnDutyCycle at 50, a
        /// minimum duty cycle must stay below 50 - 0.2 = 49.8.
        /// </summary>
        private const float DEMAND_EPSILON = 0.004F;
        /// <summary>
        /// HighLimitSpeed accepts values from 200 to 2000, both ends included.
        /// </summary>
        private const int MINIMUM_HI_LIMIT_SPEED = 200;
        private const int MAXIMUM_HI_LIMIT_SPEED = 2000;
        /// <summary>
        /// Inclusive bounds checked by IsA1Valid to IsA4Valid; in every one of those checks an
        /// entry of exactly 0 skips the range test and is accepted.
        /// </summary>
        private const double A1_AF_MIN = 1.0;
        private const double A1_AF_MAX = 2.0;
        private const double A2_AF_MIN = 0.0;
        private const double A2_AF_MAX = 1.0;
        private const double A3_AF_MIN = 0.000000000234;
        private const double A3_AF_MAX = 0.001;
        private const double A4_AF_MIN = 0.0;
        private const double A4_AF_MAX = 2.0;
        #endregion

        /// <summary>
        /// Created on first read of OpenSettingsViewCommand and cached here.
        /// </summary>
        private ICommand _openSettingsViewCommand;

        public ICommand OpenSettingsViewCommand
        {
            get
            {
                // Lazily builds the command once; it can always execute and only publishes an
                // open-settings event on the Prism bus with the DisplayAndPreferences section,
                // leaving the actual navigation to whoever subscribes.
                return this._openSettingsViewCommand ?? (this._openSettingsViewCommand =
                    new Command(
                        () =>
                        {
                            this._communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                                new OpenSettingsViewEventArgs(SettingSection.DisplayAndPreferences));
                        },
                        () => true));
            }
            // Replacing the command here also replaces the cached instance that later reads
            // return.
            set { this._openSettingsViewCommand = value; }
        }

        /// <summary>
        /// Assigned in both constructors to a command wrapping FillDemandTaps.
        /// </summary>
        public Command FillDemandTapsCommand { get; set; }

        private Command _copyConstantsCommand;

        public Command CopyConstantsCommand
        {
            get
            {
                if (this._copyConstantsCommand == null)
                {
                    // The copy writes into the dictionary held by the shared-variables service,
                    // which outlives this view model, so a later paste in another configuration
                    // can read it.
                    this._copyConstantsCommand = new Command(() =>
                    {
                        var constants = this._sharedVariableService.AirflowConstants;
                        // Clearing first means each of the seven keys A0 to A6 is added exactly
                        // once per copy, replacing whatever an earlier copy left.
                        constants.Clear();

                        // MaxAirflow receives the value as displayed, converted into the current
                        // DemandUnit, not the stored English-unit number; the paste writes it back
                        // through the MaximumAirFlow setter, which converts from the current
                        // DemandUnit again.
                        this._sharedVariableService.MaxAirflow = this.MaximumAirFlow;
                        constants.Add(ConstantLetter.A0.ToString(), this.A0_CCFM2);
                        constants.Add(ConstantLetter.A1.ToString(), this.A1_CCFM2);
                        constants.Add(ConstantLetter.A2.ToString(), this.A2_CCFM2);
                        constants.Add(ConstantLetter.A3.ToString(), this.A3_CCFM2);
                        constants.Add(ConstantLetter.A4.ToString(), this.A4_CCFM2);
                        constants.Add(ConstantLetter.A5.ToString(), this.A5_CCFM2);
                        constants.Add(ConstantLetter.A6.ToString(), this.A6_CCFM2);
                    });
                }
                return this._copyConstantsCommand;
            }
            set { this._copyConstantsCommand = value; }
        }

        private Command _pasteConstantsCommand;

        public Command PasteConstantsCommand
        {
            get
            {
                if (this._pasteConstantsCommand == null)
                {
                    // Paste reads the keys written by CopyConstantsCommand, so it expects a copy
                    // to have run first in this session; each assignment goes through the matching
                    // property setter, which writes user memory and raises its own change
                    // notification.
                    this._pasteConstantsCommand = new Command(() =>
                        {
                            // Goes through the MaximumAirFlow setter, so only values from 0 to
                            // 9999 reach user memory, and the PWM displays and chart refresh
                            // afterwards.
                            this.MaximumAirFlow = this._sharedVariableService.MaxAirflow;
                            this.A0_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A0.ToString()];
                            this.A1_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A1.ToString()];
                            this.A2_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A2.ToString()];
                            this.A3_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A3.ToString()];
                            this.A4_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A4.ToString()];
                            this.A5_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A5.ToString()];
                            this.A6_CCFM2 = this._sharedVariableService.AirflowConstants[ConstantLetter.A6.ToString()];
                        });
                }
                return this._pasteConstantsCommand;
            }
            set { this._pasteConstantsCommand = value; }
        }

        #region Constructors
        /// <summary>
        /// Resolves the four services from the service locator and lets the other constructor store
        /// them, then loads metadata, either binds an existing model or applies defaults, marks the
        /// instance initialized, resets the user memory guid and subscribes to settings changes.
        /// </summary>
        public EonCConfigurationViewModel(ProgramConfigurationModel configurationModel, IConfigurationBusinessLogic configurationBusinessLogic, bool isEditMode, bool loadFromMotor)
            : this(
                configurationModel,
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ISharedVariablesService>(),
                isEditMode)
        {
            // Must be assigned before BindModel or SetConfigurationDefaultValues below, because
            // both read RegulationModes and BrakingOptions from it; the chained constructor has
            // already run by this point but never sets it.
            MetadataConfigurations = (EonCMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Only this constructor creates the request; an instance built directly through the
            // other constructor keeps it null.
            this.OpenAdjustmentPopupRequest = new InteractionRequest<Notification>();

            // When the models was already configured and loaded from the database
            if (loadFromMotor || isEditMode)
            {
                // Runs while _isInitialized is still false, so the refresh helpers inside it skip
                // their redraw; BindModel calls SetChartAxis and DrawChart itself. Right after it
                // the demand unit is forced to English units, replacing the unit BindModel took
                // from settings.
                this.BindModel((ProgramConfigurationModel)this.Model);

                // Demand unit for Airflow and Torque
                this.Model.DemandUnit = UnitsType.ENGLISH_UNITS;

                // Only a model read from the motor gets its tap list rebuilt from user memory; the
                // edit-only path keeps the taps already in the model and keeps the English demand
                // unit set above until a mode or settings change re-derives it.
                if (loadFromMotor)
                {
                    // One tap model per TAP_1, TAP_2 and TAP_3, each reading its demand and off
                    // delay straight from user memory.
                    this.Model.Taps = new MotorTapsModel
                    {
                        new MotorTapModel
                        {
                            MotorTap = MotorTap.TAP_1,
                            Demand = this.Model.UserMemory.Demand(MotorTap.TAP_1),
                            OffDelay = this.Model.UserMemory.OffDelay(MotorTap.TAP_1)
                        },
                        new MotorTapModel
                        {
                            MotorTap = MotorTap.TAP_2,
                            Demand = this.Model.UserMemory.Demand(MotorTap.TAP_2),
                            OffDelay = this.Model.UserMemory.OffDelay(MotorTap.TAP_2)
                        },
                        new MotorTapModel
                        {
                            MotorTap = MotorTap.TAP_3,
                            Demand = this.Model.UserMemory.Demand(MotorTap.TAP_3),
                            OffDelay = this.Model.UserMemory.OffDelay(MotorTap.TAP_3)
                        }
                    };

                    // Passes the selected horsepower range's Max, the same value the
                    // SelectedHorsepower setter later pushes into MaxTorque outside speed mode,
                    // and the torque unit from settings as an int.
                    this.MotorTaps = new MotorTapsViewModel(this.Model.Taps, 3,
                        (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                        ControlVoltage.HighVoltage, this.SelectedHorsepower.Max, 3, this.Model.UserMemory);

                    // Re-derives the demand unit from application settings for the current
                    // regulation mode, replacing the English unit set after binding, and refreshes
                    // the unit descriptions.
                    RegulationModeUnitChanged();

                    // Setting true then false raises two change notifications so a binding
                    // watching the flag sees a pulse; the flag itself ends false.
                    this.RefreshMotorTaps = true;
                    this.RefreshMotorTaps = false;

                    this.OnPropertyChanged(() => this.VerticalAxisLabel);
                }
            }
            else
            {
                // A new configuration takes its selections from metadata defaults and then builds
                // the taps from its own model; because the same model is passed,
                // ConfigureMotorTaps skips its copy step.
                this.SetConfigurationDefaultValues();
                this.ConfigureMotorTaps(this.Model);
            }

            // From here on RefreshPWMDisplayValues and DemandUnitChanges also redraw the axis and
            // chart.
            this._isInitialized = true;

            // Runs on every path, even when BindModel already reset the guid.
            this.Model.ResetUserMemoryGuid();

            this.FillDemandTapsCommand = new Command(this.FillDemandTaps);

            // The chained constructor already ran this same pair; unsubscribing before subscribing
            // again is meant to leave DemandUnitChanges registered once rather than twice,
            // provided the service matches handlers by delegate.
            this._communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            this._communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            // Notifies the view of VerticalAxisLabel as it stands; the text itself is only
            // recomputed in the SelectedRegulationMode setter.
            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        /// <summary>
        /// Create an instance of EonCConfigurationViewModel
        /// </summary>
        /// <param name="configurationModel">Configuration data to work with</param>
        /// <param name="applicationSettingsService">Application settings service</param>
        /// <param name="communicationService">Communication service for Prism event bus</param>
        /// <param name="interactivityService">Interactivity service to work with dialogs</param>
        /// <param name="sharedVariableService">Shared variables service</param>
        public EonCConfigurationViewModel(
            ProgramConfigurationModel configurationModel,
            IApplicationSettingsServiceBase applicationSettingsService,
            ICommunicationService communicationService,
            IInteractivityService interactivityService,
            ISharedVariablesService sharedVariableService,
            bool isEditMode) : base(configurationModel, isEditMode)
        {
            // Validations
            if (applicationSettingsService == null) throw new ArgumentNullException("applicationSettingsService");
            // Null services are refused up front; the loading constructor calls every one of them
            // through these fields.
            if (communicationService == null) throw new ArgumentNullException("communicationService");
            if (interactivityService == null) throw new ArgumentNullException("interactivityService");
            if (sharedVariableService == null) throw new ArgumentNullException("sharedVariableService");

            this._applicationSettingsService = applicationSettingsService;
            this._communicationService = communicationService;
            this._interactivityService = interactivityService;
            this._sharedVariableService = sharedVariableService;

            // Routes settings changes to DemandUnitChanges; events arriving before _isInitialized
            // is set still update the demand unit but skip the chart.
            this._communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            this._communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);

            this.FillDemandTapsCommand = new Command(this.FillDemandTaps);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reads the metadata configuration, so it needs MetadataConfigurations assigned before a
        /// binding asks for it.
        /// </summary>
        public virtual IList<int> OffDelaySource { get { return this.MetadataConfigurations.OffDelaysSource; } }

        private bool _isDiscreteSpeedSelected;

        /// <summary>
        /// Plain bindable flag; no code in this class reads it.
        /// </summary>
        public bool IsDiscreteSpeedSelected
        {
            get
            {
                return this._isDiscreteSpeedSelected;
            }
            set
            {
                this.SetProperty(ref _isDiscreteSpeedSelected, value);
            }
        }

        /// <summary>
        /// Hides the base Model with the EonC type by casting the shared _model field; the cast
        /// throws InvalidCastException if the base holds a configuration of another type.
        /// </summary>
        public new EonCConfigurationModel Model
        {
            get { return (EonCConfigurationModel)this._model; }
            set { this._model = value; }
        }

        private IdValueText _selectedBrakingEnabled;

        public IdValueText SelectedBrakingEnabled
        {
            get { return this._selectedBrakingEnabled; }
            // Pushes the selected option's Value string into the model after notifying; a null
            // selection throws a NullReferenceException on the Value read, after the field has
            // already been set.
            set
            {
                this.SetProperty(ref _selectedBrakingEnabled, value);

                this.Model.BrakingEnabled = this._selectedBrakingEnabled.Value;
            }
        }

        /// <summary>
        /// Same hiding pattern as Model: casts the shared metadata field to the EonC metadata type
        /// on every access.
        /// </summary>
        public new EonCMetadataConfiguration MetadataConfigurations
        {
            get { return (EonCMetadataConfiguration)this._metadataConfiguration; }
            set { this._metadataConfiguration = value; }
        }

        public string DemandUnitDescription
        {
            // Flow mode describes DemandUnit as an airflow unit; every other mode, speed included,
            // describes it as a torque unit. Example: DemandUnit METRIC_UNITS in flow mode gives
            // the CubicMetersPerHour description. A null SelectedRegulationMode throws here.
            get
            {
                return this.SelectedRegulationMode.Id == (int)RegulationMode.Cfm ? 
                    EnumUtils<AirflowDemandUnits>.GetDescription(this.ConvertUserMemoryUnitToAirflowDemandUnit(this.Model.DemandUnit))
                    : EnumUtils<TorqueDemandUnits>.GetDescription(this.ConvertUserMemoryUnitToTorqueDemandUnit(this.Model.DemandUnit));
            }
        }

        public override IdValueText SelectedRegulationMode
        {
            get { return this._selectedRegulationMode; }
            // Order matters: the selection is stored, then pushed into Model.RegMode, and only
            // then RegulationModeUnitChanged and the axis label read that mode. Swapping these
            // steps would derive the unit and label from the previous mode.
            set
            {
                this.SetProperty(ref this._selectedRegulationMode, value);

                this.Model.RegMode = (RegulationMode)this._selectedRegulationMode.Id;
                this.OnPropertyChanged(() => this.VerticalAxisLabel);

                this.RegulationModeUnitChanged();
                // Passes the torque unit from settings; in flow mode the label method ignores it
                // and reads the airflow unit from settings itself.
                GetVerticalAxisLabelBasedOnDemandUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
        }

        public override HorsepowerRange SelectedHorsepower
        {
            get { return base.SelectedHorsepower; }
            // Besides storing the range, rebuilds HiLimitRates through its getter, refreshes the
            // PWM displays and updates the tap view model's MaxTorque when taps exist.
            set
            {
                base.SelectedHorsepower = value;

                this.OnPropertyChanged(() => this.HiLimitRates);

                RefreshPWMDisplayValues();

                if (this.MotorTaps != null)
                {
                    // Speed mode gives the taps the fixed ceiling of 1400; torque and flow take
                    // the selected range's Max.
                    if (this.Model.UserMemory?.RegMode == RegulationMode.Speed)
                    {
                        this.MotorTaps.MaxTorque = 1400; // Default max torque + 50%
                    }
                    else
                    {
                        this.MotorTaps.MaxTorque = value.Max;
                    }
                }
            }
        }

        private bool _isMultipliersModeActive;

        public bool IsMultipliersModeActive
        {
            get { return this._isMultipliersModeActive; }
            set { this.SetProperty(ref this._isMultipliersModeActive, value); }
        }

        private bool _isNoRunSelected;

        public bool IsNoRunSelected
        {
            get { return this._isNoRunSelected; }
            set { this.SetProperty(ref this._isNoRunSelected, value); }
        }

        /// <summary>
        /// Passes the selection to the base and then writes it into OpMode, so Id values must line
        /// up with OperatingMode values.
        /// </summary>
        public override IdValueText SelectedMode
        {
            get { return base.SelectedMode; }
            set
            {
                base.SelectedMode = value;

                // The demand is related to the selected regulation method (Speed, TQ, or Flow)
                if (value.Id == 0)
                {
                    // An Id of 0 re-derives the demand unit from settings; other operating modes
                    // leave DemandUnit as it is.
                    this.SetDemandUnitFromApplicationSettings();
                }

                this.Model.OpMode = (OperatingMode)value.Id;
                // Ids 5 and 2 both count as a no-run selection; the flag is recomputed on every
                // change.
                this.IsNoRunSelected = value.Id == 5 || value.Id == 2;
            }
        }

        private MotorTapsViewModel _motorTaps;

        public MotorTapsViewModel MotorTaps
        {
            get { return this._motorTaps; }
            set { this.SetProperty(ref this._motorTaps, value); }
        }

        private bool _refreshMotorTaps;

        /// <summary>
        /// Used as a pulse: code sets it true then false, or false then true in BindModel, only to
        /// raise notifications.
        /// </summary>
        public bool RefreshMotorTaps
        {
            get { return this._refreshMotorTaps; }
            set { this.SetProperty(ref this._refreshMotorTaps, value); }
        }

        public string DutyCycleUnitDescription { get { return "Duty Factor (%)"; } }

        /// <summary>
        /// Prefixes the minimum duty cycle with "&lt;" normally and "&gt;" when inverted, formatted
        /// with up to two decimals. Example: VariableSpeedOff 51 shows "&lt;20" normally and
        /// "&gt;80" inverted.
        /// </summary>
        public string OffDutyCycle
        {
            get
            {
                if (!this.InvertedPWM)
                {
                    return "<" + this.MinimumDutyCycle.ToString("0.##");
                }

                return ">" + this.MinimumDutyCycle.ToString("0.##");
            }
        }

        /// <summary>
        /// Normally scales the stored byte to a percent of 255; when inverted, mirrors it as the
        /// percent of 255 minus the byte. Example: byte 51 gives 20 normally and 80 inverted.
        /// </summary>
        public double MinimumDutyCycle
        {
            get
            {
                if (!this.InvertedPWM)
                {
                    return this.Model.VariableSpeedOff * 100 / 255;
                }

                const double percentage = 100.0;
                const double maxPwmValue = 255.0;
                return ((maxPwmValue - this.Model.VariableSpeedOff) * percentage) / maxPwmValue;
            }
            set
            {
                // Inverted input is mirrored first, so the limits and the stored byte below use
                // the raw orientation. Example: entering 80 when inverted becomes 20 and stores
                // byte 51, which the getter shows as 80 again.
                if (this.InvertedPWM)
                {
                    value = 100 - value;
                }

                // The on DC in the same raw orientation as value.
                var onDutyCycle = this.InvertedPWM ? 100 - this.OnDutyCycle : this.OnDutyCycle;

                // Raising the notification without changing the model makes the bound control
                // re-read the old value and drop the rejected text.
                if (value < 0)
                {
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_MinDutyCycleMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                }

                // The min DC cannot be greater or equal than the on DC
                else if (value >= onDutyCycle - onDutyCycle * DEMAND_EPSILON)
                {
                    // Example: with OnDutyCycle at 60 the limit is 60 - 0.24 = 59.76, so 59.8 is
                    // refused.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_OnDCMinDCMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                }
                else
                {
                    // Rounds to the nearest byte step. Example: 20% gives round(0.2 * 255) =
                    // round(51.0) = 51; 33% gives round(84.15) = 84.
                    this.Model.VariableSpeedOff = (short)Math.Round((value / 100) * 255);

                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                    // The demand getters do not depend on the duty-cycle bytes, but OnDemand does
                    // through its duty-cycle inputs, so both are re-read along with OffDutyCycle.
                    this.OnPropertyChanged(() => this.MinimumDemand);
                    this.OnPropertyChanged(() => this.OnDemand);
                    this.OnPropertyChanged(() => this.OffDutyCycle);

                    // Only an accepted value redraws; the refused branches just re-notify.
                    this.DrawChart();
                }
            }
        }

        /// <summary>
        /// Same conversion as MinimumDutyCycle, but reading VariableSpeedOn.
        /// </summary>
        public double OnDutyCycle
        {
            get
            {
                if (!this.InvertedPWM)
                {
                    return this.Model.VariableSpeedOn * 100 / 255;
                }

                const double percentage = 100.0;
                const double maxPwmValue = 255.0;
                return ((maxPwmValue - this.Model.VariableSpeedOn) * percentage) / maxPwmValue;
            }
            set
            {
                // Mirrored as in MinimumDutyCycle, so the checks below test the raw orientation.
                if (this.InvertedPWM)
                {
                    value = 100 - value;
                }

                // The on DC cannot be greater or equal than the max DC, except when the InvertedPWM is active
                if (value > this.MaximumDutyCycle - (this.MaximumDutyCycle * DEMAND_EPSILON) && !this.InvertedPWM)
                {
                    // In normal mode MaximumDutyCycle is 100, so anything above 100 - 0.4 = 99.6
                    // is refused, for example 99.7.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_OnDCMaxDCMaximumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.OnDutyCycle);
                }

                // The on DC cannot be less or equal than the max DC, when the InvertedPWM is active
                else if (value < this.MaximumDutyCycle + (this.MaximumDutyCycle * DEMAND_EPSILON) && this.InvertedPWM)
                {
                    // In inverted mode MaximumDutyCycle is 0, so the margin is also 0 and this
                    // branch refuses mirrored values below zero, that is, entries above 100.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_OnDCMaxDCMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.OnDutyCycle);
                }

                // The on DC cannot be less or equal than the minimum DC, except when InvertedPWM is active
                else if (this.MinimumDutyCycle >= value - (value * DEMAND_EPSILON) && !this.InvertedPWM)
                {
                    // Example: with MinimumDutyCycle 20, an entry of 20.05 gives 20.05 - 0.08 =
                    // 19.97, and since 20 is at least that, it is refused.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_OnDCMinDCMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.OnDutyCycle);
                }

                // The on DC cannot be less or equal than the minimum DC, when InvertedPWM is active
                else if (this.MinimumDutyCycle <= value - (value * DEMAND_EPSILON) && this.InvertedPWM)
                {
                    // Inverted counterpart of the check above: refuses the entry when
                    // MinimumDutyCycle is at or below the entry less 0.4%.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_OnDCMinDCMaximumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    this.OnPropertyChanged(() => this.OnDutyCycle);
                }
                else
                {
                    // Example: 60% stores round(60 * 255 / 100) = round(153.0) = 153.
                    this.Model.VariableSpeedOn = (short)Math.Round((value * 255) / 100);

                    this.OnPropertyChanged(() => this.OnDutyCycle);
                    this.OnPropertyChanged(() => this.OnDemand);

                    this.DrawChart();
                }
            }
        }

        /// <summary>
        /// The chart's top point sits at the right edge normally and at the left edge when
        /// inverted, and the on-duty-cycle checks compare against this value.
        /// </summary>
        public double MaximumDutyCycle => !this.InvertedPWM ? 100 : 0;

        public double RescueModeDemand
        {
            get
            {
                // The same user memory byte is read in all three modes; only its scaling depends
                // on the regulation mode.
                var defaultDemand = this.Model.UserMemory.RescueModeDemand;

                if (this.Model.RegMode == RegulationMode.Cfm)
                {
                    // Flow mode scales the byte to English airflow and then converts it to the
                    // airflow unit from settings. Example: byte 51 with AirflowDemandMax 1000
                    // gives 51 * 1000 / 255 = 200 before conversion.
                    return this.ConvertDemand(
                            defaultDemand * this.Model.UserMemory.AirflowDemandMax / 255,
                            UnitsType.ENGLISH_UNITS,
                            this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
                }

                if (this.Model.RegMode == RegulationMode.Speed)
                {
                    // Speed mode turns the byte into RPM with the model's DemandSpeedFactor.
                    return this.Model.UserMemory.SpeedInRPM(this.Model.UserMemory.RescueModeDemand, this.Model.UserMemory.DemandSpeedFactor);
                }

                // Torque mode treats the byte as a percent of 255 and converts that scale value
                // into the torque unit from settings. Example: byte 51 is 20% before conversion.
                return this.ConvertDemand(
                    defaultDemand * 100 / 255,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
            set
            {
                // Each mode first computes its ceiling in the displayed unit, refuses entries
                // above it with a dialog and a re-notify, and only then writes the byte.
                double maxDemand = 0;

                if (this.Model.RegMode == RegulationMode.Speed)
                {
                    // The speed ceiling is the RPM of byte 255 at the model's speed factor.
                    maxDemand = this.Model.UserMemory.SpeedInRPM(255, this.Model.UserMemory.DemandSpeedFactor);

                    if (value > maxDemand)
                    {
                        this._interactivityService.MessageDialog(
                            string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                            Common.CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);

                        return;
                    }

                    var rescueModeDemand = this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);
                    // Clamps the converted byte at 255, so rounding in SpeedInByte near the
                    // ceiling cannot go past the byte range.
                    if (rescueModeDemand > 255)
                    {
                        this.Model.UserMemory.RescueModeDemand = 255;
                    }
                    else
                    {
                        this.Model.UserMemory.RescueModeDemand = rescueModeDemand;
                    }
                }
                else if (this.Model.RegMode == RegulationMode.Cfm)
                {
                    // The flow ceiling is AirflowDemandMax converted from English into the airflow
                    // unit from settings.
                    maxDemand = this.ConvertDemand(
                        this.Model.UserMemory.AirflowDemandMax,
                        UnitsType.ENGLISH_UNITS,
                        this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);

                    if (value > maxDemand)
                    {
                        this._interactivityService.MessageDialog(
                            string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                            Common.CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);

                        return;
                    }

                        // Stores the entry as a fraction of AirflowDemandMax scaled to 255.
                        // Example: 200 with a maximum of 1000 stores round(51.0) = 51.
                        this.Model.UserMemory.RescueModeDemand = (short)Math.Round((value * 255) / this.Model.UserMemory.AirflowDemandMax);
                }
                else
                {
                    // The torque ceiling is the motor's full output torque, converted from English
                    // into the torque unit from settings.
                    maxDemand = this.ConvertDemand(
                        this.Model.UserMemory.GetFullOutputTorque(),
                        UnitsType.ENGLISH_UNITS,
                        this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);

                    if (value > maxDemand)
                    {
                        this._interactivityService.MessageDialog(
                            string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                            Common.CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);

                        return;
                    }

                      // Converts the entry back to a percent scale and then to a byte. Example: an
                      // entry that converts to 40% stores round(102.0) = 102.
                      this.Model.UserMemory.RescueModeDemand = (short)Math.Round(
                          this.ConvertDemand(
                              value,
                              this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                              UnitsType.SCALE) * 255 / 100);
                }

                // Notifies only on success; every refused branch returns after its own notify.
                this.OnPropertyChanged(() => this.RescueModeDemand);
            }
        }

        private double _offDemand;

        public double OffDemand
        {
            get { return this._offDemand; }
            // Rounds to one decimal before storing, so 12.345 becomes 12.3 and an equal rounded
            // value raises no change.
            set { this.SetProperty(ref this._offDemand, Math.Round(value, 1)); }
        }

        /// <summary>
        /// Get the VSPD Minimum Demand value based on its Regulation Mode
        /// </summary>
        /// <returns>Variable Speed Minimum Demand</returns>
        private double GetVspdMinDemand()
        {
            // Flow and torque both treat the byte as a percent of byte.MaxValue on the scale unit
            // and convert it into the matching unit from settings; speed converts it to RPM.
            if (this.Model.RegMode == RegulationMode.Cfm)
            {
                return this.ConvertDemand(
                    this.Model.VariableSpeedMinDemand * 100 / byte.MaxValue,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
            }

            if (this.Model.RegMode == RegulationMode.Speed)
            {
                return this.Model.UserMemory.SpeedInRPM(
                    this.Model.VariableSpeedMinDemand,
                    this.Model.UserMemory.DemandSpeedFactor);
            }

            return this.ConvertDemand(
                this.Model.VariableSpeedMinDemand * 100 / byte.MaxValue,
                UnitsType.SCALE,
                this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// Set the PWM Span minimum demand based on MotorStatus
        /// </summary>
        /// <param name="value">New minimum demand</param>
        private void SetVspdMinDemand(double value)
        {
            // The Minimum Demand cannot be greater or equal than the Maximum Demand, except when the InvertedPWM is active
            if (!this.InvertedPWM && (value > this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON)))
            {
                // Only normal mode checks here; in inverted mode this method is reached from the
                // MaximumDemand setter, whose ordering check happens in SetVspdMaxDemand.
                // Returning without a notify is enough because the calling setter raises
                // notification and redraws afterwards.
                this._interactivityService.MessageDialog(
                    Common.CommonResource.Msg_MinDemandMaxDemandMinimumValue,
                    Common.CommonResource.Title_EnrGRiterInputError);

                return;
            }
            else if (this.Model.RegMode == RegulationMode.Speed)
            {
                // Speed mode stores the byte from SpeedInByte with the model's speed factor.
                this.Model.VariableSpeedMinDemand = (byte)this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);
            }
            else if (this.Model.RegMode == RegulationMode.Cfm)
            {
                // Flow and torque convert the entry from the unit in settings to a percent and
                // scale it to 255. Example: 40% stores round(102.0) = 102.
                this.Model.VariableSpeedMinDemand = (byte)Math.Round(
                    this.ConvertDemand(
                        value,
                        this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits,
                        UnitsType.SCALE) * 255 / 100);
            }
            else
            {
                this.Model.VariableSpeedMinDemand = (byte)Math.Round(
                    this.ConvertDemand(
                        value,
                        this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                        UnitsType.SCALE) * 255 / 100);
            }

            this.OnPropertyChanged(() => this.MinimumDemand);
        }

        /// <summary>
        /// Get the VSPD Maximum Demand value based on its Regulation Mode
        /// </summary>
        /// <returns>Variable Speed Maximum Demand</returns>
        private double GetVspdMaxDemand()
        {
            // Mirror of GetVspdMinDemand for the maximum byte; in flow mode the division uses
            // 255d, so the percent keeps its fraction.
            if (this.Model.RegMode == RegulationMode.Speed)
            {
                return this.Model.UserMemory.SpeedInRPM(
                    this.Model.VariableSpeedMaxDemand,
                    this.Model.UserMemory.DemandSpeedFactor);
            }

            if (this.Model.RegMode == RegulationMode.Cfm)
            {
                return this.ConvertDemand(
                    this.Model.VariableSpeedMaxDemand * 100 / 255d,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
            }

            return this.ConvertDemand(
                this.Model.VariableSpeedMaxDemand * 100 / byte.MaxValue,
                UnitsType.SCALE,
                this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// Set the VSPD Maximum Demand value based on its Regulation Mode
        /// </summary>
        /// <param name="value">The value to set</param>
        private void SetVspdMaxDemand(double value)
        {
            double maxDemand = 0;

            // Reached from the MinimumDemand setter when inverted, so value is the new displayed
            // minimum; it must stay below the displayed maximum less 0.4%, the same rule
            // SetVspdMinDemand applies in normal mode.
            if (this.InvertedPWM && (value > this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON)))
            {
                this._interactivityService.MessageDialog(
                    Common.CommonResource.Msg_MinDemandMaxDemandMinimumValue,
                    Common.CommonResource.Title_EnrGRiterInputError);

                return;
            }

            if (this.Model.RegMode == RegulationMode.Speed)
            {
                // The speed ceiling here is the RPM of byte 255 with a fixed factor argument of
                // 22, not the model's DemandSpeedFactor.
                maxDemand = this.Model.UserMemory.SpeedInRPM(255, 22);
                if (value > maxDemand)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return;
                }
                var sum = this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);
                // Sets the speed range from the unclamped byte: above 255 selects High, below 129
                // selects Low, and values from 129 to 255 keep the current range.
                if (sum > 255)
                {
                    this.Model.SpeedRange = SpeedRange.High;
                }
                else if (sum < 129)
                {
                    this.Model.SpeedRange = SpeedRange.Low;
                }

                // Calls SpeedInByte again with the same arguments and casts the result to a byte.
                this.Model.VariableSpeedMaxDemand = (byte)this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);
            }
            else if (this.Model.RegMode == RegulationMode.Cfm)
            {
                // Flow and torque ceilings are 100% converted into the unit in settings and
                // rounded to two decimals, and the same number is shown in the dialog.
                maxDemand = Math.Round(this.ConvertDemand(
                    100,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits), 2);

                if (value > maxDemand)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return;
                }

                // Stored like SetVspdMinDemand: entry to percent, then scaled to 255 and rounded.
                this.Model.VariableSpeedMaxDemand = (byte)Math.Round(
                    this.ConvertDemand(
                        value,
                        this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits,
                        UnitsType.SCALE) * 255 / 100);
            }
            else
            {
                maxDemand = Math.Round(this.ConvertDemand(
                    100,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits), 2);

                if (value > maxDemand)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return;
                }

                this.Model.VariableSpeedMaxDemand = (byte)Math.Round(
                    this.ConvertDemand(
                        value,
                        this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                        UnitsType.SCALE) * 255
                    / 100);
            }

            this.OnPropertyChanged(() => this.MaximumDemand);
        }

        public double MinimumDemand
        {
            get
            {
                // With inverted PWM the displayed minimum comes from the maximum byte, because the
                // mirrored duty cycles put the maximum byte at the lower end of the chart.
                return !this.InvertedPWM ? GetVspdMinDemand() : this.GetVspdMaxDemand();
            }
            set
            {
                if (this.InvertedPWM)
                {
                    // Max demand is declared in the invert draw, because put the method when !this.InvertedPWM causes max demand to be the min demand
                    this.SetVspdMaxDemand(value);
                }
                else
                {
                    // Both branches may refuse the entry and return early; the notifications and
                    // redraw below still run, so the view re-reads the stored value either way.
                    this.SetVspdMinDemand(value);
                }

                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);

                this.DrawChart();
            }
        }

        public double OnDemand
        {
            get
            {
                // With interpolation switched on, the on point takes the minimum demand instead of
                // a point on the line.
                if (this.OnDemandInterpolation) return this.MinimumDemand;
                // Passes the line's endpoints (MinimumDutyCycle, MinimumDemand) and
                // (MaximumDutyCycle, MaximumDemand) and the on duty cycle as the x to evaluate.
                return UserMemory.GetIntersection(
                    this.MinimumDutyCycle,
                    this.MinimumDemand,
                    this.MaximumDutyCycle,
                    this.MaximumDemand,
                    this.OnDutyCycle);
            }
        }

        public double MaximumDemand
        {
            get
            {
                // Mirror of MinimumDemand: inverted PWM reads the displayed maximum from the
                // minimum byte.
                return !this.InvertedPWM ? this.GetVspdMaxDemand() : this.GetVspdMinDemand();
            }

            set
            {
                // Dispatches to the setter for the byte that is shown as the maximum, then always
                // notifies and redraws so a refused entry is replaced by the stored value.
                if (this.InvertedPWM)
                {
                    // Min demand is declared in the invert draw, because put the method when !this.InvertedPWM causes max demand to be the min demand
                    this.SetVspdMinDemand(value);
                }
                else
                {
                    this.SetVspdMaxDemand(value);
                }

                this.OnPropertyChanged(() => this.MaximumDemand);
                this.OnPropertyChanged(() => this.OnDemand);

                this.DrawChart();
            }
        }

        public double DemandMaximumValue
        {
            get { return this.Model.DemandMaximumValue; }
        }

        public bool OnDemandInterpolation
        {
            get { return this.Model.OnDemandInterpolation; }
            set
            {
                // OnDemand depends on this flag, so it is re-read and the chart redrawn after each
                // change.
                this.Model.OnDemandInterpolation = value;
                this.OnPropertyChanged(() => this.OnDemandInterpolation);
                this.OnPropertyChanged(() => this.OnDemand); // Used to recalculate the on speed
                this.DrawChart();
            }
        }

        private bool _selectedMotorOffAtZeroDC;

        public bool SelectedMotorOffAtZeroDC
        {
            get { return this._selectedMotorOffAtZeroDC; }
            set
            {
                this.SetProperty(ref this._selectedMotorOffAtZeroDC, value);

                // Stored as text using bool.ToString, that is "True" or "False".
                this.Model.SerializedmotorOffAtZeroDC = this._selectedMotorOffAtZeroDC.ToString();
            }
        }

        public bool InvertedPWM
        {
            get { return this.Model.UserMemory.InvertedPWM; }
            set
            {
                // The flag is written before anything else, because every duty-cycle and demand
                // getter below reads it to decide whether to mirror.
                this.Model.UserMemory.InvertedPWM = value;

                // When activated, the RescueModeDemand should be set to 0
                if (value)
                {
                    // Goes through the RescueModeDemand setter, so 0 is converted per regulation
                    // mode and written as byte 0.
                    this.RescueModeDemand = 0;
                }

                this.OnPropertyChanged(() => this.InvertedPWM);

                // Every PWM-derived property changes meaning with the flag, so all of them are
                // re-read before the chart is redrawn.
                this.OnPropertyChanged(() => this.OffDutyCycle);
                this.OnPropertyChanged(() => this.MinimumDutyCycle);
                this.OnPropertyChanged(() => this.OnDutyCycle);
                this.OnPropertyChanged(() => this.MaximumDutyCycle);
                this.OnPropertyChanged(() => this.OffDemand);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.MaximumDemand);

                this.DrawChart();
            }
        }

        #region AxisPlot

        /// <summary>
        /// Axis properties bound to the chart; SetChartAxis writes the numeric ranges and
        /// GetVerticalAxisLabelBasedOnDemandUnit writes VerticalAxisLabel.
        /// </summary>
        private string _horizontalAxisLabel;
        public string HorizontalAxisLabel
        {
            get { return this._horizontalAxisLabel; }
            set { this.SetProperty(ref this._horizontalAxisLabel, value); }
        }

        private string _verticalAxisTitle;
        public string VerticalAxisTitle
        {
            get { return this._verticalAxisTitle; }
            set { this.SetProperty(ref this._verticalAxisTitle, value); }
        }

        private string _verticalAxisLabel;
        public string VerticalAxisLabel
        {
            get { return this._verticalAxisLabel; }
            set { this.SetProperty(ref this._verticalAxisLabel, value); }
        }

        private double _minVertical;
        public double MinVertical
        {
            get { return this._minVertical; }
            set { this.SetProperty(ref this._minVertical, value); }
        }

        private int _verticalAxisMin;
        public int VerticalAxisMin
        {
            get { return this._verticalAxisMin; }
            set { this.SetProperty(ref this._verticalAxisMin, value); }
        }

        private int _verticalAxisMax;
        public int VerticalAxisMax
        {
            get { return this._verticalAxisMax; }
            set { this.SetProperty(ref this._verticalAxisMax, value); }
        }

        private string _horizontalAxisTitle;
        public string HorizontalAxisTitle
        {
            get { return this._horizontalAxisTitle; }
            set { this.SetProperty(ref this._horizontalAxisTitle, value); }
        }

        private int _horizontalAxisMin;
        public int HorizontalAxisMin
        {
            get { return this._horizontalAxisMin; }
            set { this.SetProperty(ref this._horizontalAxisMin, value); }
        }

        private int _horizontalAxisMax;
        public int HorizontalAxisMax
        {
            get { return this._horizontalAxisMax; }
            set { this.SetProperty(ref this._horizontalAxisMax, value); }
        }

        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        /// <summary>
        /// DrawChart replaces this collection on each redraw instead of changing it, so the
        /// setter's notification makes the chart bind the new series.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
        {
            get { return this._analysisDataChartSource; }
            set { this.SetProperty(ref this._analysisDataChartSource, value); }
        }
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;

        /// <summary>
        /// Same replacement pattern as AnalysisDataChartSource, for the series drawn between the
        /// off and on duty cycles.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
        {
            get { return this._analysisDataChartOffSource; }
            set { this.SetProperty(ref this._analysisDataChartOffSource, value); }
        }


        private void GetVerticalAxisLabelBasedOnDemandUnit(TorqueDemandUnits currentTorqueDemandUnits)
        {
            // Speed mode always shows the speed title, whatever units are set.
            if (this.Model.RegMode == RegulationMode.Speed)
            {
                this.VerticalAxisLabel = CommonResource.SpeedLinearAxisTitle;
                return;
            }

            if (this.Model.RegMode == RegulationMode.Cfm)
            {
                // Flow mode reads the airflow unit straight from settings; SCALE shows the
                // percentage title and unknown values fall back to the CFM title.
                switch (this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits)
                {
                    case AirflowDemandUnits.SCALE:
                        this.VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                        break;
                    case AirflowDemandUnits.CubicFeetOfAirPerMinute:
                        this.VerticalAxisLabel = CommonResource.CFMLinearAxisTitle;
                        break;
                    case AirflowDemandUnits.CubicMetersPerHour:
                        this.VerticalAxisLabel = CommonResource.CubicMetersPerHourLabel;
                        break;
                    default:
                        this.VerticalAxisLabel = CommonResource.CFMLinearAxisTitle;
                        break;
                }

                return;
            }

            // Torque mode uses the unit passed in; unknown values fall back to the English torque
            // title.
            switch (currentTorqueDemandUnits)
            {
                case TorqueDemandUnits.SCALE:
                    this.VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                    break;
                case TorqueDemandUnits.FOOD_POUNDS:
                    this.VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
                case TorqueDemandUnits.N_M_NEWTON_METERS:
                    this.VerticalAxisLabel = CommonResource.TorqueNewtonsAxisTitle;
                    break;
                default:
                    this.VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
            }
        }
        #endregion

        #endregion

        public InteractionRequest<Notification> OpenAdjustmentPopupRequest { get; }

        private void FillDemandTaps()
        {
        }

        private void ConfigureMotorTaps(EonCConfigurationModel model)
        {
            // Copies taps only when another model instance is passed; the constructor and
            // BindModel pass this.Model itself.
            if (this.Model != model)
            {
                this.Model.Taps.Clear();

                foreach (var tap in model.Taps)
                {
                    this.Model.Taps.Add(tap);
                }
            }

            // A model without a tap list gets a new one filled by the model's AddTaps.
            if (this.Model.Taps == null)
            {
                this.Model.Taps = new MotorTapsModel();
                this.Model.AddTaps();
            }

            // Torque mode sizes the taps to the selected horsepower's Max; speed and flow use
            // 1400.
            if (this.Model.UserMemory?.RegMode == RegulationMode.Torque)
            {
                this.MotorTaps = new MotorTapsViewModel(this.Model.Taps,
                3,
                (int) this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                ControlVoltage.HighVoltage, this.SelectedHorsepower.Max, 3, this.Model.UserMemory);
            }
            else
            {
                this.MotorTaps = new MotorTapsViewModel(this.Model.Taps,
                3,
                (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                ControlVoltage.HighVoltage, 1400, 3, this.Model.UserMemory); //Enough room for Max Torque regTorque + 50%
            }
            // Pulse as in the constructor, ending false.
            this.RefreshMotorTaps = true;
            this.RefreshMotorTaps = false;

            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        protected override void SetDefaultItemsFromMetadata()
        {
            try
            {
                // Base defaults run first, then the regulation mode and braking option flagged
                // Selected in metadata; choosing the mode also runs the SelectedRegulationMode
                // setter side effects.
                base.SetDefaultItemsFromMetadata();

                this.SelectedRegulationMode = this.MetadataConfigurations.RegulationModes.First(element => element.Selected);
                // Single throws if no braking option or more than one is flagged Selected, and
                // First throws if no regulation mode is flagged.
                this.SelectedBrakingEnabled = this.MetadataConfigurations.BrakingOptions.Single(m => m.Selected);
            }
            catch (Exception e)
            {
                // Any failure, including one thrown by the property setters above, is rethrown as
                // a corrupted-metadata error with the original as inner exception.
                throw new Modules.MotorProgram.Infrastructure.Exceptions.CorruptedMetadataException("Corrupted metadata", e);
            }
        }

        public override void BindModel(ProgramConfigurationModel model, bool resetUserMemoryGuid = true)
        {
            // Cast throws InvalidCastException if a non-EonC configuration model is passed.
            var EonCConfigModel = (Infrastructure.Models.EonCConfigurationModel)model;

            // Tap view models ignore regulation-mode handling while SuspendRegulationMode is true;
            // the flag is set here and cleared after both combo selections are restored.
            if (this.MotorTaps != null)
            {
                foreach (var tap in this.MotorTaps)
                {
                    tap.SuspendRegulationMode = true;
                }
            }

            base.BindModel(model, resetUserMemoryGuid);

            // Get related value of regulation mode for the combo box
            var automaticFilteredRegulationModeValues =
                this.MetadataConfigurations.RegulationModes.Where(
                        element =>
                            string.Equals(element.Value, EonCConfigModel.RegMode.ToString(), StringComparison.CurrentCultureIgnoreCase));

            // Matches metadata by comparing each Value with the enum name, ignoring case; with no
            // match the current selection stays. A match goes through the SelectedRegulationMode
            // setter, updating RegMode, units and label.
            if (automaticFilteredRegulationModeValues.Any())
            {
                this.SelectedRegulationMode = automaticFilteredRegulationModeValues.First(element =>
                                  string.Equals(element.Value, EonCConfigModel.RegMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            // Braking is matched the same way against the model's stored text.
            var automaticFilteredBrakingValues =
                this.MetadataConfigurations.BrakingOptions.Where(
                        element =>
                            string.Equals(element.Value, EonCConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));

            if (automaticFilteredBrakingValues.Any())
            {
                this.SelectedBrakingEnabled = automaticFilteredBrakingValues.First(element =>
                                  string.Equals(element.Value, EonCConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            }

            if (this.MotorTaps != null)
            {
                foreach (var tap in this.MotorTaps)
                {
                    tap.SuspendRegulationMode = false;
                }
            }

            // Unit, display values, axis and chart are re-derived only after the combo selections
            // have written RegMode and BrakingEnabled.
            this.SetPwmSignalValues();
            this.SetChartAxis();
            this.DrawChart();

            if (resetUserMemoryGuid)
            {
                this.Model.ResetUserMemoryGuid();
            }

            // Scheduled operation rebuilds the tap view model from the model's taps.
            if (model.OpMode == OperatingMode.SCHEDULED)
            {
                this.ConfigureMotorTaps(this.Model);
            }

            // Marks the tap view model, whether new or existing, as having seen a regulation mode
            // change.
            if (this.MotorTaps != null)
            {
                this.MotorTaps.RegulationModeChanged = true;
            }

            // Opposite order to the other pulses, so RefreshMotorTaps stays true after binding.
            this.RefreshMotorTaps = false;
            this.RefreshMotorTaps = true;
        }

        private void SetDemandUnitFromApplicationSettings()
        {
            // Before a regulation mode is selected, DemandUnit is left unchanged.
            if (this.SelectedRegulationMode == null) return;

            // Flow mode takes the airflow unit from settings; torque and speed both take the
            // torque unit. Example: torque set to N_M_NEWTON_METERS gives METRIC_UNITS.
            if (this.SelectedRegulationMode.Id == (int)RegulationMode.Cfm)
            {
                this.Model.DemandUnit = this.ConvertAirflowDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);

                return;
            }

            this.Model.DemandUnit = this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            // Order matters: the unit is updated before displays are re-read.
            // RefreshPWMDisplayValues already redraws when initialized, so the later redraw
            // repeats it.
            this.SetDemandUnitFromApplicationSettings();
            this.RefreshPWMDisplayValues();

            // Speed mode stops after the unit and display refresh; its description, taps and axis
            // label do not depend on these units.
            if (this.Model?.RegMode == RegulationMode.Speed) return;

            this.OnPropertyChanged(() => this.DemandUnitDescription);

            if (this._isInitialized)
            {
                this.SetChartAxis();
                this.DrawChart();
            }

            // When MotorTaps is null the comparison is false, so the method continues, skips the
            // assignment and still notifies the label.
            if (this.MotorTaps?.TorqueUnit == (int)args.SelectedTorqueDemandUnit) return;

            if (this.MotorTaps != null)
            {
                this.MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
            }
            // Raises a change for VerticalAxisLabel without recomputing it; the text only changes
            // in GetVerticalAxisLabelBasedOnDemandUnit.
            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        /// <summary>
        /// Re-derives DemandUnit and refreshes every text and display that depends on it;
        /// BlinksUnitDescription is built from DemandUnitDescription, so both are notified.
        /// </summary>
        public void RegulationModeUnitChanged()
        {
            this.SetDemandUnitFromApplicationSettings();
            this.OnPropertyChanged(() => this.DemandUnitDescription);
            this.RefreshPWMDisplayValues();
            this.OnPropertyChanged(() => this.BlinksUnitDescription);
        }

        /// <summary>
        /// Runs from the constructor before _isInitialized is set, so the refresh helper skips its
        /// drawing and the explicit axis and chart calls at the end do it. The maximum airflow is
        /// written to the backing field directly, bypassing the setter's conversion and
        /// notifications.
        /// </summary>
        public void SetConfigurationDefaultValues()
        {
            // Set configuration default values
            this.SetDefaultItemsFromMetadata();
            // Sets the maximum airflow
            this._maximumAirflow = (short)Math.Round(this.Model.AirflowMaximumValue);

            // PWM Signal Settings
            this.SetPwmSignalValues();

            // Multipliers
            this.SetDefaultMultipliersValues();

            // Plot Chart
            this.SetChartAxis();
            this.DrawChart();
        }

        private void SetDefaultMultipliersValues()
        {
        }

        #region VSPD Configuration
        private bool IsMinimumDemandValueValid(double newValue)
        {
            // Negative entries are refused before the ordering check.
            if (newValue < 0)
            {
                this._interactivityService.MessageDialog(
                    Common.CommonResource.Msg_MinDemanMinimumValue,
                    Common.CommonResource.Title_EnrGRiterInputError);

                return false;
            }

            // The Minimum Demand cannot be greater or equal than the Maximum Demand
            if (newValue >= (this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON)))
            {
                // Example: with MaximumDemand 100, entries from 99.6 upward are refused.
                this._interactivityService.MessageDialog(
                    Common.CommonResource.Msg_MinDemandMaxDemandMinimumValue,
                    Common.CommonResource.Title_EnrGRiterInputError);
                return false;
            }
            return true;
		}
        private bool IsMaximumDemandValueValid(double newValue)
        {
            // Treats the entry as a percent on the scale unit and converts it into the torque unit
            // from settings before comparing.
            var finalValue = this.ConvertDemand(
                    newValue,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            // Only torque and speed modes set a ceiling; flow mode leaves it at 0.
            double maxDemand = 0;

            if (this.Model.UserMemory.RegMode == RegulationMode.Torque)
            {
                maxDemand = this.ConvertDemand(this.Model.UserMemory.GetFullOutputTorque(),
                        UnitsType.ENGLISH_UNITS,
                        this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
            else if(this.Model.UserMemory.RegMode == RegulationMode.Speed)
            {
                // Same fixed ceiling as in SetVspdMaxDemand: the RPM of byte 255 with a factor
                // argument of 22.
                maxDemand = this.Model.UserMemory.SpeedInRPM(255, 22);
            }

            if (this.InvertedPWM)
            {
                // The max demand cannot be less or equal than the min demand, when InvertedPWM is active
                if (this.ConvertDemand(
                    this.MinimumDemand,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) <= (finalValue - (finalValue * DEMAND_EPSILON)))
                {
                    // Inverted: the converted minimum must stay above the entry less 0.4%.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_MaxDemandMinDemanMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return false;
                }
            }
            else // The max demand cannot be greater than the full output (from the motor product), nor less or equal than the min DC
            {
                // Max demand cannot be greater than the full output (from the motor product)
                if (finalValue > maxDemand)
                {
                    // Shows the ceiling in the dialog without rounding.
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_MaxDemandValue, maxDemand),
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return false;
                }

                // Max demand cannot be less or equal than the min DC
                if (this.ConvertDemand(
                    this.MinimumDemand,
                    UnitsType.SCALE,
                    this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) >= (finalValue - (finalValue * DEMAND_EPSILON)))
                {
                    // Normal: the converted minimum must stay below the entry less 0.4%. Example:
                    // with a final value of 50, a minimum of 49.8 or more is refused.
                    this._interactivityService.MessageDialog(
                        Common.CommonResource.Msg_MaxDemandMinDemanMinimumValue,
                        Common.CommonResource.Title_EnrGRiterInputError);

                    return false;
                }
            }

            return true;
		}

		/// <summary>
		/// Percent of 255 for the on byte, the same arithmetic the OnDutyCycle getter uses in
		/// normal mode.
		/// </summary>
		private double CalculateOnDutyCycle()
        {
            return (this.Model.VariableSpeedOn * 100) / 255;
        }

        private double CalculateMinDutyCycle()
        {
            return (this.Model.VariableSpeedOff * 100) / 255;
        }

        /// <summary>
        /// Float arithmetic keeps the fraction. Example: byte 128 gives about 50.2.
        /// </summary>
        private double CalculateMinDemand()
        {
            return (this.Model.VariableSpeedMinDemand * 100f) / 255f;
        }

        /// <summary>
        /// Casts to double before dividing, so the fraction is kept. Example: 128 gives 128 / 255 *
        /// 100, about 50.196.
        /// </summary>
        private double TurnOnPointAsPercent { get { return (((double)this.Model.VariableSpeedOn) / 255.0) * 100.0; } }

        private double TurnOffPointAsPercent { get { return (((double)this.Model.VariableSpeedOff) / 255.0) * 100.0; } }

        private void RefreshPWMDisplayValues()
        {
            // Does nothing until the loading constructor has finished, so setters run during
            // binding or defaults do not redraw.
            if (_isInitialized)
            {
                this.OnPropertyChanged(() => this.RescueModeDemand);

                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.OffDemand);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.MaximumDemand);

                this.SetChartAxis();
                this.DrawChart();
            }
        }

        /// <summary>
        /// Configure the chart axis ranges
        /// </summary>
        private void SetChartAxis()
        {
            #region Set Horizontal Axis

            // The horizontal axis is always the 0–100 duty-cycle percent range.
            this.HorizontalAxisMax = 100;
            this.HorizontalAxisMin = 0;

            #endregion

            #region Set Vertical Axis

            // The vertical range is 0 to AirflowDemandMax in every regulation mode.
            this.VerticalAxisMax = this.Model.UserMemory.AirflowDemandMax;
            this.VerticalAxisMin = 0;

            #endregion
        }

        /// <summary>
        /// Builds two four-point series from the current properties: the off series outlines the
        /// band between the minimum and on duty cycles, and the main series outlines the band from
        /// the on point to the maximum duty cycle. Example: duty cycles of 20, 30 and 100 give
        /// bands 20–30 and 30–100; when inverted the maximum sits at 0, so the main band runs left
        /// from the on point.
        /// </summary>
        private void DrawChart()
        {
            // New collections replace the old ones each time instead of being changed in place.
            this.AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            this.AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();
            this.AnalysisDataChartOffSource.Add(
                new AnalysisChartData { X = this.MinimumDutyCycle, Y = 0.0 });
            this.AnalysisDataChartOffSource.Add(
                new AnalysisChartData { X = this.MinimumDutyCycle, Y = this.MinimumDemand });
            this.AnalysisDataChartOffSource.Add(
                new AnalysisChartData { X = this.OnDutyCycle, Y = this.OnDemand });
            this.AnalysisDataChartOffSource.Add(
                new AnalysisChartData { X = this.OnDutyCycle, Y = 0.0 });

            this.AnalysisDataChartSource.Add(
                new AnalysisChartData { X = this.OnDutyCycle, Y = 0.0 });
            this.AnalysisDataChartSource.Add(
                new AnalysisChartData { X = this.OnDutyCycle, Y = this.OnDemand });
            this.AnalysisDataChartSource.Add(
                new AnalysisChartData { X = this.MaximumDutyCycle, Y = this.MaximumDemand });
            this.AnalysisDataChartSource.Add(
                new AnalysisChartData { X = this.MaximumDutyCycle, Y = 0.0 });

        }

        /// <summary>
        /// Derives the unit first so the refreshed values are read in that unit.
        /// </summary>
        private void SetPwmSignalValues()
        {
            // Set demand unit
            this.SetDemandUnitFromApplicationSettings();

            // Refresh display values
            this.RefreshPWMDisplayValues();
        }
        #endregion

        #region Units converter

        /// <summary>
        /// Maps the settings torque unit onto the user memory unit; unknown values become SCALE.
        /// </summary>
        private UnitsType ConvertTorqueDemandUnitToUserMemoryUnit(TorqueDemandUnits unit)
        {
            switch (unit)
            {
                case TorqueDemandUnits.FOOD_POUNDS:
                    return UnitsType.ENGLISH_UNITS;
                case TorqueDemandUnits.N_M_NEWTON_METERS:
                    return UnitsType.METRIC_UNITS;
                case TorqueDemandUnits.SCALE:
                    return UnitsType.SCALE;
                default:
                    return UnitsType.SCALE;
            }
        }

        /// <summary>
        /// Reverse of the mapping above; unknown values become SCALE.
        /// </summary>
        private TorqueDemandUnits ConvertUserMemoryUnitToTorqueDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.METRIC_UNITS:
                    return TorqueDemandUnits.N_M_NEWTON_METERS;
                case UnitsType.ENGLISH_UNITS:
                    return TorqueDemandUnits.FOOD_POUNDS;
                case UnitsType.SCALE:
                    return TorqueDemandUnits.SCALE;
                default:
                    return TorqueDemandUnits.SCALE;
            }
        }

        /// <summary>
        /// Airflow counterpart: CFM maps to English, cubic meters per hour to metric, everything
        /// else to SCALE.
        /// </summary>
        private UnitsType ConvertAirflowDemandUnitToUserMemoryUnit(AirflowDemandUnits unit)
        {
            switch (unit)
            {
                case AirflowDemandUnits.CubicFeetOfAirPerMinute:
                    return UnitsType.ENGLISH_UNITS;
                case AirflowDemandUnits.CubicMetersPerHour:
                    return UnitsType.METRIC_UNITS;
                case AirflowDemandUnits.SCALE:
                    return UnitsType.SCALE;
                default:
                    return UnitsType.SCALE;
            }
        }

        private AirflowDemandUnits ConvertUserMemoryUnitToAirflowDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.METRIC_UNITS:
                    return AirflowDemandUnits.CubicMetersPerHour;
                case UnitsType.ENGLISH_UNITS:
                    return AirflowDemandUnits.CubicFeetOfAirPerMinute;
                case UnitsType.SCALE:
                    return AirflowDemandUnits.SCALE;
                default:
                    return AirflowDemandUnits.SCALE;
            }
        }

        /// <summary>
        /// Every conversion here goes through the user memory, so its conversion rules apply to all
        /// displayed demand values.
        /// </summary>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, UnitsType toUnit)
        {
            return this.Model.UserMemory.ConvertDemand(demandValue, fromUnit, toUnit);
        }

        // The demand units from settings, through the mappings above.
        private double ConvertDemand(double demandValue, UnitsType fromUnit, TorqueDemandUnits toUnit) => this.ConvertDemand(demandValue, fromUnit, this.ConvertTorqueDemandUnitToUserMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, TorqueDemandUnits fromUnit, UnitsType toUnit) => this.ConvertDemand(demandValue, this.ConvertTorqueDemandUnitToUserMemoryUnit(fromUnit), toUnit);

        private double ConvertDemand(double demandValue, UnitsType fromUnit, AirflowDemandUnits toUnit) => this.ConvertDemand(demandValue, fromUnit, this.ConvertAirflowDemandUnitToUserMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, AirflowDemandUnits fromUnit, UnitsType toUnit) => this.ConvertDemand(demandValue, this.ConvertAirflowDemandUnitToUserMemoryUnit(fromUnit), toUnit);

        private short DemandValue(double displayedDemand)
        {
            // Converts the displayed value from the current DemandUnit to the percent scale.
            var automaticDemandValue = this.Model.UserMemory.ConvertDemand(displayedDemand, this.Model.DemandUnit, UnitsType.SCALE);
            // The cast to short drops the fraction before the byte conversion. Example: 42.7
            // becomes 42.
            return this.Model.UserMemory.ProperDemandInByte((short)automaticDemandValue, false);
        }

        #endregion

        #region Feedback Algorithm

        public short FeedbackCoefficientP
        {
            get { return this.Model.Kp; }
            set
            {
                // Entries outside 0–255 are ignored without a dialog; the notification below still
                // fires, so the control shows the stored gain again. Example: 300 leaves Kp
                // unchanged.
                if (value >= 0 && value <= 255)
                {
                    this.Model.Kp = value;
                }

                this.OnPropertyChanged(() => this.FeedbackCoefficientP);
            }
        }

        public short FeedbackCoefficientI
        {
            get { return this.Model.Ki; }
            set
            {
                if (value >= 0 && value <= 255)
                {
                    this.Model.Ki = value;
                }

                this.OnPropertyChanged(() => this.FeedbackCoefficientI);
            }
        }

        public short FeedbackCoefficientD
        {
            get { return this.Model.Kd; }
            set
            {
                if (value >= 0 && value <= 255)
                {
                    this.Model.Kd = value;
                }

                this.OnPropertyChanged(() => this.FeedbackCoefficientD);
            }
        }

        public string FeedbackPreset
        {
            get
            {
                // The shown preset is derived from the three stored gains: 32/32/48, 16/64/0 and
                // 96/160/0 map to the first three entries, anything else reads as Custom.
                if (this.FeedbackCoefficientP == 32 &&
                    this.FeedbackCoefficientI == 32 &&
                    this.FeedbackCoefficientD == 48)
                {
                    return this.FeedbackPresetList[0];
                }
                else if (this.FeedbackCoefficientP == 16 &&
                    this.FeedbackCoefficientI == 64 &&
                    this.FeedbackCoefficientD == 0)
                {
                    return this.FeedbackPresetList[1];
                }
                else if (this.FeedbackCoefficientP == 96 &&
                    this.FeedbackCoefficientI == 160 &&
                    this.FeedbackCoefficientD == 0)
                {
                    return this.FeedbackPresetList[2];
                }
                else
                {
                    return this.FeedbackPresetList[3];
                }
            }
            set
            {
                // Cleared first so every known preset leaves custom mode off.
                this.IsCustomFeedback = false;

                // Each preset writes its gains through the coefficient setters, which re-check the
                // 0–255 range and notify the view.
                if (value == this.FeedbackPresetList[0])
                {
                    this.FeedbackCoefficientP = 32;
                    this.FeedbackCoefficientI = 32;
                    this.FeedbackCoefficientD = 48;
                }
                else if (value == this.FeedbackPresetList[1])
                {
                    this.FeedbackCoefficientP = 16;
                    this.FeedbackCoefficientI = 64;
                    this.FeedbackCoefficientD = 0;
                }
                else if (value == this.FeedbackPresetList[2])
                {
                    this.FeedbackCoefficientP = 96;
                    this.FeedbackCoefficientI = 160;
                    this.FeedbackCoefficientD = 0;
                }
                else
                {
                    // Any other text, Custom included, only turns on custom mode and leaves the
                    // gains alone; since the getter derives from the gains, gains still matching a
                    // preset keep showing that preset.
                    this.IsCustomFeedback = true;
                }

                this.OnPropertyChanged(() => this.FeedbackPreset);
            }
        }

        private bool _isCustomFeedback;
        public bool IsCustomFeedback
        {
            get { return this._isCustomFeedback; }
            set { this.SetProperty(ref _isCustomFeedback, value); }
        }
        #endregion

        #region Multipliers

        /// <summary>
        /// Respond to the minimum high limit speed
        /// </summary>
        public int HighLimitSpeed
        {
            get { return this.Model.UserMemory.MultHiLimitSpeed; }
            set
            {
                // Out-of-range entries show a dialog and leave the stored speed unchanged.
                if (value >= MINIMUM_HI_LIMIT_SPEED && value <= MAXIMUM_HI_LIMIT_SPEED)
                {
                    this.Model.UserMemory.MultHiLimitSpeed = (short)value;
                }
                else
                    try
                    {
                        // An exception from the dialog service is swallowed so the notification
                        // below still runs.
                        this._interactivityService.MessageDialog(
                            string.Format(Common.CommonResource.Msg_HiLimitSpdValidation, MINIMUM_HI_LIMIT_SPEED, MAXIMUM_HI_LIMIT_SPEED),
                            MESSAGES_TITLE);
                    }
                    catch (Exception)
                    {
                    }

                // Always raised, so a refused entry is replaced by the stored speed.
                this.OnPropertyChanged(() => this.HighLimitSpeed);
            }
        }
		/// <summary>
		/// Kept as one instance for its lifetime so bindings keep the same collection while the
		/// getter refills it.
		/// </summary>
		private ObservableCollection<HiLimitRate> _hiLimitRates;

		#region Multipliers
		/// <summary>
		/// This represent the HiLimitRates for speeds in the ComboBox
		/// </summary>
		public ObservableCollection<HiLimitRate> HiLimitRates
        {
            get
            {
                // Each read rebuilds the contents; the SelectedHorsepower setter raises this
                // property's change to trigger that rebuild.
                if (this._hiLimitRates == null)
                {
                    this._hiLimitRates = new ObservableCollection<HiLimitRate>();
                }
                else
                {
                    this._hiLimitRates.Clear();
                }

                foreach (var hiLimitRate in this.Model.HiLimitRates)
                {
                    // "none", ignoring case, becomes a null rate; other entries go through
                    // double.Parse with the current culture and throw FormatException if they are
                    // not numeric.
                    this._hiLimitRates.Add(new HiLimitRate(hiLimitRate.ToLower() == "none" ? null : (double?)double.Parse(hiLimitRate), hiLimitRate));
                }

                return this._hiLimitRates;
            }
        }

        public int SelectedHiLimitRateIndex
        {
            get
            {
                // The combo index is the stored rate divided by 4. Example: a rate of 12 shows
                // index 3.
                return this.Model.UserMemory.MultHiLimitRate / 4; // 4 -> Each blink represent 4 seconds delay
            }
            set
            {
                // A combo box reports -1 when nothing is selected; that keeps the stored rate
                // instead of writing -4.
                if (value == -1)
                {
                    value = this.Model.UserMemory.MultHiLimitRate / 4;
                }

                // Example: index 3 stores 12.
                this.Model.UserMemory.MultHiLimitRate = (short)(value * 4);
            }
        }

        public int SelectedOutputModeIndex
        {
            get
            {
                // AUX_ON_FAULT is index 1 and AUX_ON_BLINKS index 2; every other state,
                // AUX_ON_BLINKS_INVERTED included, reads as index 0.
                switch (this.Model.UserMemory.OutputState)
                {
                    case OutputMode.AUX_ON_FAULT:
                        return 1;
                    case OutputMode.AUX_ON_BLINKS:
                        return 2;
                    default:
                        return 0;
                }
            }

            // Any index other than 1 or 2 stores AUX_OFF.
            set
            {
                switch (value)
                {
                    case 1:
                        this.Model.UserMemory.OutputState = OutputMode.AUX_ON_FAULT;
                        break;
                    case 2:
                        this.Model.UserMemory.OutputState = OutputMode.AUX_ON_BLINKS;
                        break;
                    default:
                        this.Model.UserMemory.OutputState = OutputMode.AUX_OFF;
                        break;
                }

                // Blink fields show only for the blink states, so their visibility is re-read
                // after every change.
                this.OnPropertyChanged(() => this.IsBlinkVisible);
            }
        }

        public double OutputBlinks
        {
            get { return this.ConvertDemand(this.Model.UserMemory.MultAuxOutBlink, UnitsType.ENGLISH_UNITS, this.Model.DemandUnit); }
            // Out-of-range entries are clamped by ValidateOutPutBlinks rather than refused, then
            // converted from the current DemandUnit into English units for storage.
            set
            {
                // The correct value
                var newValue = this.ValidateOutPutBlinks(value);

                // Combobox to internal housekeeping, demand unit converter
                this.Model.UserMemory.MultAuxOutBlink = this.ConvertDemand(newValue, this.Model.DemandUnit, UnitsType.ENGLISH_UNITS);
            }
        }

        /// <summary>
        /// Based on RegulationMode
        /// </summary>
        public string BlinksUnitDescription { get { return this.DemandUnitDescription + "/blink"; } }

        public bool IsBlinkVisible
        {
            get
            {
                // Both the normal and the inverted blink state show the blink fields.
                return this.Model.UserMemory.OutputState == OutputMode.AUX_ON_BLINKS || this.Model.UserMemory.OutputState == OutputMode.AUX_ON_BLINKS_INVERTED;
            }
        }
        #endregion

        #region Algorithm

        /// <summary>
        /// Fixed choices; the selected index, not the number, drives UseCCFM2.
        /// </summary>
        public List<int> AlgorithmVersions { get { return new List<int> { 1, 2 }; } }

        public int AlgorithmVersionIndex
        {
            // Index 1 means the CCFM2 algorithm is active, index 0 that it is not.
            get { return this.Model.UserMemory.UseCCFM2 ? 1 : 0; }
            set
            {
                if (value == 1)
                {
                    this.Model.UserMemory.UseCCFM2 = true;
                }
                else
                {
                    this.Model.UserMemory.UseCCFM2 = false;
                }
                // The seven-constant fields depend on the same flag, so they are re-read.
                this.OnPropertyChanged(() => this.Show7Constant);
            }
        }

        public bool Show7Constant { get { return this.Model.UserMemory.UseCCFM2; } }

        private short _maximumAirflow;

        public short MaximumAirFlow
        {
            // Converts the stored English maximum into the current DemandUnit and truncates it to
            // short.
            get { return (short)this.ConvertDemand(this.Model.UserMemory.AirflowDemandMax, UnitsType.ENGLISH_UNITS, this.Model.DemandUnit); }
            set
            {
                // Only values from 0 to 9999 reach user memory; outside that range the model keeps
                // its old maximum, while the backing field below still takes the entry.
                if (value >= 0 && value <= 9999)
                {
                    this.Model.UserMemory.AirflowDemandMax = (short)this.ConvertDemand(value, this.Model.DemandUnit, UnitsType.ENGLISH_UNITS);
                }

                this.SetProperty(ref _maximumAirflow, value);
                this.OnPropertyChanged(() => this.MaximumAirFlow);

                // Notifies the blink multiplier and refreshes the PWM displays, since the rescue
                // demand and the vertical axis both scale with AirflowDemandMax.
                this.OnPropertyChanged(() => this.OutputBlinks);

                this.RefreshPWMDisplayValues();
            }
        }

        public double A1_CCFM1
        {
            get { return this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A1, false); }
            set
            {
                // A refused entry is not written and no notification is raised; 0 is always
                // written.
                if (this.IsA1Valid(value))
                {
                    this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A1, value, false);
                }
            }
        }

        public double A2_CCFM1
        {
            get { return this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A2, false); }
            set
            {
                if (this.IsA2Valid(value))
                {
                    this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A2, value, false);
                }
            }
        }

        public double A3_CCFM1
        {
            get { return this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A3, false); }
            set
            {
                if (this.IsA3Valid(value))
                {
                    this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A3, value, false);
                }
            }
        }

        public double A4_CCFM1
        {
            get { return this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A4, false); }
            set
            {
                if (this.IsA4Valid(value))
                {
                    this.Model.UserMemory.DemandConstantAirflow(ConstantLetter.A4, value, false);
                }
            }
        }

        /// <summary>
        /// The CCFM2 constants have no range check: any value is written to user memory and the
        /// property notified.
        /// </summary>
        public double A0_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A0); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A0);
                this.OnPropertyChanged(() => this.A0_CCFM2);
            }
        }

        public double A1_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A1); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A1);
                this.OnPropertyChanged(() => this.A1_CCFM2);
            }
        }

        public double A2_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A2); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A2);
                this.OnPropertyChanged(() => this.A2_CCFM2);
            }
        }

        public double A3_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A3); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A3);
                this.OnPropertyChanged(() => this.A3_CCFM2);
            }
        }

        public double A4_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A4); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A4);
                this.OnPropertyChanged(() => this.A4_CCFM2);
            }
        }

        public double A5_CCFM2
        {
            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A5); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A5);
                this.OnPropertyChanged(() => this.A5_CCFM2);

            }
        }

        public double A6_CCFM2
        {

            get { return this.Model.UserMemory.GetAirflowConstant_CCFM2(ConstantLetter.A6); }
            set
            {
                this.Model.UserMemory.SetAirflowConstant_CCFM2(value, ConstantLetter.A6);
                this.OnPropertyChanged(() => this.A6_CCFM2);

            }
        }
        #endregion

        #endregion

        #region Validations

        private double ValidateOutPutBlinks(Double newValue)
        {
            // Both bounds are stored in English units and converted into the current DemandUnit so
            // they can be compared with the entry.
            var minValue = this.ConvertDemand(
                this.Model.MinMultAuxOutBlink, UnitsType.ENGLISH_UNITS,
                this.Model.DemandUnit);

            var maxValue = this.ConvertDemand(
                this.Model.MaxMultAuxOutBlink,
                UnitsType.ENGLISH_UNITS,
                this.Model.DemandUnit);

            // Values below the minimum are clamped to it after a dialog showing the minimum
            // rounded to one decimal.
            if (newValue < minValue)
            {
                this._interactivityService.MessageDialog(
                    string.Format(Common.CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMinimum,
                        Math.Round(minValue, 1).ToString(PCT_FORMAT)),
                    MESSAGES_TITLE);
                return minValue;
            }

            // Values above the maximum are clamped to it; the dialog shows the maximum rounded to
            // a whole number. Example: with a maximum of 10, entering 12 stores 10.
            if (newValue > maxValue)
            {
                this._interactivityService.MessageDialog(
                    string.Format(Common.CommonResource.Msg_AuxiliaryOutputBlinkMultiplierMaximum, Math.Round(maxValue).ToString(PCT_FORMAT)),
                    MESSAGES_TITLE);
                return maxValue;
            }

            return newValue;
        }

        #region EonC Constant Validations

        /// <summary>
        /// Zero is accepted without a range check; otherwise the entry must fall within A1_AF_MIN
        /// to A1_AF_MAX inclusive, for example 1.5 passes and 2.5 is refused.
        /// </summary>
        private bool IsA1Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < A1_AF_MIN || newValue > A1_AF_MAX)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_A1ValuesValidation, A1_AF_MIN, A1_AF_MAX),
                        MESSAGES_TITLE);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for A2 with bounds 0 to 1: 1.5 is refused, 0 and 0.5 pass; the dialog reuses
        /// the A1 message text with A2's bounds.
        /// </summary>
        private bool IsA2Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < A2_AF_MIN || newValue > A2_AF_MAX)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_A1ValuesValidation, A2_AF_MIN, A2_AF_MAX),
                        MESSAGES_TITLE);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for A3 with its own bounds; 0 passes even though it is below A3_AF_MIN.
        /// </summary>
        private bool IsA3Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < A3_AF_MIN || newValue > A3_AF_MAX)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_A1ValuesValidation, A3_AF_MIN, A3_AF_MAX),
                        MESSAGES_TITLE);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for A4 with bounds 0 to 2.
        /// </summary>
        private bool IsA4Valid(double newValue)
        {
            if (newValue != 0)
            {
                if (newValue < A4_AF_MIN || newValue > A4_AF_MAX)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(Common.CommonResource.Msg_A1ValuesValidation, A4_AF_MIN, A4_AF_MAX),
                        MESSAGES_TITLE);

                    return false;
                }
            }

            return true;
        }

        #endregion

        #endregion
    }
}
