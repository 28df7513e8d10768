/*
 * Wraps one motor tap model for editing, writing every change to demand, delays, slew rates or
 * rotation direction straight back to the model; delays and slew rates are converted to settings
 * through user memory. Demand is held in raw scaled units capped at 2047, and DisplayValue shows
 * it in the unit chosen by the regulation mode and the application settings. Setting either one
 * recomputes the other through GetDisplayValue and GetDemandValue. A change of unit, maximum
 * torque or regulation mode only triggers a DisplayValue refresh, and the integer *Value
 * properties are rounded wrappers over the double ones.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Mvvm;

using System;

using System.Xml.Serialization;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    /// <summary>
    /// Serialised under the XML element name Tap.
    /// </summary>
    [XmlRoot("Tap")]
    public class MotorTapViewModel : BindableBase, IPivotGridItem
    {
        private readonly UserMemory _userMemory;
        /// <summary>
        /// Upper limit of raw demand: DemandValue caps at it, and flow and torque display values
        /// cap at its converted value.
        /// </summary>
        private const ushort _maxScaledDemand = 2047;
        /// <summary>
        /// Read only in GetDemandValue, to rescale speed demand.
        /// </summary>
        private const short _maxSpeed = 2967;

        #region Fields

        private IApplicationSettingsService _settingsService;

        /// <summary>
        /// Resolved from the service locator on first use and then cached; the units used for
        /// display and demand come from it.
        /// </summary>
        private IApplicationSettingsService SettingsService
        {
            get { return _settingsService ?? (_settingsService = ServiceLocator.Current.GetInstance<IApplicationSettingsService>()); }
        }

        private bool _isEnabled = true;

        private string _displayName;
        private string _chartName;
        private string _backgroundColor;

        private double _offDelay;
        private double _onDelay;
        public double _onSlewRate;
        public double _offSlewRate;
        private double _demandValue;
        private RotationDirection _RotationDirection;
        private double _displayValue;
        private int _tapsCount;
        private int _torqueUnit;
        private ControlVoltage _voltageInputType;
        private double _maxTorque;

        #endregion Fields

        /// <summary>
        /// Model must be assigned before RotationDirection and DemandValue, because their setters
        /// write through to it. The MaxTorque setter runs while _userMemory is still null, so
        /// GetDisplayValue takes the torque-unit branch at that point.
        /// </summary>
        public MotorTapViewModel(MotorTapModel model, int tapsCount, int torqueUnit, ControlVoltage voltageInputType, UserMemory userMemory, double maxTorque)
        {

            _tapsCount = tapsCount;
            _torqueUnit = torqueUnit;
            _voltageInputType = voltageInputType;
            MaxTorque = maxTorque;
            _userMemory = userMemory;
            Model = model;

            RotationDirection = model.RotationDirection;
            DemandValue = model.Demand;

            int delay;
            // Delays and slew rates come from user memory as strings; a value that does not parse
            // as an integer leaves the property at zero and the model's field unchanged.
            if (Int32.TryParse(userMemory.RptOffDelay(model.MotorTap, userMemory), out delay))
            {
                OffDelay = delay;
            }
            if (Int32.TryParse(userMemory.RptOnDelay(model.MotorTap, userMemory), out delay))
            {
                OnDelay = delay;
            }

            Int32 slewRate;
            if (Int32.TryParse(userMemory.RptSlewOn(model.MotorTap, userMemory), out slewRate))
            {
                OnSlewRate = slewRate;
            }

            Int32 slewRateOff;
            if (Int32.TryParse(userMemory.RptSlewOff(model.MotorTap, userMemory), out slewRateOff))
            {
                OffSlewRate = slewRateOff;
            }
        }

        public MotorTapModel Model { get; set; }

        public string DisplayName { get { return _displayName; } set { SetProperty(ref _displayName, value); } }

        public string ChartName { get { return _chartName; } set { SetProperty(ref _chartName, value); } }

        public string BackgroundColor { get { return _backgroundColor; } set { SetProperty(ref _backgroundColor, value); } }

        /// <summary>
        /// Keeps seconds here and writes the converted setting to the model. Convert.ToInt16 rounds
        /// half to even (2.5 becomes 2) and throws OverflowException outside the short range.
        /// </summary>
        public double OffDelay
        {
            get { return _offDelay; }
            set
            {
                SetProperty(ref _offDelay, value);
                Model.OffDelay = _userMemory.DelaySecondsToSetting(Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// Uses the same conversion and rounding as OffDelay.
        /// </summary>
        public double OnDelay
        {
            get { return _onDelay; }
            set
            {
                SetProperty(ref _onDelay, value);
                Model.OnDelay = _userMemory.DelaySecondsToSetting(Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// Slew rates follow the delay pattern but convert through SlewRateSecondsToSetting.
        /// </summary>
        public double OnSlewRate
        {
            get { return _onSlewRate; }
            set
            {
                SetProperty(ref _onSlewRate, value);
                Model.OnSlewRate = _userMemory.SlewRateSecondsToSetting(Convert.ToInt16(value));
            }
        }

        public double OffSlewRate
        {
            get
            {
                return _offSlewRate;
            }
            set
            {
                SetProperty(ref _offSlewRate, value);
                Model.OffSlewRate = _userMemory.SlewRateSecondsToSetting(Convert.ToInt16(value));
            }
        }

        /// <summary>
        /// Holds raw demand. An unchanged value still rewrites Model.Demand but skips the display
        /// refresh. Values above 2047 are capped, e.g. 3000 is stored as 2047, and no lower bound
        /// is applied here. A real change recomputes DisplayValue without converting it back.
        /// </summary>
        public double DemandValue
        {
            get { return _demandValue; }
            set
            {
                if (_demandValue == value)
                {
                    Model.Demand = value;
                    return;
                }

                if (value > _maxScaledDemand) { value = _maxScaledDemand; }

                SetProperty(ref _demandValue, value);

                SetProperty(ref _displayValue, GetDisplayValue(value), nameof(DisplayValue));
                Model.Demand = value;

            }
        }

        public RotationDirection RotationDirection
        {
            get { return _RotationDirection; }
            set
            {

                SetProperty(ref _RotationDirection, value);
                Model.RotationDirection = value;
            }
        }


        /// <summary>
        /// Recomputes DisplayValue for the current regulation mode from the unchanged raw demand;
        /// does nothing when there is no user memory.
        /// </summary>
        public void RegulationModeChanged()
        {
            if (_userMemory == null) return;
            SetProperty(ref _displayValue, GetDisplayValue(DemandValue), nameof(DisplayValue));
        }

        /// <summary>
        /// Read only by GetDemandValue, where true skips the speed rescaling.
        /// </summary>
        public bool SuspendRegulationMode { get; set; }

        /// <summary>
        /// Converts a value in display units back to raw demand. Setting DemandValue refreshes
        /// _displayValue from the round-trip value, and the outer SetProperty afterwards makes the
        /// value clamped here the one shown.
        /// </summary>
        public double DisplayValue
        {
            get { return _displayValue; }
            set
            {
                if (value == _displayValue) return;
                // Speed mode clamps to full output and raises any positive value below the minimum
                // speed up to that minimum, keeping 0 as 0; e.g. with a minimum of 300, 100
                // becomes 300. The fraction is dropped before SpeedInByte.
                if (_userMemory.RegMode == RegulationMode.MaxSpeed)
                {
                    var fullOutput = _userMemory.GetFullOutput();
                    if (value > fullOutput) value = fullOutput;
                    var minSpeed = _userMemory.GetMinSpeed();
                    if (value < minSpeed && value > 0) value = minSpeed;
                    DemandValue = _userMemory.SpeedInByte((int)value);
                    SetProperty(ref _displayValue, value);
                }

                else if (_userMemory.RegMode == RegulationMode.MaxFlow)
                {
                    // Flow mode caps at the display value of full demand and floors at 0.
                    if (value > GetDisplayValue(_maxScaledDemand)) value = GetDisplayValue(_maxScaledDemand);
                    if (value < 0) value = 0;
                    DemandValue = GetDemandValue(value);
                    SetProperty(ref _displayValue, value);
                }
                else
                {
                    // Torque mode caps at the display value of full demand; negative values are
                    // not raised.
                    if (value > GetDisplayValue(_maxScaledDemand)) value = GetDisplayValue(_maxScaledDemand);
                    DemandValue = GetDemandValue(value);
                    SetProperty(ref _displayValue, value);
                }

            }
        }

        /// <summary>
        /// Integer views of the delay and slew properties, where Convert.ToInt32 rounds half to
        /// even. OnSlewValue and OnSlewRateValue both map to OnSlewRate, and OffSlewValue and
        /// OffSlewRateValue both map to OffSlewRate.
        /// </summary>
        public int OffDelayValue
        {
            get
            {
                return Convert.ToInt32(OffDelay);
            }
            set { OffDelay = value; }
        }

        public int OnDelayValue
        {
            get
            {
                return Convert.ToInt32(OnDelay);
            }
            set { OnDelay = value; }
        }

        public int OffSlewValue
        {
            get
            {
                return Convert.ToInt32(OffSlewRate);
            }
            set { OffSlewRate = value; }
        }

        public int OnSlewValue
        {
            get
            {
                return Convert.ToInt32(OnSlewRate);
            }
            set { OnSlewRate = value; }
        }

        public int OnSlewRateValue
        {
            get
            {
                return Convert.ToInt32(OnSlewRate);
            }
            set { OnSlewRate = value; }
        }

        public int OffSlewRateValue
        {
            get
            {
                return Convert.ToInt32(OffSlewRate);
            }
            set { OffSlewRate = value; }
        }

        public RotationDirection RotationDirectionValue
        {
            get
            {
                return RotationDirection;
            }
            set { RotationDirection = value; }
        }

        public int TapsCount
        {
            get { return _tapsCount; }
            set { SetProperty(ref _tapsCount, value); }
        }

        /// <summary>
        /// The unit actually used is read from the settings service, not from this field; setting
        /// it only forces DisplayValue to be recomputed.
        /// </summary>
        public int TorqueUnit
        {
            get { return _torqueUnit; }
            set
            {
                SetProperty(ref _torqueUnit, value);
                SetProperty(ref _displayValue, GetDisplayValue(DemandValue), nameof(DisplayValue));
            }
        }

        public ControlVoltage VoltageInputType
        {
            get { return _voltageInputType; }
            set
            {
                SetProperty(ref _voltageInputType, value);
            }
        }

        /// <summary>
        /// The ounce and newton-metre conversions depend on MaxTorque, so the display is recomputed
        /// from the current raw demand.
        /// </summary>
        public double MaxTorque
        {
            get { return _maxTorque; }
            set
            {
                SetProperty(ref _maxTorque, value);
                SetProperty(ref _displayValue, GetDisplayValue(_demandValue), nameof(DisplayValue));
            }
        }

        /// <summary>
        /// Disabling sets raw demand to zero, which is also written to the model; enabling again
        /// leaves demand at zero.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                SetProperty(ref _isEnabled, value);
                if (value == false)
                {
                    DemandValue = 0;
                }
            }
        }

        /// <summary>
        /// Converts raw demand to display units. Speed mode truncates to short and uses SpeedInRPM.
        /// Flow mode takes percent, Cfm or M3ph from the settings and rounds to whole numbers, with
        /// Cfm and M3ph scaled by full output. Any other mode, or null user memory, uses the torque
        /// unit from the settings: percent and ounces to one decimal, newton-metres to three, with
        /// the last two scaled by MaxTorque. An unknown unit returns the raw value.
        /// </summary>
        private double GetDisplayValue(double value)
        {
            if (_userMemory?.RegMode == RegulationMode.MaxSpeed)
            {
                return _userMemory.SpeedInRPM((short)value);
            }

            if (_userMemory?.RegMode == RegulationMode.MaxFlow)
            {
                switch (SettingsService.ValuesAndStatistics.AirFlowDemandUnits)
                {
                    case AirflowDemandUnits.Percent:
                        return Math.Round(DemandUnitConverterHelper.DemandToPercentage(value), 0);

                    case AirflowDemandUnits.CFM:
                        return Math.Round(DemandUnitConverterHelper.DemandToCfm(value, _userMemory.GetFullOutput()), 0);

                    case AirflowDemandUnits.M3H:
                        return Math.Round(DemandUnitConverterHelper.DemandToCmh(value, _userMemory.GetFullOutput()), 0);

                    default:
                        return value;
                }
            }

            switch (SettingsService.ValuesAndStatistics.TorqueDemandUnits)
            {
                case TorqueDemandUnits.Percent:
                    return Math.Round(DemandUnitConverterHelper.DemandToPercentage(value), 1);

                case TorqueDemandUnits.English:
                    return Math.Round(DemandUnitConverterHelper.DemandToOz(value, MaxTorque), 1);

                case TorqueDemandUnits.Metrics:
                    return Math.Round(DemandUnitConverterHelper.DemandToNewton(value, MaxTorque), 3);

                default:
                    return value;
            }
        }

        /// <summary>
        /// Reverses GetDisplayValue for flow and torque units, without rounding. Only MaxFlow is
        /// tested first, so speed mode goes through the torque-unit branch here.
        /// </summary>
        private double GetDemandValue(double value)
        {
            double dValue;
            if (_userMemory.RegMode == RegulationMode.MaxFlow)
            {
                switch (SettingsService.ValuesAndStatistics.AirFlowDemandUnits)
                {
                    case AirflowDemandUnits.Percent:
                        dValue = DemandUnitConverterHelper.PercentageToDemand(value);
                        break;

                    case AirflowDemandUnits.CFM:
                        dValue = DemandUnitConverterHelper.CfmToDemand(value, _userMemory.GetFullOutput());
                        break;

                    case AirflowDemandUnits.M3H:
                        dValue = DemandUnitConverterHelper.CmhToDemand(value, _userMemory.GetFullOutput());
                        break;

                    default:
                        dValue = value;
                        break;
                }
            }
            else
            {
                switch (SettingsService.ValuesAndStatistics.TorqueDemandUnits)
                {
                    case TorqueDemandUnits.Percent:
                        dValue = DemandUnitConverterHelper.PercentageToDemand(value);
                        break;

                    case TorqueDemandUnits.English:
                        dValue = DemandUnitConverterHelper.OzToDemand(value, MaxTorque);
                        break;

                    case TorqueDemandUnits.Metrics:
                        dValue = DemandUnitConverterHelper.NewtonToDemand(value, MaxTorque);
                        break;

                    default:
                        dValue = value;
                        break;
                }
            }

            // In speed mode, unless suspended, the result is rescaled by 2047/2967; e.g. 2967
            // becomes 2047.
            if (_userMemory?.RegMode == RegulationMode.MaxSpeed && !SuspendRegulationMode)
            {
                return dValue * _maxScaledDemand / _maxSpeed;
            }

            return dValue;
        }
    }
}
