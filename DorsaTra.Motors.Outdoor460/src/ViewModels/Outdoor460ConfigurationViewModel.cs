/*
 * Keeps the motor configuration screen and an Outdoor460ConfigurationModel in step: each selection
 * setter writes its choice into the model or its user memory and then triggers the dependent work.
 * The operating-mode setter rebuilds or empties the tap list and sets the panel flags.
 * Regulation-mode and horsepower changes rescale the taps and redraw the duty-cycle chart. Duty
 * cycles and demands are stored as 0-255 counts and shown as percent, torque units or rpm, and
 * inverted PWM swaps the ends of both axes. BindModel replays saved selections, and a
 * values-and-statistics event subscription re-reads the demand unit whenever the application
 * settings change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Modules.MotorProgram.Infrastructure.Events.Args;
using DorsaTra.Shared.Licensing;
using DorsaTra.Shared.Licensing.Interfaces;
using Prism.Interactivity.InteractionRequest;
using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.UIControls.Models;
using DorsaTra.Utilities.Miscellaneous;


namespace DorsaTra.Motors.Outdoor460.ViewModels
{
    /// <summary>
    /// Builds on ConfigurationViewModelBase, which supplies the _model, _metadataConfiguration and
    /// _selected* backing fields that this class casts and overrides, along with the base selection
    /// properties such as SelectedVoltage.
    /// </summary>
    public class Outdoor460ConfigurationViewModel : ConfigurationViewModelBase
    {
        readonly IApplicationSettingsServiceBase _applicationSettingsService;
        readonly ICommunicationService _communicationService;
        readonly IInteractivityService _interactivityService;
        readonly ISharedVariablesService _sharedVariablesService;
        public readonly ILicenseProvider LicenseProvider;
        /// <summary>
        /// Set only after the constructor has applied its initial selections. Until then
        /// RefreshPWMDisplayValues and the chart part of DemandUnitChanges do nothing, so the
        /// setters run during construction do not redraw a half-built chart.
        /// </summary>
        readonly bool _isInitialized;

        /// <summary>
        /// Relative margin used by the ordering checks, so two points must differ by more than 0.4%
        /// of the reference value. For example, with OnDutyCycle at 50 the minimum duty cycle must
        /// stay below 50 - 50 * 0.004 = 49.8.
        /// </summary>
        private const float DEMAND_EPSILON = 0.004f;
        private const string PCT_FORMAT = "0.0";
        private const string MESSAGES_TITLE = "ENR∙G∙RITER™ - Input Error";

        /// <summary>
        /// Floor for the discrete tap list. ConfigureMotorTaps pads the list up to this count, and
        /// OnCanRemoveTap allows removal only while the list holds more than this.
        /// </summary>
        private const double MINIMUM_TAPS_NUMBER = 5.0;

        private ICommand _openSettingsViewCommand;

        public ICommand OpenSettingsViewCommand
        {
            get
            {
                // Created lazily on first read and cached. It always returns true from CanExecute
                // and publishes an event that opens the settings view at the communication
                // section.
                return _openSettingsViewCommand ?? (_openSettingsViewCommand = new Command
                    (
                        () => _communicationService.PublishEvent<OpenSettingsViewEvent, OpenSettingsViewEventArgs>(new OpenSettingsViewEventArgs(SettingSection.Communication)),
                        () => true
                    ));
            }
            set { _openSettingsViewCommand = value; }
        }

        public Command FillDemandTapsCommand { get; set; }

        public Command AddTapCommand { get; set; }

        public Command RemoveTapCommand { get; set; }

        /// <summary>
        /// Builds a fresh configuration model from the current user memory and its discrete speed
        /// limit. UpdateModel then copies that model into Model, and the selections are re-read
        /// with false where the constructor passes true. Cancel is set on the args only after the
        /// model and selections have been refreshed.
        /// </summary>
        public override void UpdateByUserMemory(UserMemoryUpdatingEventArgs args)
        {
            var userMemory = Model.UserMemory;
            var maxDiscreteSpeeds = userMemory.MaxDiscreteSpeeds;
            var model = new Outdoor460ConfigurationModel(userMemory, maxDiscreteSpeeds);
            UpdateModel(model);
            SetSelectedItemsFromModel(Model, false);
            args.Cancel = true;
        }

        /// <summary>
        /// Drops the last tap from both Model and the MotorTaps collection, which must stay the
        /// same length. The tap's delays, slew rates, demand and direction are zeroed through its
        /// view model first, so whatever those setters write reaches the model while the tap still
        /// exists.
        /// </summary>
        void OnRemoveTap()
        {
            if (MotorTaps == null)
            {
                return;
            }

            MotorTaps[MotorTaps.Count - 1].OffDelay = 0;
            MotorTaps[MotorTaps.Count - 1].OnDelay = 0;
            MotorTaps[MotorTaps.Count - 1].OnSlewRate = 0;
            MotorTaps[MotorTaps.Count - 1].OffSlewRate = 0;
            MotorTaps[MotorTaps.Count - 1].DemandValue = 0;
            MotorTaps[MotorTaps.Count - 1].RotationDirectionValue = RotationDirection.Undefined;

            Model.RemoveTap();
            MotorTaps.RemoveAt(MotorTaps.Count - 1);

            // The true-then-false pulse raises two change notifications, so bound views reload the
            // tap grid even though the flag ends where it started.
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            // The tap count just changed, so both commands must re-query whether they can run.
            RemoveTapCommand.RaiseCanExecuteChanged();
            AddTapCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With 5 taps this returns false and with 6 it returns true. A null collection also
        /// returns true, and OnRemoveTap then returns at once without doing anything.
        /// </summary>
        bool OnCanRemoveTap()
        {
            if (MotorTaps == null || MotorTaps.Count > MINIMUM_TAPS_NUMBER)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Blocks adding once the collection reaches Model.MaxDiscreteSpeedsSupported. A null
        /// collection reports true, and OnAddTap ignores the call.
        /// </summary>
        bool OnCanAddTap()
        {
            if (MotorTaps != null && MotorTaps.Count >= (int)Model.MaxDiscreteSpeedsSupported)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends a blank tap to the model and wraps it in a view model numbered Count + 1, so
        /// numbers start at 1. SelectedInputType and SelectedHorsepower must already be set, because
        /// both are dereferenced here.
        /// </summary>
        void OnAddTap()
        {
            if (MotorTaps == null)
            {
                return;
            }

            var tap = new MotorTapViewModel(Model.AddTap(0, 0, 0, RotationDirection.Undefined, 1, 1),
                MotorTaps.Count + 1, (int) _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id, Model.UserMemory, SelectedHorsepower.Max);

            MotorTaps.Add(tap);

            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            // Null-conditional because the constructor's ConfigureMotorTaps path calls this method
            // before AddTapCommand and RemoveTapCommand are created.
            RemoveTapCommand?.RaiseCanExecuteChanged();
            AddTapCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The order matters: the FeedbackPreset getter maps entries 0 to 2 to fixed P/I/D triples,
        /// and the last entry, Custom, is the fallback for any other combination.
        /// </summary>
        public string[] FeedbackPresetList { get; } = new[]
        {
            "Normal loads, standard response",
            "Light loads, slow response",
            "Heavier loads, fast response",
            "Custom"
        };

        /// <summary>
        /// The steps run in a set order. The settings and license services are validated, then the
        /// metadata is loaded, because SetDefaultItemsFromMetadata reads it. Next the selections
        /// are applied, _isInitialized is set, the commands are created, and only then are the
        /// communication and interactivity services stored. Selection code that runs during
        /// construction therefore cannot rely on those two services.
        /// </summary>
        public Outdoor460ConfigurationViewModel(IConfigurationBusinessLogic configurationBusinessLogic,
            Outdoor460ConfigurationModel configurationModel, IInteractivityService interactivityService,
            ICommunicationService communicationService, IApplicationSettingsServiceBase applicationSettingsService,
            ILicenseProvider licenseProvider, bool isEditMode = false, bool loadFromModel = false) :
            base(configurationModel, isEditMode)
        {
            if (configurationBusinessLogic == null)
                throw new ArgumentNullException(nameof(configurationBusinessLogic));
            if (applicationSettingsService == null)
                throw new ArgumentNullException(nameof(applicationSettingsService));

            _applicationSettingsService = applicationSettingsService;

            if (licenseProvider == null)
            {
                throw new ArgumentNullException(nameof(licenseProvider));
            }
            LicenseProvider = licenseProvider;

            // The business logic must return an Outdoor460MetadataConfiguration; any other type
            // fails here with an InvalidCastException.
            MetadataConfigurations = (Outdoor460MetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();

            // Resolved through the global service locator rather than injected. FillDemandTaps
            // reads its TapValues.
            _sharedVariablesService = ServiceLocator.Current.GetInstance<ISharedVariablesService>();

            // An existing or loaded model has its selections replayed from the model. Otherwise
            // the defaults come from metadata, and the tap list is built afterwards from the
            // model's taps.
            if (loadFromModel || isEditMode)
            {
                SetSelectedItemsFromModel(Model, true);
            }
            else
            {
                SetConfigurationDefaultValues();
                ConfigureMotorTaps(Model);
            }

            _isInitialized = true;
            AddTapCommand = new Command(OnAddTap, OnCanAddTap);
            RemoveTapCommand = new Command(OnRemoveTap, OnCanRemoveTap);

            FillDemandTapsCommand = new Command(FillDemandTaps);

            _communicationService = communicationService;
            // Removing this handler before adding it keeps a single registration of
            // DemandUnitChanges for this instance.
            _communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs
            >(DemandUnitChanges);
            _communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>
                (DemandUnitChanges);

            _interactivityService = interactivityService;
            // The null check comes after the selection setters have already run, so construction
            // has used no dialog by this point.
            _interactivityService = interactivityService ??
                                    throw new ArgumentNullException(nameof(interactivityService));

            // Runs once the tap list exists so that a 0-10V input type disables the affected taps
            // from the start.
            MaintainTapsUIBasedOnInputVoltage();
            Model.ResetUserMemoryGuid();
        }

        /// <summary>
        /// Chooses the title from Is142RII460 alone, so it tracks whichever flag UpdateSelectedMode
        /// set last.
        /// </summary>
        public virtual string MotorTypeTitle => Is142RII460 ? "142R II 460" : "EonK 460";

        public Outdoor460ConfigurationModel Model
        {
            // The as-cast yields null if the base holds a different model type, and callers here
            // dereference Model without checking.
            get { return _model as Outdoor460ConfigurationModel; }
            set { SetProperty(ref _model, value); }
        }

        public Outdoor460MetadataConfiguration MetadataConfigurations
        {
            get { return _metadataConfiguration as Outdoor460MetadataConfiguration; }
            set { SetProperty(ref _metadataConfiguration, value); }
        }

        private bool _is142RII460;

        public bool Is142RII460
        {
            get { return _is142RII460; }
            set
            {
                // MotorTypeTitle and LimitSpeedVisible are both computed from this flag, so their
                // change is raised by hand.
                SetProperty(ref _is142RII460, value);
                OnPropertyChanged("MotorTypeTitle");
                OnPropertyChanged("LimitSpeedVisible");
            }
        }

        private bool _isEonK460;

        public bool IsEonk460
        {
            get { return _isEonK460; }
            set
            {
                SetProperty(ref _isEonK460, value);
                OnPropertyChanged("MotorTypeTitle");
                OnPropertyChanged("LimitSpeedVisible");
            }
        }

        /// <summary>
        /// The dropdown sources for the tap grid columns come straight from metadata and are read
        /// on every access.
        /// </summary>
        public IList<int> OffDelaySource => MetadataConfigurations.OffDelaysSource;

        public IList<int> OnDelaySource => MetadataConfigurations.OnDelaysSource;

        public IList<int> OnSlewRateSource => MetadataConfigurations.OnSlewRatesSource;

        public IList<int> OffSlewRateSource => MetadataConfigurations.OffSlewRatesSource;

        public IList<RotationDirection> RotationDirectionSource => MetadataConfigurations.RotationsDirectionsSource;

        /// <summary>
        /// The base setter must run first because UpdateSelectedMode reads _selectedMode. A mode
        /// whose Id is 0 first re-reads the demand unit from the application settings.
        /// </summary>
        public override IdValueText SelectedMode
        {
            get => base.SelectedMode;
            set
            {
                base.SelectedMode = value;
                if (value.Id == 0)
                {
                    SetDemandUnitFromApplicationSettings();
                }

                Model.OpMode = (OperatingMode)value.Id;

                UpdateSelectedMode();
            }
        }

        private IdValueText _selectedInputType;

        public IdValueText SelectedInputType
        {
            get { return _selectedInputType; }

            set
            {
                // A null value would throw when its Id is read. The model is updated even when no
                // tap list exists yet.
                SetProperty(ref _selectedInputType, value);
                Model.InputType = (ControlVoltage)_selectedInputType.Id;

                if(MotorTaps == null)
                {
                    return;
                }

                // The voltage is pushed into the collection before
                // MaintainTapsUIBasedOnInputVoltage, which reads it back to decide which taps to
                // disable. That method only disables taps and never re-enables them.
                MotorTaps.VoltageInputType = (ControlVoltage)_selectedInputType.Id;

                MaintainTapsUIBasedOnInputVoltage();
            }
        }

        private IdValueText _selectedOutputMode;

        public IdValueText SelectedOutputMode
        {
            get { return _selectedOutputMode; }
            set
            {
                SetProperty(ref _selectedOutputMode, value);
                Model.OutputMode = (OutputMode)_selectedOutputMode.Id;
            }
        }

        /// <summary>
        /// Writes the horsepower to the model, then sets the tap demand ceiling. Speed uses a
        /// fixed 1200, and every other mode uses the Max of the chosen horsepower range. The PWM
        /// demand values and chart are then refreshed for the new range.
        /// </summary>
        public override HorsepowerRange SelectedHorsepower
        {
            get { return _selectedHorsepower; }
            set
            {
                SetProperty(ref _selectedHorsepower, value);
                Model.HP = (HorsePower)_selectedHorsepower.Id;

                if (MotorTaps == null)
                {
                    return;
                }

                if (Model.UserMemory?.RegMode == RegulationMode.Speed)
                {
                    MotorTaps.MaxTorque = 1200;
                }
                else
                {
                    MotorTaps.MaxTorque = value.Max;
                }

                RefreshPWMDisplayValues();
            }
        }

        /// <summary>
        /// Model.RegMode is written before the unit refresh and the axis label are worked out,
        /// because both read it from the model.
        /// </summary>
        public override IdValueText SelectedRegulationMode
        {
            get => _selectedRegulationMode;
            set
            {
                SetProperty(ref _selectedRegulationMode, value);
                Model.RegMode = (RegulationMode) _selectedRegulationMode.Id;
                OnPropertyChanged(() => VerticalAxisLabel);
                RegulationModeUnitChanged();
                GetVerticalAxisLabelBasedOnDemandUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
        }

        private IdValueText _selectedBrakingEnabled;

        public IdValueText SelectedBrakingEnabled
        {
            get { return _selectedBrakingEnabled; }
            set
            {
                SetProperty(ref _selectedBrakingEnabled, value);
                // The metadata item's Value string is stored in the model as it is. BindModel
                // later matches it back case-insensitively.
                Model.BrakingEnabled = _selectedBrakingEnabled.Value;
            }
        }

        private IdValueText _enduraEmulationEnabled;

        public IdValueText SelectedEnduraEmulationEnabled
        {
            get { return _enduraEmulationEnabled; }
            set
            {
                SetProperty(ref _enduraEmulationEnabled, value);
                // Like braking, the emulation choice is stored as the item's Value string.
                Model.SerializedEnduraEmulation = _enduraEmulationEnabled.Value;
            }
        }

        private IdValueText _selectedLowSpeedLimit;

        public IdValueText SelectedLowSpeedLimit
        {
            get { return _selectedLowSpeedLimit; }
            set
            {
                SetProperty(ref _selectedLowSpeedLimit, value);
                Model.LowSpeedLimit = _selectedLowSpeedLimit.Value;
            }
        }

        private bool _selectedMotorOffAtZeroDC;

        /// <summary>
        /// The flag is stored in the model as bool.ToString(), which gives "True" or "False".
        /// BindModel matches that text against metadata and turns it back into a bool with
        /// bool.Parse.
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
        /// A regulation mode with Id 2 uses the speed-unit description. All other modes map
        /// Model.DemandUnit to a torque unit and use its description.
        /// </summary>
        public string DemandUnitDescription
        {
            get
            {
                if (SelectedRegulationMode.Id == 2)
                {
                    return EnumUtils<SpeedDemandUnits>.GetDescription(ConvertUserMemoryUnitToSpeedDemandUnit(Model.DemandUnit));
                }

                return EnumUtils<TorqueDemandUnits>.GetDescription(ConvertUserMemoryUnitToTorqueDemandUnit(Model.DemandUnit));
            }
        }

        public string DutyCycleUnitDescription => "Duty Factor (%)";

        /// <summary>
        /// The rescue demand is stored as a 0-255 count. In OpenLoop the count scales
        /// AirflowDemandMax and is shown in airflow units. In Speed it is shown in rpm through
        /// the speed factor. Otherwise it is count * 100 / 255 percent, converted to the torque
        /// display unit, so 255 shows as 100%.
        /// </summary>
        public double RescueModeDemand
        {
            get
            {
                if (Model.RegMode == RegulationMode.OpenLoop)
                {
                    return ConvertDemand(Model.UserMemory.RescueModeDemand * Model.UserMemory.AirflowDemandMax / 255, UnitsType.FractionalDemand,
                        _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
                }

                if (Model.RegMode == RegulationMode.Speed)
                {
                    return Model.UserMemory.SpeedInRPM(Model.UserMemory.RescueModeDemand, Model.UserMemory.DemandSpeedFactor);
                }

                return ConvertDemand(Model.UserMemory.RescueModeDemand * 100.0 / 255, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
            // Values above the mode's ceiling raise a dialog, and the property is re-raised so the
            // bound editor shows the stored value again. In Speed the ceiling is the rpm of
            // count 255, and the converted count is clamped to 255. In OpenLoop the ceiling is
            // AirflowDemandMax in airflow display units, and the value is that fraction of 255.
            // Otherwise the ceiling is full output torque in display units, and the value goes to
            // percent and then to a count. For example, 50% gives 127.5, which Math.Round turns
            // into 128.
            set
            {
                double maximumDemand = 0;
                if (Model.RegMode == RegulationMode.Speed)
                {
                    maximumDemand = Model.UserMemory.SpeedInRPM(255, Model.UserMemory.DemandSpeedFactor);
                    if (value > maximumDemand)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }

                    var demandValue = Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);
                    Model.UserMemory.RescueModeDemand = (short)(demandValue > 255 ? 255 : demandValue);
                }
                else if (Model.RegMode == RegulationMode.OpenLoop)
                {
                    maximumDemand = ConvertDemand(Model.UserMemory.AirflowDemandMax, UnitsType.FractionalDemand, _applicationSettingsService.ValuesAndStatistics.AirFlowDemandUnits);
                    if (value > maximumDemand)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }
                    Model.UserMemory.RescueModeDemand = (short)Math.Round(value * 255 / maximumDemand);
                }
                else
                {
                    maximumDemand = ConvertDemand(Model.UserMemory.GetFullOutputTorque(), UnitsType.FractionalDemand, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
                    if (value > maximumDemand)
                    {
                        _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                        OnPropertyChanged(() => RescueModeDemand);
                        return;
                    }
                    Model.UserMemory.RescueModeDemand = (short)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,  UnitsType.Percent) * 255 / 100);
                }
                OnPropertyChanged(() => RescueModeDemand);
            }
        }

        public string OffDutyCycle
        {
            get
            {
                // Non-inverted PWM runs the motor above the off point, so the label reads "<" plus
                // the minimum duty cycle. Inverted PWM reads ">". The format 0.## shows 10.196 as
                // "10.2".
                if (!InvertedPWM)
                {
                    return "<" + MinimumDutyCycle.ToString("0.##");
                }

                return ">" + MinimumDutyCycle.ToString("0.##");
            }
        }

        /// <summary>
        /// Converts the stored off count to a percentage and mirrors it when PWM is inverted. A
        /// count of 25 shows 9.8% normally and 90.2% inverted.
        /// </summary>
        public double MinimumDutyCycle
        {
            get
            {
                if (!InvertedPWM)
                {
                    return Model.VariableSpeedOff * 100.0 / 255.0;
                }

                return (255 - Model.VariableSpeedOff) * 100.0 / 255.0;
            }
            set
            {
                // The displayed percentage is flipped back to the stored scale before it is
                // checked and saved, undoing the getter's mirroring.
                if (InvertedPWM)
                {
                    value = 100 - value;
                }

                if (value < 0)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MinDutyCycleMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MinimumDutyCycle);
                    return;
                }

                // The off point must sit below the on point by more than the epsilon margin. With
                // OnDutyCycle at 20, anything at or above 19.92 is rejected.
                var onDutyCycle = InvertedPWM ? 100 - OnDutyCycle : OnDutyCycle;
                if (value >= (onDutyCycle - onDutyCycle * DEMAND_EPSILON))
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MinimumDutyCycle);
                    return;
                }

                // Percent back to a count, rounded. For example, 10% gives 25.5, which Math.Round
                // (round half to even) turns into 26.
                Model.VariableSpeedOff = (short)Math.Round(value / 100.0 * 255.0);

                // The off point moves the start of the demand line, so the minimum and on demands,
                // the off label and the chart all depend on it.
                OnPropertyChanged(() => MinimumDutyCycle);
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => OnDemand);
                OnPropertyChanged(() => OffDutyCycle);
                DrawChart();
            }
        }

        /// <summary>
        /// Stores the turn-on point as a 0-255 count, with the same mirroring as MinimumDutyCycle
        /// when PWM is inverted.
        /// </summary>
        public double OnDutyCycle
        {
            get
            {
                if (!InvertedPWM)
                {
                    return Model.VariableSpeedOn * 100.0 / 255.0;
                }

                return (255 - Model.VariableSpeedOn) * 100.0 / 255.0;
            }
            set
            {
                if (InvertedPWM)
                {
                    value = 100 - value;
                }

                // There are two checks for each polarity. Without inversion the on point must be
                // below 100 minus the margin (99.6) and above the off point plus the margin. With
                // inversion, MaximumDutyCycle is 0, so the first inverted check rejects only
                // values below 0, and the last check compares against the off point in the other
                // direction.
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

                // Percent to count, rounded. For example, 60% gives exactly 153.
                Model.VariableSpeedOn = (short)Math.Round(value * 255.0 / 100.0);

                OnPropertyChanged(() => OnDutyCycle);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }

        /// <summary>
        /// The far end of the chart's duty-cycle axis: 100 normally, 0 when inverted, so the active
        /// curve runs toward 0% under inverted PWM.
        /// </summary>
        public double MaximumDutyCycle => InvertedPWM ? 0 : 100;

        private double _minVertical;

        public double MinVertical
        {
            get
            {
                return _minVertical;
            }
            set
            {
                SetProperty(ref _minVertical, value);
            }
        }

        private double _maxVertical;

        public double MaxVertical
        {
            get
            {
                return _maxVertical;
            }
            set
            {
                SetProperty(ref _maxVertical, value);
            }
        }

        private string _horizontalAxisLabel;

        public string HorizontalAxisLabel
        {
            get => _horizontalAxisLabel;
            set => SetProperty(ref _horizontalAxisLabel, value);
        }

        private string _verticalAxisLabel;

        public string VerticalAxisLabel
        {
            get => _verticalAxisLabel;
            set => SetProperty(ref _verticalAxisLabel, value);
        }

        /// <summary>
        /// UpdateSelectedMode writes this flag and the mode and visibility flags below as a group
        /// to choose which panels the view shows. The tab flags are only ever set to true here.
        /// </summary>
        private bool _isAutoswitchSelected;

        public bool IsAutoswitchSelected
        {
            get => _isAutoswitchSelected;
            set => SetProperty(ref _isAutoswitchSelected, value);
        }

        private bool _isDiscreteSpeedSelected;

        public bool IsDiscreteSpeedSelected
        {
            get => _isDiscreteSpeedSelected;
            set => SetProperty(ref _isDiscreteSpeedSelected, value);
        }

        private bool _isPwmSelected;

        public bool IsPwmSelected
        {
            get => _isPwmSelected;
            set => SetProperty(ref _isPwmSelected, value);
        }

        private bool _isPwm_0_10vSelected;

        public bool IsPwm_0_10vSelected
        {
            get => _isPwm_0_10vSelected;
            set => SetProperty(ref _isPwm_0_10vSelected, value);
        }

        private bool _isSerialSelected;

        public bool IsSerialSelected
        {
            get => _isSerialSelected;
            set => SetProperty(ref _isSerialSelected, value);
        }

        private bool _isNoRunSelected;

        public bool IsNoRunSelected
        {
            get => _isNoRunSelected;
            set => SetProperty(ref _isNoRunSelected, value);
        }

        private bool _isDiscreteTabSelected;

        public bool IsDiscreteTabSelected
        {
            get => _isDiscreteTabSelected;
            set => SetProperty(ref _isDiscreteTabSelected, value);
        }

        private bool _isPwmTabSelected;

        public bool IsPwmTabSelected
        {
            get => _isPwmTabSelected;
            set => SetProperty(ref _isPwmTabSelected, value);
        }

        private bool _is0_10VTabSelected;

        public bool Is0_10VTabSelected
        {
            get => _is0_10VTabSelected;
            set => SetProperty(ref _is0_10VTabSelected, value);
        }

        private bool _isMultipliersTabSelected;

        public bool IsMultipliersTabSelected
        {
            get => _isMultipliersTabSelected;
            set => SetProperty(ref _isMultipliersTabSelected, value);
        }

        private bool _isPwmRotationDirectionVisible;

        public bool IsPwmRotationDirectionVisible
        {
            get => _isPwmRotationDirectionVisible;
            set => SetProperty(ref _isPwmRotationDirectionVisible, value);
        }

        private bool _isBrakingEnabledVisible;

        public bool IsBrakingEnabledVisible
        {
            get => _isBrakingEnabledVisible;
            set => SetProperty(ref _isBrakingEnabledVisible, value);
        }

        private bool _isMultipliersScreenActive;

        public bool IsMultipliersScreenActive
        {
            get => _isMultipliersScreenActive;
            set => SetProperty(ref _isMultipliersScreenActive, value);
        }

        public override IdValueText SelectedDirectionOfRotation
        {
            get => _selectedDirectionOfRotation;
            set
            {
                // The Value backing field is written directly, with no setter of its own, so its
                // change notification is raised by hand.
                SetProperty(ref _selectedDirectionOfRotation, value);
                Model.DirectionOfRotation = (RotationDirection)_selectedDirectionOfRotation.Id;
                _selectedDirectionOfRotationValue = SelectedDirectionOfRotation?.Value;
                OnPropertyChanged("SelectedDirectionOfRotationValue");
            }
        }

        string _motorImage;

        public string MotorImage
        {
            get { return _motorImage; }
            set
            {
                SetProperty(ref _motorImage, value);
            }
        }

        bool _motorImageVisibility;

        public bool MotorImageVisibility
        {
            get { return _motorImageVisibility; }
            set
            {
                SetProperty(ref _motorImageVisibility, value);
            }
        }

        /// <summary>
        /// Shown only when the license allows the lower speed limit for the current product type
        /// and the no-run mode is not selected. UpdateSelectedMode raises it after changing
        /// IsNoRunSelected.
        /// </summary>
        public virtual bool LimitSpeedVisible =>
            LicenseProvider.IsLowerSpeedSupported(Is142RII460 ? ProductTypes.R142IIS460 : ProductTypes.EonK460) &&
            IsNoRunSelected == false;

        /// <summary>
        /// The order the view is displayed on the motor's program screen.
        /// Motor Configuration view is always going to be the first view therefore -1
        /// is returned
        /// </summary>
        public override float OrderIndex => -1;

        MotorTapsViewModel _motorTaps;

        /// <summary>
        /// Replaced wholesale by ConfigureMotorTaps. Every tap handler checks it for null because
        /// several modes run without a tap list.
        /// </summary>
        public MotorTapsViewModel MotorTaps
        {
            get { return _motorTaps; }
            set
            {
                SetProperty(ref _motorTaps, value);
            }
        }

        private bool _refreshMotorTaps;
        /// <summary>
        /// Used as a pulse rather than a state: tap handlers set it to true and then false, and
        /// bound views reload the taps on each change notification. BindModel ends the pulse on
        /// true instead.
        /// </summary>
        public bool RefreshMotorTaps
        {
            get => _refreshMotorTaps;
            set => SetProperty(ref _refreshMotorTaps, value);
        }

        /// <summary>
        /// Falls back to an empty string when the resource lookup returns null.
        /// </summary>
        public virtual string ProgramEditExpander => Resources.ConfigurationExpanderHeader ?? "";

        public double DemandMaximumValue => Model.DemandMaximumValue;

        private double _offDemand;
        public double OffDemand
        {
            get => _offDemand;
            // Stored rounded to one decimal, so 12.345 becomes 12.3.
            set => SetProperty(ref _offDemand, Math.Round(value, 1));
        }

        public double OnDemand
        {
            // With OnDemandInterpolation set, the on demand equals the minimum demand. Otherwise
            // UserMemory.GetIntersection evaluates the line from (MinimumDutyCycle, MinimumDemand)
            // to (MaximumDutyCycle, MaximumDemand) at OnDutyCycle.
            get => OnDemandInterpolation ? MinimumDemand : UserMemory.GetIntersection(MinimumDutyCycle, MinimumDemand, MaximumDutyCycle, MaximumDemand, OnDutyCycle);
        }

        public double MinimumDemand
        {
            // Inverted PWM swaps which stored demand appears as the minimum, matching the swapped
            // duty-cycle ends.
            get => !InvertedPWM ? GetVspdMinDemand() : GetVspdMaxDemand();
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

                // The change is raised even when the Set call rejects the value, so the editor
                // re-reads the model and shows the unchanged value again.
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }

        public double MaximumDemand
        {
            // The mirror of MinimumDemand: inverted PWM shows the stored minimum demand as the
            // maximum.
            get => !InvertedPWM ? GetVspdMaxDemand() : GetVspdMinDemand();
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

        /// <summary>
        /// Shows the stored minimum count as rpm in Speed. Otherwise it becomes count * 100 /
        /// 255 percent converted to the torque display unit, so 255 shows as 100%.
        /// </summary>
        private double GetVspdMinDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                return Model.UserMemory.SpeedInRPM(Model.VariableSpeedMinDemand, Model.UserMemory.DemandSpeedFactor);
            }

            return ConvertDemand(Model.VariableSpeedMinDemand * 100.0 / 255, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        private void SetVspdMinDemand(double value)
        {
            // Without inversion, the minimum must stay below MaximumDemand minus 0.4%. A rejected
            // value leaves the model unchanged and shows a dialog.
            if (!InvertedPWM && value > MaximumDemand - MaximumDemand * DEMAND_EPSILON)
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }

            if (Model.RegMode == RegulationMode.Speed)
            {
                // Convert demand from rpm to byte (0-255 counts)
                Model.VariableSpeedMinDemand = (byte)Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);
                return;
            }
            // Display unit to percent to count, rounded. For example, 40% gives exactly 102.
            Model.VariableSpeedMinDemand = (byte)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,  UnitsType.Percent) * 255 / 100);
        }

        private double GetVspdMaxDemand()
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                // Reading has a side effect here: a stored Speed count above the motor's
                // maximum speed is rewritten from GetMaxSpeed before the value is returned, so
                // reading MaximumDemand can change the model.
                if (Model.UserMemory.SpeedInRPM(Model.VariableSpeedMaxDemand, Model.UserMemory.DemandSpeedFactor) > Model.UserMemory.GetMaxSpeed())
                {
                    Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte((int)Model.UserMemory.GetMaxSpeed(), Model.UserMemory.DemandSpeedFactor);
                }

                return Model.UserMemory.SpeedInRPM(Model.VariableSpeedMaxDemand, Model.UserMemory.DemandSpeedFactor);
            }

            return ConvertDemand(Model.VariableSpeedMaxDemand * 100.0 / 255, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// Each cap depends on the mode. Speed is capped at GetMaxSpeed in rpm. Other modes
        /// are capped at 100% expressed in the torque display unit and rounded to two decimals.
        /// Values above the cap raise a dialog, and the property is re-raised so the editor
        /// reverts.
        /// </summary>
        private void SetVspdMaxDemand(double value)
        {
            double maximumDemand = 0;

            if (InvertedPWM && value > MaximumDemand - MaximumDemand * DEMAND_EPSILON)
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }

            if (Model.RegMode == RegulationMode.Speed)
            {
                maximumDemand = Model.UserMemory.GetMaxSpeed();
                if (value > maximumDemand)
                {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MaximumDemand);
                    return;
                }

                // Convert demand from rpm to byte (0-255 counts)
                Model.VariableSpeedMaxDemand = (byte)Model.UserMemory.SpeedInByte((int)value, Model.UserMemory.DemandSpeedFactor);
            }
            else
            {
                // Rounding the cap to two decimals keeps a typed value equal to the displayed
                // maximum from failing on floating-point residue.
                maximumDemand = Math.Round(ConvertDemand(100, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits), 2);
                if (value > maximumDemand)
                {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                    OnPropertyChanged(() => MaximumDemand);
                    return;
                }

                Model.VariableSpeedMaxDemand = (byte)Math.Round(ConvertDemand(value, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits, UnitsType.Percent) * 255 / 100);
            }
        }

        /// <summary>
        /// The polarity lives in user memory, and every duty-cycle and demand getter reads it, so
        /// all of them plus the chart are refreshed after a change.
        /// </summary>
        public bool InvertedPWM
        {
            get => Model.UserMemory.InvertedPWM;
            set
            {
                Model.UserMemory.InvertedPWM = value;

                if (value)
                {
                    // Switching to inverted goes through the RescueModeDemand setter, so the
                    // stored rescue count becomes 0.
                    RescueModeDemand = 0;
                }

                if (!value)
                {
                    // Switching back to normal polarity clears the motor-off-at-zero option
                    // through its setter, which also updates the model.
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

        /// <summary>
        /// Accepts only 0 to 255. Out-of-range input is dropped without a message, but the change
        /// is still raised so the bound editor shows the model value again.
        /// </summary>
        public short FeedbackCoefficientP
        {
            get => Model.Kp;
            set
            {
                if (value >= 0 && value <= 255)
                {
                    Model.Kp = value;
                }
                OnPropertyChanged(() => FeedbackCoefficientP);
            }
        }

        public short FeedbackCoefficientI
        {
            get => Model.Ki;
            set
            {
                if (value >= 0 && value <= 255)
                {
                    Model.Ki = value;
                }

                OnPropertyChanged(() => FeedbackCoefficientI);
            }
        }

        public short FeedbackCoefficientD
        {
            get => Model.Kd;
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
        /// The preset is derived from the current coefficients rather than stored, so it always
        /// names the preset whose P/I/D triple matches and otherwise shows Custom.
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
            // A named preset writes its triple through the validated coefficient setters. Any
            // other string, such as Custom, keeps the coefficients and turns on IsCustomFeedback
            // so they can be edited.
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

        private bool _isCustomFeedback;
        public bool IsCustomFeedback
        {
            get => _isCustomFeedback;
            set => SetProperty(ref _isCustomFeedback, value);
        }

        private string _verticalAxisTitle;
        public string VerticalAxisTitle
        {
            get => _verticalAxisTitle;
            set => SetProperty(ref _verticalAxisTitle, value);
        }

        private int _verticalAxisMin;
        public int VerticalAxisMin
        {
            get => _verticalAxisMin;
            set => SetProperty(ref _verticalAxisMin, value);
        }

        private int _verticalAxisMax;
        public int VerticalAxisMax
        {
            get => _verticalAxisMax;
            set => SetProperty(ref _verticalAxisMax, value);
        }

        private string _horizontalAxisTitle;
        public string HorizontalAxisTitle
        {
            get => _horizontalAxisTitle;
            set => SetProperty(ref _horizontalAxisTitle, value);
        }

        private int _horizontalAxisMin;
        public int HorizontalAxisMin
        {
            get => _horizontalAxisMin;
            set => SetProperty(ref _horizontalAxisMin, value);
        }

        private int _horizontalAxisMax;
        public int HorizontalAxisMax
        {
            get => _horizontalAxisMax;
            set => SetProperty(ref _horizontalAxisMax, value);
        }

        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        /// <summary>
        /// Holds the "on" segment of the chart. DrawChart replaces this collection, together with
        /// the off series below, each time it runs.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
        {
            get => _analysisDataChartSource;
            set => SetProperty(ref _analysisDataChartSource, value);
        }

        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;
        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
        {
            get => _analysisDataChartOffSource;
            set => SetProperty(ref _analysisDataChartOffSource, value);
        }

        /// <summary>
        /// Switching interpolation changes how OnDemand is computed, so that value and the chart
        /// are refreshed.
        /// </summary>
        public bool OnDemandInterpolation
        {
            get { return Model.OnDemandInterpolation; }
            set
            {
                Model.OnDemandInterpolation = value;
                OnPropertyChanged(() => OnDemandInterpolation);
                OnPropertyChanged(() => OnDemand);
                DrawChart();
            }
        }

        public InteractionRequest<Notification> OpenAdjustmentPopupRequest { get; }
        #region Methods

        /// <summary>
        /// Picks the item flagged Selected from each metadata list. First throws if none is
        /// flagged, and any failure is rethrown as CorruptedMetadataException. SelectedMode is
        /// applied last because its setter can rebuild the taps, which reads the input type
        /// and horsepower set above.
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
            catch (Exception exception)
            {
                throw new CorruptedMetadataException("Corrupted metadata", exception);
            }
        }

        /// <summary>
        /// The argument must be an Outdoor460ConfigurationModel; after the as-cast any other type
        /// is null and the first copy throws. The tap list is taken by reference, not copied item
        /// by item.
        /// </summary>
        protected override void UpdateModel(ProgramConfigurationModel model)
        {
            base.UpdateModel(model);
            var outdoorConfigModel = model as Outdoor460ConfigurationModel;

            Model.BrakingEnabled = outdoorConfigModel.BrakingEnabled;
            Model.InputType = outdoorConfigModel.InputType;
            Model.LowSpeedLimit = outdoorConfigModel.LowSpeedLimit;
            Model.Taps = outdoorConfigModel.Taps;
        }

        /// <summary>
        /// When given another model, its taps are copied into the current Model.Taps list, which
        /// keeps that list instance. The view model wraps Model.Taps and takes its tap limit from
        /// the argument model. The list is then padded to the minimum: 3 existing taps run the loop
        /// for i = 4 and 5, adding two blank taps.
        /// </summary>
        private void ConfigureMotorTaps(Outdoor460ConfigurationModel model)
        {
            if (Model != model)
            {
                Model.Taps.Clear();
                foreach (var tap in model.Taps)
                {
                    Model.Taps.Add(tap);
                }
            }


            MotorTaps = new MotorTapsViewModel(Model.Taps, Model.Taps.Count,
                (int) _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                (ControlVoltage)SelectedInputType.Id, SelectedHorsepower.Max,
                (int)model.MaxDiscreteSpeedsSupported, Model.UserMemory);

            for (var i = Model.Taps.Count + 1; i <= MINIMUM_TAPS_NUMBER; i++)
            {
                OnAddTap();
            }

            // The taps were rebuilt, so views are told to reload and both commands re-query the
            // new count.
            RefreshMotorTaps = true;
            RefreshMotorTaps = false;
            AddTapCommand?.RaiseCanExecuteChanged();
            RemoveTapCommand?.RaiseCanExecuteChanged();

            // The horizontal axis label is set to the off-delay title, and the vertical label is
            // chosen from the current regulation mode and torque unit.
            HorizontalAxisLabel = Resources.OffDelayAxisTitle;
            GetVerticalAxisLabelBasedOnDemandUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        private void SetDemandUnitFromApplicationSettings()
        {
            // Skipped until a regulation mode has been chosen, as happens when the mode setter
            // fires early in construction.
            if (SelectedRegulationMode is null)
            {
                return;
            }

            Model.DemandUnit = ConvertTorqueDemandUnitToUserMemoryUnit(_applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        public void SetConfigurationDefaultValues()
        {
            // Metadata defaults first, so the PWM values, axes and chart are computed from the
            // chosen selections.
            SetDefaultItemsFromMetadata();
            SetPwmSignalValues();
            SetChartAxis();
            DrawChart();
        }

        /// <summary>
        /// Re-reads the demand unit and resets the tap ceiling: 1200 in Speed, otherwise the
        /// horsepower range maximum. PWM and mixed modes refresh the PWM values. Every mode except
        /// PWM tells the tap list whether the regulation mode has Id 2.
        /// </summary>
        public void RegulationModeUnitChanged()
        {
            SetDemandUnitFromApplicationSettings();
            OnPropertyChanged(() => DemandUnitDescription);
            if (MotorTaps != null)
            {
                if (Model?.UserMemory?.RegMode == RegulationMode.Speed)
                {
                    MotorTaps.MaxTorque = 1200;
                }
                else
                {
                    MotorTaps.MaxTorque = SelectedHorsepower.Max;
                }
            }

            if (Model.OpMode == OperatingMode.PWM)
            {
                RefreshPWMDisplayValues();
            }
            else if (Model.OpMode == OperatingMode.MixedMode)
            {
                RefreshPWMDisplayValues();
                if (MotorTaps != null)
                {
                    MotorTaps.RegulationModeChanged = (SelectedRegulationMode.Id == 2);
                }
            }
            else
            {
                if (MotorTaps != null)
                {
                    MotorTaps.RegulationModeChanged = (SelectedRegulationMode.Id == 2);
                }
            }
        }

        /// <summary>
        /// Under a 0-10V input the indexes are zero-based. With five or fewer taps the third and
        /// fifth taps are disabled. With more, the third, sixth, eighth and ninth are disabled.
        /// </summary>
        private void MaintainTapsUIBasedOnInputVoltage()
        {
            if (MotorTaps == null)
            {
                return;
            }

            if (MotorTaps.VoltageInputType == ControlVoltage.V0_10 && MotorTaps.Count > 0)
            {
                MotorTaps[2].IsEnabled = false;

                if (Model.Taps.Count <= 5)
                {
                    MotorTaps[4].IsEnabled = false;

                }
                else
                {
                    MotorTaps[5].IsEnabled = false;
                    if (MotorTaps.Count > 7)
                    {
                        MotorTaps[7].IsEnabled = false;
                    }
                    if (MotorTaps.Count > 8)
                    {
                        MotorTaps[8].IsEnabled = false;
                    }
                }
            }
        }

        private void RefreshPWMDisplayValues()
        {
            // Does nothing until the constructor finishes, so setters run during construction do
            // not redraw.
            if (_isInitialized)
            {
                OnPropertyChanged(() => OnDemand);
                OnPropertyChanged(() => OffDemand);
                OnPropertyChanged(() => MinimumDemand);
                OnPropertyChanged(() => MaximumDemand);
                SetChartAxis();
                DrawChart();
            }
        }

        private double CalculateOnDutyCycle()
        {
            return (Model.VariableSpeedOn * 100) / 255.0;
        }

        private double CalculateMinDutyCycle()
        {
            return Model.VariableSpeedOff * 100.0 / 255.0;
        }

        private double CalculateMinDemand()
        {
            return Model.VariableSpeedMinDemand * 100.0f / 255.0f;
        }

        private double TurnOnPointAsPercent => Model.VariableSpeedOn / 255.0 * 100.0;

        private double TurnOffPointAsPercent => Model.VariableSpeedOff / 255.0 * 100.0;

        /// <summary>
        /// The duty-cycle axis always spans 0 to 100, and the demand axis runs from 0 to
        /// DemandMaximumValue rounded, so 99.6 gives 100.
        /// </summary>
        private void SetChartAxis()
        {
            HorizontalAxisMax = 100;
            HorizontalAxisMin = 0;

            VerticalAxisMax = (int) Math.Round(DemandMaximumValue, 0);
            VerticalAxisMin = 0;
        }

        /// <summary>
        /// Builds two four-point outlines. The off series runs from (MinimumDutyCycle, 0) up to the
        /// minimum demand, across to (OnDutyCycle, OnDemand) and down. The on series runs from the
        /// on point to (MaximumDutyCycle, MaximumDemand) and down. New collections are assigned so
        /// the bound chart is notified through the property change.
        /// </summary>
        private void DrawChart()
        {

            AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();

            AnalysisDataChartOffSource.Add(new AnalysisChartData(){X = MinimumDutyCycle, Y = 0});
            AnalysisDataChartOffSource.Add(new AnalysisChartData(){X = MinimumDutyCycle, Y = MinimumDemand});
            AnalysisDataChartOffSource.Add(new AnalysisChartData(){X = OnDutyCycle, Y = OnDemand});
            AnalysisDataChartOffSource.Add(new AnalysisChartData(){X = OnDutyCycle, Y = 0});

            AnalysisDataChartSource.Add(new AnalysisChartData(){X = OnDutyCycle, Y = 0});
            AnalysisDataChartSource.Add(new AnalysisChartData(){X = OnDutyCycle, Y = OnDemand});
            AnalysisDataChartSource.Add(new AnalysisChartData(){X = MaximumDutyCycle, Y = MaximumDemand});
            AnalysisDataChartSource.Add(new AnalysisChartData(){X = MaximumDutyCycle, Y = 0});

        }

        /// <summary>
        /// Speed always uses the speed axis title. The other modes choose by torque unit, and
        /// unknown units get the plain torque title.
        /// </summary>
        private void GetVerticalAxisLabelBasedOnDemandUnit(TorqueDemandUnits currentTorqueDemandUnits)
        {
            if (Model.RegMode == RegulationMode.Speed)
            {
                VerticalAxisLabel = CommonResource.SpeedLinearAxisTitle;
                return;
            }

            switch (currentTorqueDemandUnits)
            {
                case TorqueDemandUnits.PercentageOfMaxTorque:
                    VerticalAxisLabel = CommonResource.TorquePercentageAxisTitle;
                    break;
                case TorqueDemandUnits.Torque:
                    VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
                case TorqueDemandUnits.Newtons:
                    VerticalAxisLabel = CommonResource.TorqueNewtonsAxisTitle;
                    break;
                default:
                    VerticalAxisLabel = CommonResource.TorqueAxisTitle;
                    break;
            }
        }

        /// <summary>
        /// Copies the shared percentages into the first min(shared count, tap count) taps, skipping
        /// null entries. For example, 7 shared values and 5 taps fill taps 1 to 5. Nothing happens
        /// when the shared list is null.
        /// </summary>
        private void FillDemandTaps()
        {
            if (_sharedVariablesService.TapValues == null)
            {
                return;
            }

            int tapsQuantity = _sharedVariablesService.TapValues.Count <= MotorTaps.Count ? _sharedVariablesService.TapValues.Count : MotorTaps.Count;
            for (int i = 0; i < tapsQuantity; i++)
            {
                if (_sharedVariablesService.TapValues[i] != null)
                {
                    MotorTaps[i].DemandValue = DemandUnitConverterHelper.PercentageToDemand((double)_sharedVariablesService.TapValues[i]);
                }
            }
        }

        /// <summary>
        /// Empty virtual hook called at the end of UpdateSelectedMode, so a derived screen can
        /// apply license limits after every mode change.
        /// </summary>
        protected virtual void EnforceLicenseRestrictions()
        {

        }

        /// <summary>
        /// Switches the panel flags and the tap list for the selected operating mode. Modes without
        /// discrete inputs empty the tap list. Discrete and mixed modes rebuild it and fill it to
        /// the supported maximum. The product-type flags, speed-limit visibility and license hook
        /// are updated afterwards in every case.
        /// </summary>
        private void UpdateSelectedMode()
        {
            if (_selectedMode == null)
            {
                return;
            }

            Model.OpMode = (OperatingMode)_selectedMode.Id;

            if (_selectedMode.Id == (int)OperatingMode.PWM)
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

                // Calls OnRemoveTap directly, which skips the minimum-count check behind
                // RemoveTapCommand, so the list and the model's taps can be emptied completely.
                while (MotorTaps?.Count > 0)
                {
                    OnRemoveTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.Discrete)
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
                // ConfigureMotorTaps pads to five, and this loop then adds blank taps until the
                // count equals MaxDiscreteSpeedsSupported.
                while (MotorTaps?.Count < (int)Model.MaxDiscreteSpeedsSupported)
                {
                    OnAddTap();
                }
            }
            else if (_selectedMode.Id == (int)OperatingMode.MixedMode)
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
            else if (_selectedMode.Id == (int)OperatingMode.VariableSpeed)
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

            // A product type that matches neither case leaves both flags as they were.
            if (Model.UserMemory.MotorProductType == ProductTypes.EonK460)
            {
                Is142RII460 = false;
                IsEonk460 = true;
            }
            else if (Model.UserMemory.MotorProductType == ProductTypes.R142IIS460)
            {
                Is142RII460 = true;
                IsEonk460 = false;
            }

            OnPropertyChanged("LimitSpeedVisible");

            EnforceLicenseRestrictions();
        }

        /// <summary>
        /// Replays a saved configuration into the selections. userMemory is the current Model's
        /// memory, not the argument's. Each lookup matches a metadata Value to the saved text
        /// case-insensitively, and an unmatched value keeps the current selection. SelectedMode
        /// comes last because its setter rebuilds or clears the taps using the other selections.
        /// </summary>
        public override void BindModel(ProgramConfigurationModel model, bool resetUserMemoryGuid = true)
        {
            var outdoorConfigModel = model as Outdoor460ConfigurationModel;
            var userMemory = Model.UserMemory;

            // Only a different model instance copies its discrete speed limit and reloads the VEE
            // contents into the current user memory.
            if (Model != outdoorConfigModel)
            {
                Model.MaxDiscreteSpeedsSupported = outdoorConfigModel.MaxDiscreteSpeedsSupported;
                 var loadedVee = outdoorConfigModel.UserMemory.VEE.ToArray();
                 userMemory.UpdateVEE(loadedVee, (short) loadedVee.Length);
            }

            // Per-tap regulation-mode handling is held off while the selections are replayed and
            // released once SelectedMode has been applied.
            if (MotorTaps != null)
            {
                foreach (var motorTap in MotorTaps)
                {
                    motorTap.SuspendRegulationMode = true;

                }
            }

            var savedMBraking = MetadataConfigurations.BrakingEnableds.Where(element => string.Equals(element.Value, outdoorConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            if (savedMBraking.Any())
            {
                SelectedBrakingEnabled = savedMBraking.First(element =>
                    string.Equals(element.Value, outdoorConfigModel.BrakingEnabled,
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMDOR = MetadataConfigurations.DirectionOfRotations.Where(element => string.Equals(element.Value, userMemory.RotationDirection.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (savedMDOR.Any())
            {
                SelectedDirectionOfRotation = savedMDOR.First(element =>
                    string.Equals(element.Value, userMemory.RotationDirection.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMInputType = MetadataConfigurations.InputTypes.Where(element => string.Equals(element.Value, outdoorConfigModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (savedMInputType.Any())
            {
                SelectedInputType = savedMInputType.First(element => string.Equals(element.Value, outdoorConfigModel.InputType.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMLowSpeedLimit = MetadataConfigurations.LowSpeedLimits.Where(element => string.Equals(element.Value, outdoorConfigModel.LowSpeedLimit, StringComparison.CurrentCultureIgnoreCase));
            if (savedMLowSpeedLimit.Any())
            {
                SelectedLowSpeedLimit = savedMLowSpeedLimit.First(element =>
                    string.Equals(element.Value, outdoorConfigModel.LowSpeedLimit,
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMVoltage = MetadataConfigurations.Voltages.Where(element => string.Equals(element.Value, model.Voltage, StringComparison.CurrentCultureIgnoreCase));
            if (savedMVoltage.Any())
            {
                SelectedVoltage = savedMVoltage.First(element => string.Equals(element.Value, model.Voltage, StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMRegMode = MetadataConfigurations.RegulationModes.Where(element =>
                string.Equals(element.Value, outdoorConfigModel.RegMode.ToString(),
                    StringComparison.CurrentCultureIgnoreCase));
            if (savedMRegMode.Any())
            {
                SelectedRegulationMode = savedMRegMode.First(element =>
                    string.Equals(element.Value, outdoorConfigModel.RegMode.ToString(),
                        StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMHorsePower = MetadataConfigurations.Horsepowers.Where(element => string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (savedMHorsePower.Any())
            {
                SelectedHorsepower = savedMHorsePower.First(element => string.Equals(element.Value, model.HP.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMMotorOffAtZeroDC = MetadataConfigurations.MotorOffAtZeroDC.Where(element => string.Equals(element.Value, outdoorConfigModel.SerializedmotorOffAtZeroDC, StringComparison.CurrentCultureIgnoreCase));
            if (savedMMotorOffAtZeroDC.Any())
            {
                SelectedMotorOffAtZeroDC = bool.Parse(savedMMotorOffAtZeroDC.First(element =>
                    string.Equals(element.Value, outdoorConfigModel.MotorOffAtZeroDC.ToString(),
                        StringComparison.CurrentCultureIgnoreCase)).Value);
            }

            var savedMOutputMode = MetadataConfigurations.OutputModes.Where(element => string.Equals(element.Value, outdoorConfigModel.OutputMode.ToString(),
                StringComparison.CurrentCultureIgnoreCase));
            if (savedMOutputMode.Any())
            {
                SelectedOutputMode = savedMOutputMode.First(element => string.Equals(element.Value, outdoorConfigModel.OutputMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var savedMMode = MetadataConfigurations.Modes.Where(element => string.Equals(element.Value, model.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (savedMMode.Any())
            {
                SelectedMode = savedMMode.First(element => string.Equals(element.Value, model.OpMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            if (MotorTaps != null)
            {
                foreach (var motorTap in MotorTaps)
                {
                    motorTap.SuspendRegulationMode = false;
                }
            }

            // After all selections are applied, the PWM values, axes and chart are recomputed once
            // from the final state.
            SetPwmSignalValues();
            SetChartAxis();
            DrawChart();

            if (resetUserMemoryGuid)
            {
                Model.ResetUserMemoryGuid();
            }

            // Discrete mode rebuilds the tap list again from the bound model after the selections
            // and GUID reset.
            if (model.OpMode == OperatingMode.Discrete)
            {
                ConfigureMotorTaps(Model);
            }

            if (MotorTaps != null)
            {
                MotorTaps.RegulationModeChanged = true;
            }

            // The coefficients go through the validated setters, so stored values outside 0 to 255
            // are ignored. The preset name is refreshed because it is derived from them.
            FeedbackCoefficientP = userMemory.FeedbackCoeffP;
            FeedbackCoefficientI = userMemory.FeedbackCoeffI;
            FeedbackCoefficientD = userMemory.FeedbackCoeffD;
            OnPropertyChanged(() => FeedbackPreset);

            // Ends on true, unlike the true-then-false pulses elsewhere, so the last notification
            // views see here carries true.
            RefreshMotorTaps = false;
            RefreshMotorTaps = true;
        }

        private void SetPwmSignalValues()
        {
            SetDemandUnitFromApplicationSettings();
            RefreshPWMDisplayValues();
        }

        /// <summary>
        /// Runs whenever the application's values-and-statistics settings change. Speed stops
        /// after the refresh because speed units do not follow the torque unit setting. Otherwise
        /// the unit description, chart and, if it changed, the taps' torque unit are updated.
        /// </summary>
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            SetDemandUnitFromApplicationSettings();
            RefreshPWMDisplayValues();
            if (Model?.RegMode == RegulationMode.Speed)
            {
                return;
            }

            OnPropertyChanged(() => DemandUnitDescription);

            if (_isInitialized)
            {
                SetChartAxis();
                DrawChart();
            }

            // Compares against a null-conditional read, so without a tap list only the axis label
            // change is raised.
            if (MotorTaps?.TorqueUnit != (int) args.SelectedTorqueDemandUnit)
            {
                if (MotorTaps != null)
                {
                    MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
                }
                OnPropertyChanged(() => VerticalAxisLabel);
            }

        }

        private double ConvertDemand(double demandValue, UnitsType fromUnit, UnitsType toUnit)
        {
            // Every unit conversion on this screen goes through the user memory's converter, so
            // results depend on the motor data it holds.
            return Model.UserMemory.ConvertDemand(demandValue, fromUnit, toUnit);
        }

        /// <summary>
        /// The demand units of the settings, as the Outdoor460 memory converts them: a percentage,
        /// a torque (English or metric) or an airflow.
        /// </summary>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, TorqueDemandUnits toUnit) => ConvertDemand(demandValue, fromUnit, ToMemoryUnit(toUnit));

        private double ConvertDemand(double demandValue, TorqueDemandUnits fromUnit, UnitsType toUnit) => ConvertDemand(demandValue, ToMemoryUnit(fromUnit), toUnit);

        private double ConvertDemand(double demandValue, UnitsType fromUnit, AirflowDemandUnits toUnit) => ConvertDemand(demandValue, fromUnit, toUnit == AirflowDemandUnits.Percentage ? UnitsType.Percent : toUnit == AirflowDemandUnits.CubicFeetPerMinute ? UnitsType.CFM : UnitsType.M3H);

        private static UnitsType ToMemoryUnit(TorqueDemandUnits unit) => unit == TorqueDemandUnits.Percentage ? UnitsType.Percent : unit == TorqueDemandUnits.English ? UnitsType.Lbft : UnitsType.Nm;

        private short DemandValue(double displayedDemand)
        {
            var tempDemand = Model.UserMemory.ConvertDemand(displayedDemand, Model.DemandUnit, UnitsType.Percent);

            return Model.UserMemory.ProperDemandInByte((short) tempDemand, false);
        }

        private SpeedDemandUnits ConvertUserMemoryUnitToSpeedDemandUnit(UnitsType unit)
        {
            return SpeedDemandUnits.SpeedPwm;
        }

        /// <summary>
        /// Maps the user-memory unit to a torque setting: FractionalDemand to Torque, Newtons to
        /// Newtons, and Percent or anything else to percentage of max torque.
        /// </summary>
        private TorqueDemandUnits ConvertUserMemoryUnitToTorqueDemandUnit(UnitsType unit)
        {
            switch (unit)
            {
                case UnitsType.FractionalDemand:
                    return TorqueDemandUnits.Torque;
                case UnitsType.Newtons:
                    return TorqueDemandUnits.Newtons;
                case UnitsType.Percent:
                    return TorqueDemandUnits.PercentageOfMaxTorque;
                default:
                    return TorqueDemandUnits.PercentageOfMaxTorque;
            }
        }

        /// <summary>
        /// The inverse of the mapping above, with unknown settings falling back to Percent.
        /// </summary>
        private UnitsType ConvertTorqueDemandUnitToUserMemoryUnit(TorqueDemandUnits unit)
        {
            switch (unit)
            {
                case TorqueDemandUnits.Torque:
                    return UnitsType.FractionalDemand;
                case TorqueDemandUnits.Newtons:
                    return UnitsType.Newtons;
                case TorqueDemandUnits.PercentageOfMaxTorque:
                    return UnitsType.Percent;
                default:
                    return UnitsType.Percent;
            }
        }

        private bool IsMinimumDemandValueValid(double newValue)
        {
            if (newValue < 0)
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }

            if (newValue >= MaximumDemand - MaximumDemand * DEMAND_EPSILON)
            {
                _interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }

            return true;
        }

        private bool IsMaximumDemandValueValid(double newValue)
        {
            var tempDemand = ConvertDemand(newValue, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            double maximumDemand = 0;

            if (Model.UserMemory.RegMode == RegulationMode.ClosedLoop)
            {
                maximumDemand = ConvertDemand(Model.UserMemory.GetFullOutputTorque(), UnitsType.FractionalDemand, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
            }
            else if (Model.UserMemory.RegMode == RegulationMode.Speed)
            {
                maximumDemand = Model.UserMemory.SpeedInRPM(255, 22);
            }

            if (InvertedPWM)
            {
                if (ConvertDemand(MinimumDemand, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) <= tempDemand - tempDemand * DEMAND_EPSILON)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }
            else
            {
                if (tempDemand > maximumDemand)
                {
                    _interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, maximumDemand), CommonResource.Title_EnrGRiterInputError);
                    return false;
                }

                if (ConvertDemand(MinimumDemand, UnitsType.Percent, _applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits) >= tempDemand - tempDemand * DEMAND_EPSILON)
                {
                    _interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
