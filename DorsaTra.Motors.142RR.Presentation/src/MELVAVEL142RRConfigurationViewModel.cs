/*
 * Backs a WPF settings screen for the 142RR motor. Each property reads and writes fields of the
 * MELVAVEL142RRConfigurationModel and its user memory, converting between stored bytes and displayed
 * duty-cycle percentages, torque units or RPM. Setters check input and show an error dialog
 * through the interactivity service when they reject it. They then re-raise change notifications
 * so the view falls back to the stored value. Changing the operating or regulation mode resizes
 * and reconfigures the MotorTapsViewModel, while duty-cycle and demand edits rebuild the two chart
 * series through DrawChart. A torque-unit change in application settings arrives through a
 * subscribed event and refreshes units, axes and chart.
 */
namespace DorsaTra.Motors._142RR.Presentation.ViewModels
{
    #region Using Directives

    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using DorsaTra.Common;
    using DorsaTra.Common.Helpers;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
    using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
    using DorsaTra.Modules.MotorProgram.ViewModels.Base;
    using DorsaTra.Motors._142RR.Infrastructure.Models;
    using DorsaTra.Shared.Interactivity.Interfaces;
    using DorsaTra.Shared.Licensing.Interfaces;
    using DorsaTra.Shared.ModulesCommunication.Events;
    using DorsaTra.Shared.ModulesCommunication.Events.Args;
    using DorsaTra.Shared.ModulesCommunication.Interfaces;
    using DorsaTra.Shared.MVVM.Commands;
    using DorsaTra.Shared.UIControls.Models;
    using Microsoft.Practices.ServiceLocation;
    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    #endregion

    /// <summary>
    /// MELVAVEL 142RR ViewModel.
    /// </summary>
    public class MELVAVEL142RRConfigurationViewModel : ConfigurationViewModelBase
    {

        /// <summary>
        /// The _application settings service.
        /// </summary>
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;

        /// <summary>
        /// The _communication service.
        /// </summary>
        private readonly ICommunicationService _communicationService;

        /// <summary>
        /// The _interactivity service.
        /// </summary>
        private readonly IInteractivityService _interactivityService;

        /// <summary>
        /// true if it's initialized.
        /// </summary>
        private readonly bool _isInitialized;

        /// <summary>
        /// The license helper.
        /// </summary>
        public readonly ILicenseProvider LicenseProvider;

        /// <summary>
        /// The demand epsilon.
        /// </summary>
        private const float DEMAND_EPSILON = .004f;

        /// <summary>
        /// The _open settings view command.
        /// </summary>
        private System.Windows.Input.ICommand _openSettingsViewCommand;

        /// <summary>
        /// Initializes a new instance of the MELVAVEL142RRConfigurationViewModel class.
        /// </summary>
        /// <param name="configurationModel">
        /// The configuration model.
        /// </param>
        /// <param name="configurationBusinessLogic">
        /// The configuration business logic.
        /// </param>
        /// <param name="isEditMode">
        /// The is edit mode flag.
        /// </param>
        /// <param name="loadFromMotor">
        /// The load from motor flag.
        /// </param>
        public MELVAVEL142RRConfigurationViewModel(
            ProgramConfigurationModel configurationModel,
            IConfigurationBusinessLogic configurationBusinessLogic,
            bool isEditMode,
            bool loadFromMotor)
            : this(
                configurationModel,
                ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>(),
                ServiceLocator.Current.GetInstance<ICommunicationService>(),
                ServiceLocator.Current.GetInstance<IInteractivityService>(),
                ServiceLocator.Current.GetInstance<ILicenseProvider>(),
                isEditMode)
        {
            // The metadata must be set before any binding below, because the source lists, default
            // selections and BindModel all read MetadataConfigurations. The cast throws if the
            // business logic returns another metadata type.
            MetadataConfigurations = (_142RRMetadataConfiguration)configurationBusinessLogic.GetMetadataConfiguration();
            // The popup request is created only in this constructor, so an instance built through
            // the six-argument constructor alone has no OpenAdjustmentPopupRequest.
            this.OpenAdjustmentPopupRequest = new InteractionRequest<Notification>();

            // Loading from the motor or editing binds the model the base already holds to itself.
            // A new configuration instead gets metadata defaults and freshly configured taps.
            if (loadFromMotor || isEditMode)
            {
                // Runs before _isInitialized is set, so RefreshPWMDisplayValues inside the binding
                // skips its work. The chart is covered by BindModel's own SetChartAxis and
                // DrawChart calls.
                BindModel(Model, true);

                // Only a motor read rebuilds the tap list; edit mode keeps the taps already held
                // by the model.
                if (loadFromMotor)
                {
                    // Recreate the taps since we do not store them in the motor.
                    Model.Taps = new MotorTapsModel();
                    // Each tap reads demand, off delay, both slew rates and rotation from
                    // UserMemory for the same MotorTap value, giving three taps in TAP1 to TAP3
                    // order.
                    Model.Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap1, Demand = Model.UserMemory.Demand(MotorTap.Tap1), OffDelay = Model.UserMemory.OffDelay(MotorTap.Tap1), OffSlewRate = (int)Model.UserMemory.SlewOff(MotorTap.Tap1), OnSlewRate = (int)Model.UserMemory.SlewOn(MotorTap.Tap1), RotationDirection = Model.UserMemory.Rotation(MotorTap.Tap1) });
                    Model.Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap2, Demand = Model.UserMemory.Demand(MotorTap.Tap2), OffDelay = Model.UserMemory.OffDelay(MotorTap.Tap2), OffSlewRate = (int)Model.UserMemory.SlewOff(MotorTap.Tap2), OnSlewRate = (int)Model.UserMemory.SlewOn(MotorTap.Tap2), RotationDirection = Model.UserMemory.Rotation(MotorTap.Tap2) });
                    Model.Taps.Add(new MotorTapModel() { MotorTap = MotorTap.Tap3, Demand = Model.UserMemory.Demand(MotorTap.Tap3), OffDelay = Model.UserMemory.OffDelay(MotorTap.Tap3), OffSlewRate = (int)Model.UserMemory.SlewOff(MotorTap.Tap3), OnSlewRate = (int)Model.UserMemory.SlewOn(MotorTap.Tap3), RotationDirection = Model.UserMemory.Rotation(MotorTap.Tap3) });

                    // The view model is built with SelectedHorsepower.Max whatever the regulation
                    // mode; RegulationModeUnitChanged right after replaces MaxTorque with 1400 for
                    // closed loop.
                    this.MotorTaps = new MotorTapsViewModel(
                            this.Model.Taps,
                            3,
                            (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                            ControlVoltage.F28VDC,
                            this.SelectedHorsepower.Max,
                            3,
                            this.Model.UserMemory);

                    // Sets MaxTorque for the current regulation mode and copies the demand unit.
                    // In variable speed it also refreshes PWM values, which does nothing here
                    // because _isInitialized is still false.
                    this.RegulationModeUnitChanged();
                    // Setting the flag true then false raises two change notifications, a pulse
                    // that tells bound views to reread the taps. Ending at false lets the next
                    // pulse change the value again.
                    this.RefreshMotorTaps = true;
                    this.RefreshMotorTaps = false;
                    this.OnPropertyChanged(() => this.VerticalAxisLabel);
                }
            }
            else
            {
                this.SetConfigurationDefaultValues();
                this.ConfigureMotorTaps(Model);
            }

            // Set only here, so an instance made through the six-argument constructor alone keeps
            // it false. RefreshPWMDisplayValues and DemandUnitChanges then skip their chart
            // refreshes.
            this._isInitialized = true;

            // Runs on every path, including the default path that never calls BindModel.
            this.Model.ResetUserMemoryGuid();
            this.FillDemandTapsCommand = new Command(this.FillDemandTaps);
            // The chained constructor already ran this pair. Removing the handler before adding it
            // again keeps the repeat from leaving DemandUnitChanges registered twice, provided the
            // service matches handlers by delegate.
            this._communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            this._communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            // Raised last so the axis label reflects the regulation mode and torque unit set by
            // whichever branch ran.
            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        /// <summary>
        /// Gets the feedback preset list.
        /// </summary>
        public string[] FeedbackPresetList { get; } =
        new string[] { "Normal loads, standard response", "Light loads, slow response", "Heavier loads, fast response", "Custom" };

        /// <summary>
        /// Initializes a new instance of the MELVAVEL142RRConfigurationViewModel class.
        /// </summary>
        /// <param name="configurationModel">
        /// The configuration model.
        /// </param>
        /// <param name="applicationSettingsService">
        /// The application settings service.
        /// </param>
        /// <param name="communicationService">
        /// The communication service.
        /// </param>
        /// <param name="interactivityService">
        /// The interactivity service.
        /// </param>
        /// <param name="licenseProvider">
        /// The license helper.
        /// </param>
        /// <param name="isEditMode">
        /// true if it's edit mode.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="applicationSettingsService"/> param is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="communicationService"/> param is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="interactivityService"/> param is <b>null</b>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="licenseProvider"/> param is <b>null</b>.
        /// </exception>
        public MELVAVEL142RRConfigurationViewModel(
            ProgramConfigurationModel configurationModel,
            IApplicationSettingsServiceBase applicationSettingsService,
            ICommunicationService communicationService,
            IInteractivityService interactivityService,
            ILicenseProvider licenseProvider,
            bool isEditMode)
            : base(configurationModel, isEditMode)
        {
            // Each service is checked as it is assigned, so a null argument throws
            // ArgumentNullException naming that parameter and stops the constructor at that point.
            this._applicationSettingsService = applicationSettingsService ?? throw new ArgumentNullException(nameof(applicationSettingsService));
            this._communicationService = communicationService ?? throw new ArgumentNullException(nameof(communicationService));
            this._interactivityService = interactivityService ?? throw new ArgumentNullException(nameof(interactivityService));
            // From here on every ValuesAndStatisticsChangedEvent calls DemandUnitChanges, which
            // guards Model and MotorTaps with null-conditional access because either may still be
            // unset.
            this._communicationService.UnsubscribeFrom<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            this._communicationService.SubscribeToEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(this.DemandUnitChanges);
            this.FillDemandTapsCommand = new Command(this.FillDemandTaps);

            if (licenseProvider == null)
            {
                throw new ArgumentNullException(nameof(licenseProvider));
            }

            this.LicenseProvider = licenseProvider;
        }

        /// <summary>
        /// Gets or sets the fill demand taps command.
        /// </summary>
        public Command FillDemandTapsCommand { get; set; }

        /// <summary>
        /// Gets the open settings view command.
        /// </summary>
        public System.Windows.Input.ICommand OpenSettingsViewCommand
        {
            get
            {
                // Created on first read and cached in the backing field. A command assigned
                // through the setter replaces the cached one. CanExecute always returns true.
                return this._openSettingsViewCommand ?? (this._openSettingsViewCommand =
                          new Command(
                              () => {
                                  // Publishes OpenSettingsViewEvent asking for the
                                  // ValuesAndStatistics section of application settings; this
                                  // class does not open any view itself.
                                  this._communicationService
                                      .PublishEvent
                                      <OpenSettingsViewEvent, OpenSettingsViewEventArgs>(
                                          new OpenSettingsViewEventArgs(
                                              MELVAVEL.Shared.ApplicationSettings.Base.Enums.SettingSection
                                              .ValuesAndStatistics));
                              },
                              () => true));
            }

            set
            {
                this._openSettingsViewCommand = value;
            }
        }

        #region Properties

        /// <summary>
        /// Configures the motor taps.
        /// </summary>
        /// <param name="model">The model.</param>
        private void ConfigureMotorTaps(MELVAVEL142RRConfigurationModel model)
        {
            // When a different model is passed, its taps are copied into the current model's
            // collection one by one, so Model.Taps keeps the same collection instance. Every call
            // in this class passes this.Model, so those calls skip the copy.
            if (this.Model != model)
            {
                this.Model.Taps.Clear();
                foreach (var tap in model.Taps)
                {
                    this.Model.Taps.Add(tap);
                }
            }

            // A model without taps gets a new collection, filled by AddTaps, before the view model
            // wraps it.
            if (this.Model.Taps == null)
            {
                this.Model.Taps = new MotorTapsModel();
                this.Model.AddTaps();
            }

            // A null user memory makes this null-conditional comparison false, so that case takes
            // the branch with the fixed 1400 maximum.
            if (this.Model.UserMemory?.RegMode == RegulationMode.Torque)
            {
                this.MotorTaps = new MotorTapsViewModel(
                                this.Model.Taps,
                                3,
                                (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                                ControlVoltage.F28VDC,
                                this.SelectedHorsepower.Max,
                                3,
                                this.Model.UserMemory);
            }
            else
            {
                // Outside torque mode the tap maximum is the constant 1400 rather than the
                // horsepower range, the same rule the SelectedHorsepower setter and
                // RegulationModeUnitChanged apply.
                this.MotorTaps = new MotorTapsViewModel(
                                this.Model.Taps,
                                3,
                                (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
                                ControlVoltage.F28VDC,
                                1400d,
                                3,
                                this.Model.UserMemory);
            }

            // Pulses the refresh flag so bound views pick up the new MotorTaps instance, then
            // renotifies the axis label.
            this.RefreshMotorTaps = true;
            this.RefreshMotorTaps = false;
            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        /// <summary>
        /// Gets off delays source.
        /// </summary>
        public virtual IList<int> OffDelaySource
        {
            // The tap editor's choice lists come straight from the 142RR metadata, so changing
            // what a user can pick means changing the metadata rather than this class.
            get { return this.MetadataConfigurations.OffDelaysSource; }
        }

        /// <summary>
        /// Gets on delays source.
        /// </summary>
        public virtual IList<int> OnDelaySource
        {
            get { return this.MetadataConfigurations.OnDelaysSource; }
        }

        /// <summary>
        /// Gets the off slew rate source.
        /// </summary>
        public IList<int> OffSlewRateSource
        {
            get { return this.MetadataConfigurations.OffSlewRatesSource; }
        }

        /// <summary>
        /// Gets the on slew rate source.
        /// </summary>
        public IList<int> OnSlewRateSource
        {
            get { return this.MetadataConfigurations.OnSlewRatesSource; }
        }

        /// <summary>
        /// Gets the rotation direction source.
        /// </summary>
        public IList<RotationDirection> RotationDirectionSource
        {
            get { return this.MetadataConfigurations.RotationsDirectionsSource; }
        }

        /// <summary>
        /// True if is discrete speed mode selected.
        /// </summary>
        private bool _isDiscreteSpeedSelected;

        /// <summary>
        /// Gets or sets a value indicating whether is discrete speed selected.
        /// </summary>
        public bool IsDiscreteSpeedSelected
        {
            get { return this._isDiscreteSpeedSelected; }
            set { this.SetProperty(ref this._isDiscreteSpeedSelected, value, () => this.IsDiscreteSpeedSelected); }
        }

        /// <summary>
        /// True if is discrete TAB mode selected.
        /// </summary>
        private bool _isDiscreteTabdSelected;

        /// <summary>
        /// Gets or sets a value indicating whether is discrete TAB selected.
        /// </summary>
        public bool IsDiscreteTabSelected
        {
            get { return this._isDiscreteTabdSelected; }
            set { this.SetProperty(ref this._isDiscreteTabdSelected, value, () => this.IsDiscreteTabSelected); }
        }

        /// <summary>
        /// True if is PWM TAB mode selected.
        /// </summary>
        private bool _isPwmTabdSelected;

        /// <summary>
        /// Gets or sets a value indicating whether is the PWM tab selected.
        /// </summary>
        public bool IsPwmTabSelected
        {
            get { return this._isPwmTabdSelected; }
            set { this.SetProperty(ref this._isPwmTabdSelected, value, () => this.IsPwmTabSelected); }
        }

        /// <summary>
        /// True if is PWM mode selected.
        /// </summary>
        private bool _isPwmSelected;

        /// <summary>
        /// Gets or sets a value indicating whether is the PWM mode selected.
        /// </summary>
        public bool IsPwmSelected
        {
            get { return this._isPwmSelected; }
            set { this.SetProperty(ref this._isPwmSelected, value, () => this.IsPwmSelected); }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public new MELVAVEL142RRConfigurationModel Model
        {
            // Hides the base Model with the 142RR type. The getter casts the shared _model field
            // on every read, so a model of another type throws InvalidCastException at first
            // access.
            get { return (MELVAVEL142RRConfigurationModel)this._model; }
            set { this._model = value; }
        }

        /// <summary>
        /// The _selected braking enabled.
        /// </summary>
        private IdValueText _selectedBrakingEnabled;

        /// <summary>
        /// Gets or sets the selected braking enabled.
        /// </summary>
        public IdValueText SelectedBrakingEnabled
        {
            get
            {
                return this._selectedBrakingEnabled;
            }

            set
            {
                this.SetProperty(ref this._selectedBrakingEnabled, value, () => this.SelectedBrakingEnabled);
                // The value must not be null, because its Value string is copied into
                // Model.BrakingEnabled right after the backing field changes.
                this.Model.BrakingEnabled = this._selectedBrakingEnabled.Value;
            }
        }

        /// <summary>
        /// Gets or sets the 142RR metadata configurations.
        /// </summary>
        public new _142RRMetadataConfiguration MetadataConfigurations
        {
            get
            {
                // Casts the shared base field on every read, so only a _142RRMetadataConfiguration
                // can be stored there without breaking the getters that depend on it.
                return (_142RRMetadataConfiguration)this._metadataConfiguration;
            }

            set
            {
                this._metadataConfiguration = value;
            }
        }

        #region Duration Cycle / Speed and Demand Unit description

        /// <summary>
        /// Gets the duty cycle unit description.
        /// </summary>
        public string DutyCycleUnitDescription
        {
            get { return "Duty Factor (%)"; }
        }

        /// <summary>
        /// Gets the demand unit description.
        /// </summary>
        public string DemandUnitDescription
        {
            get
            {
                // Chooses the text by the selected regulation-mode item, not Model.RegMode. Open
                // loop shows the description of Model.DemandUnit mapped back to a
                // TorqueDemandUnits value, and every other mode shows speed in RPM.
                // SelectedRegulationMode must be set before this is read.
                return this.SelectedRegulationMode.Id == (int)RegulationMode.Torque ?
                    EnumUtils<TorqueDemandUnits>.GetDescription(this.ConvertUserMemoryUnitToTorqueDemandUnit(this.Model.DemandUnit)) : "Speed (RPM)";
            }
        }
        #endregion Duration Cycle / Speed and Demand Unit description

        /// <summary>
        /// Gets or sets the selected regulation mode.
        /// </summary>
        public override IdValueText SelectedRegulationMode
        {
            get
            {
                return this._selectedRegulationMode;
            }

            set
            {
                this.SetProperty(ref this._selectedRegulationMode, value, () => this.SelectedRegulationMode);
                // The item's Id is cast straight to RegulationMode, so metadata Ids must equal the
                // enum values.
                this.Model.RegMode = (RegulationMode)this._selectedRegulationMode.Id;
                this.OnPropertyChanged(() => this.VerticalAxisLabel);
                // Called after Model.RegMode is written so that the refresh of tap limits, demand
                // unit and PWM values sees the new mode.
                this.RegulationModeUnitChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected horsepower.
        /// </summary>
        public override HorsepowerRange SelectedHorsepower
        {
            get
            {
                return base.SelectedHorsepower;
            }

            set
            {
                base.SelectedHorsepower = value;
                // PWM values and the chart are refreshed before the tap limit changes. The refresh
                // does nothing until construction has finished.
                this.RefreshPWMDisplayValues();

                if (this.MotorTaps != null)
                {
                    // Speed mode caps tap demand at 1400 and ignores the horsepower range. Any
                    // other mode, including a null user memory, uses value.Max.
                    if (this.Model.UserMemory?.RegMode == RegulationMode.Speed)
                    {
                        this.MotorTaps.MaxTorque = 1400d;
                    }
                    else
                    {
                        this.MotorTaps.MaxTorque = value.Max;
                    }
                }
            }
        }

        /// <summary>
        /// The remove tap command.
        /// </summary>
        private void OnRemoveTap()
        {
            // Removes only the last tap, and at least one must exist, as SelectedMode's loops
            // ensure by testing Count > 0 first.
            if (this.MotorTaps == null)
            {
                return;
            }

            // The last tap's delays, slew rates, demand and direction are reset through its view
            // model before the model and list drop it. Whatever those setters update is therefore
            // returned to zero and Direction1 first.
            this.MotorTaps[this.MotorTaps.Count - 1].OffDelay = 0;
            this.MotorTaps[this.MotorTaps.Count - 1].OnDelay = 0;
            this.MotorTaps[this.MotorTaps.Count - 1].OffSlewRate = 0;
            this.MotorTaps[this.MotorTaps.Count - 1].OnSlewRate = 0;
            this.MotorTaps[this.MotorTaps.Count - 1].DemandValue = 0;
            this.MotorTaps[this.MotorTaps.Count - 1].RotationDirectionValue = RotationDirection.CW;
            // Model and view-model lists shrink together so tap positions keep matching between
            // them.
            this.Model.RemoveTap();
            this.MotorTaps.RemoveAt(this.MotorTaps.Count - 1);
            this.RefreshMotorTaps = true;
            this.RefreshMotorTaps = false;
            // Both commands re-query CanExecute because the tap count changed; the
            // null-conditional calls skip commands that were never assigned.
            this.RemoveTapCommand?.RaiseCanExecuteChanged();
            this.AddTapCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets or sets the add tap command.
        /// </summary>
        public new Command AddTapCommand { get; set; }

        /// <summary>
        /// Gets or sets the remove tap command.
        /// </summary>
        public new Command RemoveTapCommand { get; set; }

        /// <summary>
        /// The on add tap.
        /// </summary>
        /// <exception cref="DorsaTra.Modules.MotorProgram.Infrastructure.Exceptions.CannotAddMoreMotorTapsException">
        /// Some exception.
        /// </exception>
        private void OnAddTap()
        {
            if (this.MotorTaps == null)
            {
                return;
            }

            // The new tap's model entry comes from Model.AddTap with default values, and its
            // number is one past the current count, so three calls from an empty list give taps 1,
            // 2 and 3. Unlike ConfigureMotorTaps, it takes the voltage from SelectedVoltage and
            // the horsepower maximum whatever the regulation mode.
            var tap = new MotorTapViewModel(
               this.Model.AddTap(0, 0, 0, RotationDirection.CW),
               this.MotorTaps.Count + 1,
               (int)this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits,
               (ControlVoltage)this.SelectedVoltage.Id,
               this.Model.UserMemory,
               this.SelectedHorsepower.Max);
            // Appended after the model entry was created, keeping both lists the same length.
            this.MotorTaps.Add(tap);
            this.RefreshMotorTaps = true;
            this.RefreshMotorTaps = false;
            this.RemoveTapCommand?.RaiseCanExecuteChanged();
            this.AddTapCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets or sets the selected mode.
        /// </summary>
        public override IdValueText SelectedMode
        {
            get
            {
                return base.SelectedMode;
            }

            set
            {
                // The base receives the value even when it is null; only the 142RR follow-up below
                // is skipped for null.
                base.SelectedMode = value;

                if (value == null)
                {
                    return;
                }

                // Id is cast to OperatingMode and also compared with raw values: Id 5 sets
                // IsNoRunSelected and Id 1 sets IsDiscreteSpeedSelected, and the branch tests
                // below rely on both flags.
                this.Model.OpMode = (OperatingMode)value.Id;
                this.IsNoRunSelected = value.Id == 5;
                this.IsDiscreteSpeedSelected = value.Id == 1;
                // Branch order matters: variable speed is tested first, then no-run, discrete
                // speed, PWM, and finally the fallback. Each branch sets every tab flag
                // explicitly, so flags left from the previous mode are overwritten.
                if (value.Id == (int)OperatingMode.VariableSpeed)
                {
                    this.IsPwmSelected = true;
                    this.IsPwmTabSelected = true;
                    this.IsDiscreteSpeedSelected = false;
                    this.IsDiscreteTabSelected = false;
                    this.IsNoRunSelected = false;
                    this.SetDemandUnitFromApplicationSettings();
                    // Variable speed uses no taps, so all are removed one at a time through
                    // OnRemoveTap to keep model, list and commands in step. A null MotorTaps makes
                    // the comparison false and ends the loop.
                    while (this.MotorTaps?.Count > 0)
                    {
                        this.OnRemoveTap();
                    }
                }
                else if (this.IsNoRunSelected)
                {
                    this.IsDiscreteSpeedSelected = false;
                    this.IsDiscreteTabSelected = false;
                    this.IsPwmSelected = false;
                    this.IsPwmTabSelected = false;
                    this.IsNoRunSelected = true;

                    // Taps are rebuilt for the current regulation mode first and then emptied,
                    // leaving a fresh, empty MotorTapsViewModel for no-run.
                    this.ConfigureMotorTaps(this.Model);

                    while (this.MotorTaps?.Count > 0)
                    {
                        this.OnRemoveTap();
                    }
                }
                else if (this.IsDiscreteSpeedSelected)
                {
                    this.IsDiscreteSpeedSelected = true;
                    this.IsDiscreteTabSelected = true;
                    this.IsPwmSelected = false;
                    this.IsPwmTabSelected = false;
                    this.IsNoRunSelected = false;

                    // The rebuilt list is topped up until it holds three taps. A null MotorTaps
                    // makes the loop condition false, so OnAddTap's early return cannot cause an
                    // endless loop.
                    this.ConfigureMotorTaps(this.Model);

                    while (this.MotorTaps?.Count < 3)
                    {
                        this.OnAddTap();
                    }
                }
                else if (value.Id == (int)OperatingMode.PWM)
                {
                    // PWM turns on both the discrete and PWM flags and tabs, so the view shows tap
                    // settings and the duty-cycle chart together.
                    this.IsDiscreteSpeedSelected = true;
                    this.IsDiscreteTabSelected = true;
                    this.IsPwmSelected = true;
                    this.IsPwmTabSelected = true;
                    this.IsNoRunSelected = false;
                    this.SetDemandUnitFromApplicationSettings();

                    // As in discrete speed, taps are rebuilt and topped up to three, after the
                    // demand unit has been taken from application settings.
                    this.ConfigureMotorTaps(this.Model);

                    while (this.MotorTaps?.Count < 3)
                    {
                        this.OnAddTap();
                    }
                }
                else
                {
                    // Any other mode keeps the taps but clears their delays, slew rates and
                    // demand. It then zeroes the three demand slots in user memory directly, so
                    // they are cleared even when no tap view model exists.
                    if (this.MotorTaps?.Count > 0)
                    {
                        for (int i = 0; i < this.MotorTaps.Count; i++)
                        {
                            this.MotorTaps[i].OffDelay = 0;
                            this.MotorTaps[i].OnDelay = 0;
                            this.MotorTaps[i].OffSlewRate = 0;
                            this.MotorTaps[i].OnSlewRate = 0;
                            this.MotorTaps[i].DemandValue = 0;
                        }
                    }

                    this.Model.UserMemory.Demand(MotorTap.Tap1, 0);
                    this.Model.UserMemory.Demand(MotorTap.Tap2, 0);
                    this.Model.UserMemory.Demand(MotorTap.Tap3, 0);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rescue mode demand.
        /// </summary>
        public double RescueModeDemand
        {
            get
            {
                // Speed mode converts the stored byte with SpeedInRPM and the demand speed
                // factor. Otherwise the byte becomes a percentage of full torque, converted to the
                // unit chosen in application settings; byte 51 gives 51*100/255 = 20 percent
                // before conversion.
                return this.Model.RegMode == RegulationMode.Speed
                                          ? this.Model.UserMemory.SpeedInRPM(
                                              this.Model.UserMemory.RescueModeDemand,
                                              this.Model.UserMemory.DemandSpeedFactor)
                                          : this.ConvertDemand(
                                              (this.Model.UserMemory.RescueModeDemand * 100.0) / 255,
                                              UnitsType.PercentOfFullTorque,
                                              this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
            }

            set
            {
                // A rejected value shows its maximum in the dialog and renotifies RescueModeDemand
                // so the view rereads the unchanged stored value. An accepted value is converted
                // back to a byte before storing.
                double? valueResult = 0;
                if (this.Model.RegMode == RegulationMode.Speed)
                {
                    // The speed limit is the speed that byte 255 represents with the current
                    // demand speed factor.
                    valueResult = this.Model.UserMemory.SpeedInRPM(255, this.Model.UserMemory.DemandSpeedFactor);
                    if (value > valueResult)
                    {
                        this._interactivityService.MessageDialog(
                           string.Format(CommonResource.Msg_MaxDemandValue, valueResult),
                           CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);
                        return;
                    }

                    // SpeedInByte can return more than 255, so the result is clamped to 255 before
                    // storing.
                    var newValue = this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);
                    if (newValue > 255)
                    {
                        this.Model.UserMemory.RescueModeDemand = 255;
                    }
                    else
                    {
                        this.Model.UserMemory.RescueModeDemand = newValue;
                    }
                }
                else
                {
                    // The torque limit is the motor's full output torque, read as an unsigned
                    // value and converted into the unit selected in application settings.
                    valueResult = this.ConvertDemand(
                        this.Model.UserMemory.GetFullOutputTorque(),
                        UnitsType.UnSigned,
                        this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
                    if (value > valueResult)
                    {
                        this._interactivityService.MessageDialog(
                           string.Format(CommonResource.Msg_MaxDemandValue, valueResult),
                           CommonResource.Title_EnrGRiterInputError);
                        this.OnPropertyChanged(() => this.RescueModeDemand);
                        return;
                    }

                    // Converts from the settings unit to percent of full torque, then scales to
                    // the byte range. For example, 40 percent gives 40*255/100 = 102, rounded by
                    // Math.Round before the cast to short.
                    this.Model.UserMemory.RescueModeDemand =
                                   (short)Math.Round(
                                       this.ConvertDemand(
                                           value,
                                           this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits),
                                           UnitsType.PercentOfFullTorque) * 255 / 100);
                }

                // Raised after a successful store so the view shows the value as converted back
                // from the stored byte.
                this.OnPropertyChanged(() => this.RescueModeDemand);
            }
        }


        /// <summary>
        /// Gets the off duty cycle.
        /// </summary>
        public string OffDutyCycle
        {
            get
            {
                // Prefixes '<' for normal PWM and '>' for inverted PWM to MinimumDutyCycle
                // formatted with up to two decimals, so 12.5 reads as '<12.5'.
                return !this.InvertedPWM ? "<" + this.MinimumDutyCycle.ToString("0.##") : ">" + this.MinimumDutyCycle.ToString("0.##");
            }
        }

        /// <summary>
        /// Gets or sets the minimum duty cycle.
        /// </summary>
        public double MinimumDutyCycle
        {
            get
            {
                // Inverted PWM mirrors the stored byte, so VariableSpeedOff 204 reads as
                // (255-204)*100/255 = 20 percent. Normal PWM reads a stored 51 as the same 20
                // percent.
                if (this.InvertedPWM)
                {
                    return (255 - this.Model.VariableSpeedOff) * 100.0 / 255;
                }

                return this.Model.VariableSpeedOff * 100.0 / 255;
            }

            set
            {
                // In inverted mode the entered value is first replaced by 100 minus it, and both
                // the checks and the stored byte use that mirrored value.
                if (this.InvertedPWM)
                {
                    value = 100 - value;
                }

                if (value < 0)
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_MinDutyCycleMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                    return;
                }

                // The value must stay below the stored on point by a relative DEMAND_EPSILON margin. With
                // that point at 50 the limit is 50 - 0.2 = 49.8, so 49.8 or more is rejected.
                if (value >= this.TurnOnPointAsPercent - (this.TurnOnPointAsPercent * DEMAND_EPSILON))
                {
                    this._interactivityService.MessageDialog(
                        CommonResource.Msg_OnDCMinDCMinimumValue,
                        CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MinimumDutyCycle);
                    return;
                }

                // 20 percent is stored as round(0.2*255) = 51. MinimumDemand, OnDemand and
                // OffDutyCycle are renotified because each depends on this point, and then the
                // chart is rebuilt.
                this.Model.VariableSpeedOff = (short)Math.Round((value / 100) * 255);
                this.OnPropertyChanged(() => this.MinimumDutyCycle);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.OffDutyCycle);
                this.DrawChart();
            }
        }

        /// <summary>
        /// Gets or sets the on duty cycle.
        /// </summary>
        public double OnDutyCycle
        {
            get
            {
                // Same mirroring as MinimumDutyCycle, applied to VariableSpeedOn.
                if (this.InvertedPWM)
                {
                    return (255 - this.Model.VariableSpeedOn) * 100.0 / 255;
                }

                return this.Model.VariableSpeedOn * 100.0 / 255;
            }

            set
            {
                // The mirrored value is used for the checks and storage, matching the
                // MinimumDutyCycle setter.
                if (this.InvertedPWM)
                {
                    value = 100 - value;
                }

                // The upper limit is the stored maximum duty cycle less the relative margin, which is 100 - 0.4
                // = 99.6. The next check then requires the stored off point to stay
                // below the new value less its own margin.
                double maxDutyCycle = this.InvertedPWM ? 100 - this.MaximumDutyCycle : this.MaximumDutyCycle;
                if (value > maxDutyCycle - (maxDutyCycle * DEMAND_EPSILON))
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_OnDCMaxDCMaximumValue, CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.OnDutyCycle);
                    return;
                }

                if (this.TurnOffPointAsPercent >= value - (value * DEMAND_EPSILON))
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_OnDCMinDCMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.OnDutyCycle);
                    return;
                }

                // 60 percent is stored as round(60*255/100) = 153. Apart from itself only OnDemand
                // depends on this point, so only it is renotified before the chart is rebuilt.
                this.Model.VariableSpeedOn = (short)Math.Round((value * 255) / 100);
                this.OnPropertyChanged(() => this.OnDutyCycle);
                this.OnPropertyChanged(() => this.OnDemand);
                this.DrawChart();
            }
        }

        /// <summary>
        /// Gets the maximum duty cycle.
        /// </summary>
        public double MaximumDutyCycle
        {
            get
            {
                // Normal PWM ends the duty axis at 100 and inverted PWM returns 0. DrawChart and
                // OnDemand use this as the x of the maximum-demand point.
                return this.InvertedPWM ? 0 : 100;
            }
        }

        /// <summary>
        /// The _is no run selected.
        /// </summary>
        private bool _isNoRunSelected;

        /// <summary>
        /// Gets or sets a value indicating whether is no run selected.
        /// </summary>
        public bool IsNoRunSelected
        {
            get
            {
                return this._isNoRunSelected;
            }

            set
            {
                this.SetProperty(ref this._isNoRunSelected, value, () => this.IsNoRunSelected);
            }
        }

        /// <summary>
        /// The _min vertical.
        /// </summary>
        private double _minVertical;

        /// <summary>
        /// Gets or sets the min vertical.
        /// </summary>
        public double MinVertical
        {
            get
            {
                return this._minVertical;
            }

            set
            {
                this.SetProperty(ref this._minVertical, value, () => this.MinVertical);
            }
        }

        /// <summary>
        /// The _motor taps.
        /// </summary>
        private MotorTapsViewModel _motorTaps;

        /// <summary>
        /// Gets or sets the motor taps.
        /// </summary>
        public MotorTapsViewModel MotorTaps
        {
            get
            {
                return this._motorTaps;
            }

            set
            {
                this.SetProperty(ref this._motorTaps, value, () => this.MotorTaps);
            }
        }

        /// <summary>
        /// The _refresh motor taps.
        /// </summary>
        private bool _refreshMotorTaps;

        /// <summary>
        /// Gets or sets a value indicating whether refresh motor taps.
        /// </summary>
        public bool RefreshMotorTaps
        {
            get
            {
                return this._refreshMotorTaps;
            }

            set
            {
                this.SetProperty(ref this._refreshMotorTaps, value, () => this.RefreshMotorTaps);
            }
        }

        /// <summary>
        /// The _horizontal axis label.
        /// </summary>
        private string _horizontalAxisLabel;

        /// <summary>
        /// Gets or sets the horizontal axis label.
        /// </summary>
        public string HorizontalAxisLabel
        {
            get
            {
                return this._horizontalAxisLabel;
            }

            set
            {
                this.SetProperty(ref this._horizontalAxisLabel, value, () => this.HorizontalAxisLabel);
            }
        }

        /// <summary>
        /// Gets the vertical axis label.
        /// </summary>
        public string VerticalAxisLabel
        {
            get
            {
                if (this.Model.RegMode == RegulationMode.Speed)
                {
                    return "Speed (RPM)";
                }

                switch (this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits)
                {
                    case TorqueDemandUnits.Percentage:
                        return CommonResource.TorquePercentageAxisTitle;

                    case TorqueDemandUnits.NewtonMeter:
                        return CommonResource.TorqueNewtonsAxisTitle;

                    default:
                        return CommonResource.TorqueAxisTitle;
                }
            }
        }

        /// <summary>
        /// The _off demand.
        /// </summary>
        private double _offDemand;

        /// <summary>
        /// Gets or sets the off demand.
        /// </summary>
        public double OffDemand
        {
            get
            {
                return this._offDemand;
            }

            set
            {
                // Rounded to one decimal before storing, so 12.34 becomes 12.3. The value lives
                // only in this view model and is not written to the model.
                this.SetProperty(ref this._offDemand, Math.Round(value, 1), () => this.OffDemand);
            }
        }

        /// <summary>
        /// Gets or sets the minimum demand.
        /// </summary>
        public double MinimumDemand
        {
            get
            {
                // With inverted PWM, getter and setter switch to the max-demand field, and
                // MaximumDemand does the reverse. MinimumDemand thus always pairs with the
                // MinimumDutyCycle point on the chart.
                return this.InvertedPWM ? this.GetVspdMaxDemand() : this.GetVspdMinDemand();
            }

            set
            {
                if (this.InvertedPWM)
                {
                    this.SetVspdMaxDemand(value);
                }
                else
                {
                    this.SetVspdMinDemand(value);
                }

                // The Set helpers return without throwing on rejection and leave the model
                // unchanged. These notifications run either way, so the view rereads the stored
                // value and the chart is redrawn.
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.OnDemand);
                this.DrawChart();
            }
        }

        /// <summary>
        /// The get vspd min demand.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double GetVspdMinDemand()
        {
            // Speed mode reads the byte as RPM through SpeedInRPM. Torque mode turns it into
            // percent of full torque and converts it to the settings unit, so byte 255 reads as
            // 100 percent before conversion.
            return this.Model.RegMode == RegulationMode.Speed
                ? this.Model.UserMemory.SpeedInRPM(this.Model.VariableSpeedMinDemand, this.Model.UserMemory.DemandSpeedFactor)
                : this.ConvertDemand(
                    (this.Model.VariableSpeedMinDemand * 100.0) / 255,
                    UnitsType.PercentOfFullTorque,
                    this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
        }

        /// <summary>
        /// The get vspd max demand.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double GetVspdMaxDemand()
        {
            // Same conversion as GetVspdMinDemand, applied to VariableSpeedMaxDemand; byte 102
            // gives 40 percent before torque conversion.
            return this.Model.RegMode == RegulationMode.Speed
                ? this.Model.UserMemory.SpeedInRPM(this.Model.VariableSpeedMaxDemand, this.Model.UserMemory.DemandSpeedFactor)
                : this.ConvertDemand(
                    (this.Model.VariableSpeedMaxDemand * 100.0) / 255,
                    UnitsType.PercentOfFullTorque,
                    this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
        }

        /// <summary>
        /// The set vspd min demand.
        /// </summary>
        /// <param name="value">
        ///The value.
        /// </param>
        private void SetVspdMinDemand(double value)
        {
            // Only normal PWM is checked against MaximumDemand here; with MaximumDemand 50 the
            // limit is 49.8. In inverted mode this setter backs MaximumDemand, and the ordering
            // check runs in SetVspdMaxDemand instead.
            if (!this.InvertedPWM && value > this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON))
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }

            // Speed mode converts RPM to a byte with SpeedInByte and the demand speed factor.
            // Torque mode converts from the settings unit to percent and scales to the byte range,
            // so 20 percent becomes 51.
            if (this.Model.RegMode == RegulationMode.Speed)
            {
                this.Model.VariableSpeedMinDemand = (byte)(this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor));
            }
            else
            {
                this.Model.VariableSpeedMinDemand =
                                (byte)
                                Math.Round(
                                    this.ConvertDemand(
                                        value,
                                        this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits),
                                        UnitsType.PercentOfFullTorque) * 255 / 100);
            }
        }

        /// <summary>
        /// The set vspd max demand.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SetVspdMaxDemand(double value)
        {
            // Holds the largest value the user may enter, in the displayed unit; the error dialog
            // text also shows it.
            double displayedMaxDemand = 0;

            // In inverted mode this setter backs MinimumDemand, so it enforces the
            // minimum-below-maximum rule with the same DEMAND_EPSILON margin.
            if (this.InvertedPWM && value > this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON))
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return;
            }

            if (this.Model.RegMode == RegulationMode.Speed)
            {
                // The speed limit is the speed for byte 255 computed with the literal factor
                // 22.
                displayedMaxDemand = this.Model.UserMemory.SpeedInRPM(255, 22);

                if (value > displayedMaxDemand)
                {
                    this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, displayedMaxDemand), CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MaximumDemand);
                    return;
                }

                short newValue = this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor);

                // The unclamped SpeedInByte result sets the speed range. Above 255 selects
                // HighSpeedRange, below 129 selects LowSpeedRange, and 129 through 255 leaves
                // Model.SpeedRange as it was.
                if (newValue > 255)
                {
                    this.Model.SpeedRange = SpeedRange.High;
                }
                else if (newValue < 129)
                {
                    this.Model.SpeedRange = SpeedRange.Low;
                }

                this.Model.VariableSpeedMaxDemand = (byte)(this.Model.UserMemory.SpeedInByte((int)value, this.Model.UserMemory.DemandSpeedFactor));
            }
            else
            {
                // Torque mode allows up to 100 percent of full torque expressed in the settings
                // unit, rounded to two decimals. The same rounded figure is compared and shown in
                // the dialog.
                displayedMaxDemand = Math.Round(
                                   this.ConvertDemand(
                                      100,
                                      UnitsType.PercentOfFullTorque,
                                      this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits)),
                                   2);

                // Exceeding the limit shows it and renotifies MaximumDemand. The caller's own
                // notifications also follow because this method returns normally.
                if (value > displayedMaxDemand)
                {
                    this._interactivityService.MessageDialog(string.Format(CommonResource.Msg_MaxDemandValue, displayedMaxDemand), CommonResource.Title_EnrGRiterInputError);
                    this.OnPropertyChanged(() => this.MaximumDemand);
                    return;
                }

                // In motor memory is demand is stored in bytes.
                this.Model.VariableSpeedMaxDemand =
                              (byte)
                              Math.Round(
                                  this.ConvertDemand(
                                      value,
                                      this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits),
                                      UnitsType.PercentOfFullTorque) * 255 / 100f);
            }
        }

        /// <summary>
        /// Gets or sets the maximum demand.
        /// </summary>
        public double MaximumDemand
        {
            get
            {
                // Swapped the same way as MinimumDemand, so that with inverted PWM this value
                // still pairs with the MaximumDutyCycle end of the chart.
                return !this.InvertedPWM ? this.GetVspdMaxDemand() : this.GetVspdMinDemand();
            }

            set
            {
                if (this.InvertedPWM)
                {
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

        /// <summary>
        /// Gets the on demand.
        /// </summary>
        public double OnDemand
        {
            get
            {
                // With interpolation on, the turn-on demand equals MinimumDemand. Otherwise it
                // comes from UserMemory.GetIntersection, given the end points (MinimumDutyCycle,
                // MinimumDemand) and (MaximumDutyCycle, MaximumDemand) and OnDutyCycle as the x
                // value.
                if (this.OnDemandInterpolation)
                {
                    return this.MinimumDemand;
                }

                return UserMemory.GetIntersection(this.MinimumDutyCycle, this.MinimumDemand, this.MaximumDutyCycle, this.MaximumDemand, this.OnDutyCycle);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether inverted PWM.
        /// </summary>
        public bool InvertedPWM
        {
            get
            {
                return this.Model.UserMemory.InvertedPWM;
            }

            set
            {
                // The flag lives in user memory, and every duty-cycle and demand getter here reads
                // it there directly.
                this.Model.UserMemory.InvertedPWM = value;
                // Turning inversion on sets RescueModeDemand to 0 through its setter. In open loop
                // that stores byte 0; in closed loop it stores SpeedInByte(0).
                if (value)
                {
                    this.RescueModeDemand = 0;
                }

                // Every displayed PWM value depends on this flag through mirroring or the min/max
                // swap, so all of them are renotified before the chart is rebuilt.
                this.OnPropertyChanged(() => this.InvertedPWM);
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

        /// <summary>
        /// Gets or sets the feedback coefficient p.
        /// </summary>
        public short FeedbackCoefficientP
        {
            get { return this.Model.Kp; }
            set
            {
                // Only 0 to 255 is accepted, and any other value leaves Model.Kp unchanged. The
                // notification runs either way, so a rejected entry snaps back in the view without
                // a dialog. FeedbackCoefficientI and FeedbackCoefficientD follow the same rule.
                if (value >= 0 && value <= 255)
                {
                    this.Model.Kp = value;
                }

                this.OnPropertyChanged(() => this.FeedbackCoefficientP);
            }
        }

        /// <summary>
        /// Gets or sets the feedback coefficient i.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the feedback coefficient d.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the feedback preset.
        /// </summary>
        public string FeedbackPreset
        {
            get
            {
                // The preset is derived, not stored. The current P, I, D triple is matched exactly
                // against 32/32/48, 16/64/0 and 96/160/0 in list order. Any other triple reads as
                // Custom, and a hand-entered triple equal to a preset reads as that preset.
                if (this.FeedbackCoefficientP == 32 && this.FeedbackCoefficientI == 32 && this.FeedbackCoefficientD == 48)
                {
                    return this.FeedbackPresetList[0];
                }

                if (this.FeedbackCoefficientP == 16 && this.FeedbackCoefficientI == 64 && this.FeedbackCoefficientD == 0)
                {
                    return this.FeedbackPresetList[1];
                }

                if (this.FeedbackCoefficientP == 96 && this.FeedbackCoefficientI == 160 && this.FeedbackCoefficientD == 0)
                {
                    return this.FeedbackPresetList[2];
                }

                return this.FeedbackPresetList[3];
            }

            set
            {
                // IsCustomFeedback is cleared first. It is set again only when the value matches
                // none of the first three entries, which includes Custom itself and any unknown
                // string, and in that case the coefficients stay as they are.
                this.IsCustomFeedback = false;
                if (value == this.FeedbackPresetList[0])
                {
                    // Each coefficient goes through its property setter, which range-checks it and
                    // raises its own notification.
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
                    this.IsCustomFeedback = true;
                }

                this.OnPropertyChanged(() => this.FeedbackPreset);
            }
        }

        /// <summary>
        /// The _is custom feedback.
        /// </summary>
        private bool _isCustomFeedback;

        /// <summary>
        /// Gets or sets a value indicating whether is custom feedback.
        /// </summary>
        public bool IsCustomFeedback
        {
            get
            {
                return this._isCustomFeedback;
            }

            set
            {
                this.SetProperty(ref this._isCustomFeedback, value, () => this.IsCustomFeedback);
            }
        }

        /// <summary>
        /// Gets the demand maximum value.
        /// </summary>
        public double DemandMaximumValue
        {
            get
            {
                // Read in this class only by SetChartAxis, where it sets the top of the vertical
                // axis.
                return this.Model.DemandMaximumValue;
            }
        }

        /// <summary>
        /// The _vertical axis title.
        /// </summary>
        private string _verticalAxisTitle;

        /// <summary>
        /// Gets or sets the vertical axis title.
        /// </summary>
        public string VerticalAxisTitle
        {
            get
            {
                return this._verticalAxisTitle;
            }

            set
            {
                this.SetProperty(ref this._verticalAxisTitle, value, () => this.VerticalAxisTitle);
            }
        }

        /// <summary>
        /// The _vertical axis min.
        /// </summary>
        private int _verticalAxisMin;

        /// <summary>
        /// Gets or sets the vertical axis min.
        /// </summary>
        public int VerticalAxisMin
        {
            get
            {
                return this._verticalAxisMin;
            }

            set
            {
                this.SetProperty(ref this._verticalAxisMin, value, () => this.VerticalAxisMin);
            }
        }

        /// <summary>
        /// The _vertical axis max.
        /// </summary>
        private int _verticalAxisMax;

        /// <summary>
        /// Gets or sets the vertical axis max.
        /// </summary>
        public int VerticalAxisMax
        {
            get
            {
                return this._verticalAxisMax;
            }

            set
            {
                this.SetProperty(ref this._verticalAxisMax, value, () => this.VerticalAxisMax);
            }
        }

        /// <summary>
        /// The _horizontal axis title.
        /// </summary>
        private string _horizontalAxisTitle;

        /// <summary>
        /// Gets or sets the horizontal axis title.
        /// </summary>
        public string HorizontalAxisTitle
        {
            get
            {
                return this._horizontalAxisTitle;
            }

            set
            {
                this.SetProperty(ref this._horizontalAxisTitle, value, () => this.HorizontalAxisTitle);
            }
        }

        /// <summary>
        /// The _horizontal axis min.
        /// </summary>
        private int _horizontalAxisMin;

        /// <summary>
        /// Gets or sets the horizontal axis min.
        /// </summary>
        public int HorizontalAxisMin
        {
            get
            {
                return this._horizontalAxisMin;
            }

            set
            {
                this.SetProperty(ref this._horizontalAxisMin, value, () => this.HorizontalAxisMin);
            }
        }

        /// <summary>
        /// The _horizontal axis max.
        /// </summary>
        private int _horizontalAxisMax;

        /// <summary>
        /// Gets or sets the horizontal axis max.
        /// </summary>
        public int HorizontalAxisMax
        {
            get
            {
                return this._horizontalAxisMax;
            }

            set
            {
                this.SetProperty(ref this._horizontalAxisMax, value, () => this.HorizontalAxisMax);
            }
        }

        /// <summary>
        /// The _analysis data chart source.
        /// </summary>
        private ObservableCollection<AnalysisChartData> _analysisDataChartSource;

        /// <summary>
        /// Gets or sets the analysis data chart source.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
        {
            get
            {
                return this._analysisDataChartSource;
            }

            set
            {
                this.SetProperty(ref this._analysisDataChartSource, value, () => this.AnalysisDataChartSource);
            }
        }

        /// <summary>
        /// The _analysis data chart off source.
        /// </summary>
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;

        /// <summary>
        /// Gets or sets the analysis data chart off source.
        /// </summary>
        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
        {
            get
            {
                return this._analysisDataChartOffSource;
            }

            set
            {
                this.SetProperty(ref this._analysisDataChartOffSource, value, () => this.AnalysisDataChartOffSource);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether on demand interpolation.
        /// </summary>
        public bool OnDemandInterpolation
        {
            get { return this.Model.OnDemandInterpolation; }
            set
            {
                // The flag changes how OnDemand is computed, so OnDemand is renotified and both
                // chart series are rebuilt.
                this.Model.OnDemandInterpolation = value;
                this.OnPropertyChanged(() => this.OnDemandInterpolation);
                this.OnPropertyChanged(() => this.OnDemand);
                this.DrawChart();
            }
        }

        /// <summary>
        /// Gets the open adjustment popup request.
        /// </summary>
        public InteractionRequest<Notification> OpenAdjustmentPopupRequest { get; }

        /// <summary>
        /// The _selected output mode.
        /// </summary>
        private IdValueText _selectedOutputMode;

        /// <summary>
        /// Gets or sets the selected output mode.
        /// </summary>
        public IdValueText SelectedOutputMode
        {
            get
            {
                return this._selectedOutputMode;
            }

            set
            {
                this.SetProperty(ref this._selectedOutputMode, value, () => this.SelectedOutputMode);
                // The value must be non-null, and its Id is cast straight to OutputMode for
                // Model.OutputState.
                this.Model.OutputState = (OutputMode)value.Id;
            }
        }

        #endregion Properties

        /// <summary>
        /// Sets default items from metadata on the view and from the settings service.
        /// </summary>
        /// <exception cref="CorruptedMetadataException"></exception>
        protected override void SetDefaultItemsFromMetadata()
        {
            // Any failure while applying defaults, including one thrown by the selection setters,
            // is rethrown as CorruptedMetadataException with the original as inner exception.
            try
            {
                base.SetDefaultItemsFromMetadata();
                // Regulation mode takes the first item marked Selected. Output mode and braking
                // use Single, which throws when no item, or more than one, is marked.
                this.SelectedRegulationMode = this.MetadataConfigurations.RegulationModes.First(element => element.Selected);
                this.SelectedOutputMode =
                this.MetadataConfigurations.OutputModes.Single(m => m.Selected);

                this.SelectedBrakingEnabled =
                    this.MetadataConfigurations.BrakingOptions.Single(m => m.Selected);
            }
            catch (Exception ex)
            {
                throw new CorruptedMetadataException("Corrupted metadata", ex);
            }
        }

        /// <summary>
        /// Binds the model.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="resetUserMemoryGuid">
        /// flag to reset the Guid of the user memory.
        /// </param>
        public override void BindModel(ProgramConfigurationModel model, bool resetUserMemoryGuid = true)
        {
            // Throws InvalidCastException if model is not a 142RR configuration model.
            var _142RRConfigModel = (MELVAVEL142RRConfigurationModel)model;
            // Taps carry SuspendRegulationMode while the base binding and the selection setters
            // below run, including the regulation-mode setter; the flag is cleared once they have
            // finished.
            if (this.MotorTaps != null)
            {
                foreach (MotorTapViewModel tap in this.MotorTaps)
                {
                    tap.SuspendRegulationMode = true;
                }
            }

            base.BindModel(model, resetUserMemoryGuid);

            // Each selection is found by comparing the metadata item's Value text, ignoring case,
            // with the model value as a string. OutputState is read from UserMemory, and RegMode
            // and BrakingEnabled from the model. When nothing matches, the current selection
            // stays.
            var outputModel = this.MetadataConfigurations.OutputModes.Where(element => string.Equals(element.Value, _142RRConfigModel.UserMemory.OutputState.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (outputModel.Any())
            {
                this.SelectedOutputMode = outputModel.First(element => string.Equals(element.Value, _142RRConfigModel.UserMemory.OutputState.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var regMode = this.MetadataConfigurations.RegulationModes.Where(element => string.Equals(element.Value, _142RRConfigModel.RegMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            if (regMode.Any())
            {
                this.SelectedRegulationMode = this.MetadataConfigurations.RegulationModes.First(element => string.Equals(element.Value, _142RRConfigModel.RegMode.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            var brakingEnabled = this.MetadataConfigurations.BrakingOptions.Where(element => string.Equals(element.Value, _142RRConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            if (brakingEnabled.Any())
            {
                this.SelectedBrakingEnabled = this.MetadataConfigurations.BrakingOptions.First(element => string.Equals(element.Value, _142RRConfigModel.BrakingEnabled, StringComparison.CurrentCultureIgnoreCase));
            }

            if (this.MotorTaps != null)
            {
                foreach (MotorTapViewModel tap in this.MotorTaps)
                {
                    tap.SuspendRegulationMode = false;
                }
            }

            // SetPwmSignalValues refreshes display values only once _isInitialized is true, so the
            // explicit axis and chart calls here cover binding during construction.
            this.SetPwmSignalValues();
            this.SetChartAxis();
            this.DrawChart();

            if (resetUserMemoryGuid)
            {
                this.Model.ResetUserMemoryGuid();
            }

            // Only discrete-speed configurations have their tap view model rebuilt during binding.
            if (model.OpMode == OperatingMode.DiscreteSpeeds)
            {
                this.ConfigureMotorTaps(this.Model);
            }

            if (this.MotorTaps != null)
            {
                // After binding, the taps get RegulationModeChanged set to true whichever mode was
                // loaded.
                this.MotorTaps.RegulationModeChanged = true;
            }

            // The refresh flag is pulsed false then true here, the reverse of elsewhere, so it
            // ends true; a later true-then-false pulse then raises only the false change.
            this.RefreshMotorTaps = false;
            this.RefreshMotorTaps = true;
        }

        /// <summary>
        /// Sets demand unit from application settings.
        /// </summary>
        private void SetDemandUnitFromApplicationSettings()
        {
            // Until a regulation mode is selected, which happens when metadata defaults are
            // applied, the model's demand unit is left unchanged.
            if (this.SelectedRegulationMode == null)
            {
                return;
            }

            // Copies the torque unit from application settings into the model as the matching
            // user-memory unit.
            this.Model.DemandUnit = this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits);
        }

        /// <summary>
        /// Demand unit changed.
        /// </summary>
        /// <param name="args">
        /// The event args.
        /// </param>
        private void DemandUnitChanges(ValuesAndStatisticsChangedEventArgs args)
        {
            // Unit and display values are refreshed in every mode. Speed mode then stops, because
            // its displays are in RPM and do not depend on the torque unit.
            this.SetDemandUnitFromApplicationSettings();
            this.RefreshPWMDisplayValues();
            if (this.Model?.RegMode == RegulationMode.Speed)
            {
                return;
            }

            this.OnPropertyChanged(() => this.DemandUnitDescription);
            // Axis and chart are rebuilt only after construction has finished.
            if (this._isInitialized)
            {
                this.SetChartAxis();
                this.DrawChart();
            }

            // If the taps already use the new unit, the method ends without renotifying the axis
            // label. Otherwise the taps take the unit from the event args before the label is
            // renotified.
            if (this.MotorTaps?.TorqueUnit == (int)args.SelectedTorqueDemandUnit)
            {
                return;
            }

            if (this.MotorTaps != null)
            {
                this.MotorTaps.TorqueUnit = (int)args.SelectedTorqueDemandUnit;
            }

            this.OnPropertyChanged(() => this.VerticalAxisLabel);
        }

        /// <summary>
        /// Regulation mode unit changed.
        /// </summary>
        public void RegulationModeUnitChanged()
        {
            // The tap maximum follows the mode: 1400 in speed mode and the selected horsepower
            // maximum otherwise. A null user memory falls to the horsepower branch.
            if (this.MotorTaps != null)
            {
                if (this.Model.UserMemory?.RegMode == RegulationMode.Speed)
                {
                    this.MotorTaps.MaxTorque = 1400d;
                }
                else
                {
                    this.MotorTaps.MaxTorque = this.SelectedHorsepower.Max;
                }
            }

            this.SetDemandUnitFromApplicationSettings();
            this.OnPropertyChanged(() => this.DemandUnitDescription);
            // Variable speed has no taps, so only the PWM display is refreshed. Other modes tell
            // the taps whether speed mode is now selected, which requires SelectedRegulationMode
            // to be set.
            if (this.Model.OpMode == OperatingMode.VariableSpeed)
            {
                this.RefreshPWMDisplayValues();
            }
            else
            {
                if (this.MotorTaps != null)
                {
                    this.MotorTaps.RegulationModeChanged = this.SelectedRegulationMode.Id == (int)RegulationMode.Speed;
                }
            }
        }

        /// <summary>
        /// Sets configuration default values.
        /// </summary>
        public void SetConfigurationDefaultValues()
        {
            // Order matters. Metadata defaults come first so SelectedRegulationMode is set before
            // the demand unit is copied, and then axis and chart are built from the resulting
            // values.
            this.SetDefaultItemsFromMetadata();
            this.SetPwmSignalValues();
            this.SetChartAxis();
            this.DrawChart();
        }

        /// <summary>
        /// Check  Minimum Demand value.
        /// </summary>
        /// <param name="newValue">
        /// The new value.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsMinimumDemandValueValid(double newValue)
        {
            // Rejects negative values and values at or above MaximumDemand less the relative
            // margin, showing a dialog and returning false; with MaximumDemand 90 the limit is 90
            // - 0.36 = 89.64.
            if (newValue < 0)
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }

            if (newValue >= this.MaximumDemand - (this.MaximumDemand * DEMAND_EPSILON))
            {
                this._interactivityService.MessageDialog(CommonResource.Msg_MinDemandMaxDemandMinimumValue, CommonResource.Title_EnrGRiterInputError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check maximumdemand value.
        /// </summary>
        /// <param name="newValue">
        /// The new value.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsMaximumDemandValueValid(double newValue)
        {
            // The entered value is treated as percent of full torque and converted to the settings
            // unit, and MinimumDemand is converted the same way below. The limit is full output
            // torque in torque mode or the byte-255 speed with factor 22 in speed mode; any other
            // mode leaves it at 0.
            double newValueInShortValue = this.ConvertDemand(newValue, UnitsType.PercentOfFullTorque, this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
            double displayedMaxDemand = 0;
            if (this.Model.UserMemory.RegMode == RegulationMode.Torque)
            {
                displayedMaxDemand = this.Model.UserMemory.ConvertDemand(
                        this.Model.UserMemory.GetFullOutputTorque(),
                        UnitsType.UnSigned,
                        this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits));
            }
            else if (this.Model.UserMemory.RegMode == RegulationMode.Speed)
            {
                displayedMaxDemand = this.Model.UserMemory.SpeedInRPM(
                        255,
                        22);
            }

            // Inverted PWM requires the converted MinimumDemand to stay above the new value less
            // the margin and skips the upper limit. Normal PWM requires the value to be at most
            // the limit and MinimumDemand to stay below the value less the margin.
            if (this.InvertedPWM)
            {
                if (this.ConvertDemand(this.MinimumDemand, UnitsType.PercentOfFullTorque, this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits)) <= newValueInShortValue - (newValueInShortValue * DEMAND_EPSILON))
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }
            else
            {
                if (newValueInShortValue > displayedMaxDemand)
                {
                    this._interactivityService.MessageDialog(
                        string.Format(CommonResource.Msg_MaxDemandValue, displayedMaxDemand),
                        CommonResource.Title_EnrGRiterInputError);
                    return false;
                }

                if (this.ConvertDemand(this.MinimumDemand, UnitsType.PercentOfFullTorque, this.ConvertTorqueDemandUnitToUserMemoryUnit(this._applicationSettingsService.ValuesAndStatistics.TorqueDemandUnits)) >= newValueInShortValue - (newValueInShortValue * DEMAND_EPSILON))
                {
                    this._interactivityService.MessageDialog(CommonResource.Msg_MaxDemandMinDemanMinimumValue, CommonResource.Title_EnrGRiterInputError);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calculate on duty cycle.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double CalculateOnDutyCycle()
        {
            // Same arithmetic as the normal-PWM branch of the OnDutyCycle getter, ignoring
            // InvertedPWM.
            return this.Model.VariableSpeedOn * 100.0 / 255;
        }

        /// <summary>
        /// Calculate minimum duty cycle.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double CalculateMinDutyCycle()
        {
            // Same arithmetic as the normal-PWM branch of the MinimumDutyCycle getter, ignoring
            // InvertedPWM.
            return this.Model.VariableSpeedOff * 100.0 / 255;
        }

        /// <summary>
        /// Calculate minimum demand value.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double CalculateMinDemand()
        {
            // Multiplies by 100f, so the division is floating-point and keeps fractions: 51 gives
            // 20 and 52 about 20.39.
            return this.Model.VariableSpeedMinDemand * 100f / 255;
        }

        /// <summary>
        /// Gets the turn on point as percent.
        /// </summary>
        private double TurnOnPointAsPercent
        {
            // Divides by 255.0 first, giving a fractional percentage: 51 gives 20.0 and 128 about
            // 50.2.
            get { return (this.Model.VariableSpeedOn / 255.0) * 100.0; }
        }

        /// <summary>
        /// Gets the turn off point as percent.
        /// </summary>
        private double TurnOffPointAsPercent
        {
            // Same floating-point percentage as TurnOnPointAsPercent, taken from VariableSpeedOff.
            get { return (this.Model.VariableSpeedOff / 255.0) * 100.0; }
        }

        /// <summary>
        /// Refresh values of the current PWM signal.
        /// </summary>
        private void RefreshPWMDisplayValues()
        {
            // Nothing is refreshed before construction completes. Afterwards all four demand
            // values are renotified and axis and chart rebuilt, because a unit or mode change
            // alters every converted value.
            if (this._isInitialized)
            {
                this.OnPropertyChanged(() => this.OnDemand);
                this.OnPropertyChanged(() => this.OffDemand);
                this.OnPropertyChanged(() => this.MinimumDemand);
                this.OnPropertyChanged(() => this.MaximumDemand);
                this.SetChartAxis();
                this.DrawChart();
            }
        }

        /// <summary>
        /// Set the chart axis.
        /// </summary>
        private void SetChartAxis()
        {
            // Percent of Duty Cycle is a a percentage number not a byte.
            // Demand is a byte and can be reviewed as a percentage.
            this.HorizontalAxisMax = 100;
            // The horizontal axis always spans duty cycle 0 to 100 percent, whatever the PWM
            // inversion.
            this.HorizontalAxisMin = 0;
            // The vertical axis top is DemandMaximumValue rounded to a whole number, so 99.6 gives
            // 100.
            this.VerticalAxisMax = (int)Math.Round(this.DemandMaximumValue, 0);
            this.VerticalAxisMin = 0;
        }

        /// <summary>
        /// Draw the chart.
        /// </summary>
        private void DrawChart()
        {
            // New collections are built on every call and assigned through the properties, so
            // bindings receive a property change rather than separate add events.
            this.AnalysisDataChartSource = new ObservableCollection<AnalysisChartData>();
            this.AnalysisDataChartOffSource = new ObservableCollection<AnalysisChartData>();
            // The off series outlines the area from MinimumDutyCycle to OnDutyCycle: up from the
            // axis, across to the turn-on point, and back down. With minimum 20, on 30 and demands
            // 10 and 15, the points are (20,0), (20,10), (30,15), (30,0).
            this.AnalysisDataChartOffSource.Add(new AnalysisChartData { X = this.MinimumDutyCycle, Y = 0 });
            this.AnalysisDataChartOffSource.Add(new AnalysisChartData { X = this.MinimumDutyCycle, Y = this.MinimumDemand });
            this.AnalysisDataChartOffSource.Add(new AnalysisChartData { X = this.OnDutyCycle, Y = this.OnDemand });
            this.AnalysisDataChartOffSource.Add(new AnalysisChartData { X = this.OnDutyCycle, Y = 0 });

            // Collection for chart on
            this.AnalysisDataChartSource.Add(new AnalysisChartData { X = this.OnDutyCycle, Y = 0 });
            // The on series starts where the off series ends and runs to the maximum point, for
            // example (30,0), (30,15), (100,90), (100,0).
            this.AnalysisDataChartSource.Add(new AnalysisChartData { X = this.OnDutyCycle, Y = this.OnDemand });
            this.AnalysisDataChartSource.Add(new AnalysisChartData { X = this.MaximumDutyCycle, Y = this.MaximumDemand });
            this.AnalysisDataChartSource.Add(new AnalysisChartData { X = this.MaximumDutyCycle, Y = 0 });
        }

        /// <summary>
        /// Set the PWM signal values on a configuration.
        /// </summary>
        private void SetPwmSignalValues()
        {
            // Takes the unit from application settings before refreshing, so the displayed demands
            // use the current unit.
            this.SetDemandUnitFromApplicationSettings();
            this.RefreshPWMDisplayValues();
        }

        /// <summary>
        /// Convert torque demand unit to user memory unit.
        /// </summary>
        /// <param name="unit">
        /// The unit.
        /// </param>
        /// <returns>
        /// The <see cref="UnitsType"/>.
        /// </returns>
        private UnitsType ConvertTorqueDemandUnitToUserMemoryUnit(TorqueDemandUnits unit)
        {
            // Maps settings units to user-memory units: NewtonMeter (the same value as Newton) to
            // SignedPercent, and Percentage or any unlisted value to PercentOfFullTorque.
            // ConvertUserMemoryUnitToTorqueDemandUnit reverses the mapping, so the listed
            // values round-trip.
            switch (unit)
            {
                case TorqueDemandUnits.NewtonMeter:
                    return UnitsType.SignedPercent;
                case TorqueDemandUnits.Percentage:
                default:
                    return UnitsType.PercentOfFullTorque;
            }
        }

        /// <summary>
        /// Convert user memory unit to torque demand unit.
        /// </summary>
        /// <param name="unit">
        /// The unit.
        /// </param>
        /// <returns>
        /// The <see cref="TorqueDemandUnits"/>.
        /// </returns>
        private TorqueDemandUnits ConvertUserMemoryUnitToTorqueDemandUnit(UnitsType unit)
        {
            // The reverse mapping; any unlisted user-memory unit reads as Percentage.
            switch (unit)
            {
                case UnitsType.SignedPercent:
                    return TorqueDemandUnits.NewtonMeter;
                case UnitsType.UnSigned:
                    return TorqueDemandUnits.Newton;
                case UnitsType.PercentOfFullTorque:
                default:
                    return TorqueDemandUnits.Percentage;
            }
        }

        /// <summary>
        /// Converts demand depending on the unit type in the parameters.
        /// </summary>
        /// <param name="demandValue">
        /// The demand value.
        /// </param>
        /// <param name="fromUnit">
        /// The from unit.
        /// </param>
        /// <param name="toUnit">
        /// The to unit.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private double ConvertDemand(double demandValue, UnitsType fromUnit, UnitsType toUnit)
        {
            // Open-loop demand conversions in this class go through this wrapper or straight
            // through UserMemory.ConvertDemand, so both give the same results.
            return this.Model.UserMemory.ConvertDemand(demandValue, fromUnit, toUnit);
        }

        /// <summary>
        /// The demand value.
        /// </summary>
        /// <param name="displayedDemand">
        /// The displayed demand.
        /// </param>
        /// <returns>
        /// The <see cref="short"/>.
        /// </returns>
        private short DemandValue(double displayedDemand)
        {
            // Converts from the model's own DemandUnit, not the settings unit, to percent of full
            // torque. The short cast then drops the fraction, so 20.9 becomes 20, before
            // ProperDemandInByte receives it with false.
            double converted = this.Model.UserMemory.ConvertDemand(displayedDemand, this.Model.DemandUnit, UnitsType.PercentOfFullTorque);

            return this.Model.UserMemory.ProperDemandInByte((short)converted, false);
        }

        /// <summary>
        /// Fills demand taps
        /// </summary>
        private void FillDemandTaps()
        {
        }
    }
}
