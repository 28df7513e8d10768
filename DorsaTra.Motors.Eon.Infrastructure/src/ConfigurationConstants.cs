/*
 * Defines the string keys that name Eon configuration elements, such as pole and pulse counts,
 * test mode, airflow constants, control gains, and multiplier and adjustment factors. Because
 * these are C# const strings, their values are compiled into every assembly that uses them, so a
 * changed value reaches callers only after they are rebuilt. The values follow mixed spelling
 * conventions (camelCase such as testMode, PascalCase such as DemandUnits, and snake_case
 * field_select_taps), and no two keys share a value. Any use must match the exact spelling and
 * case.
 */
namespace DorsaTra.Motors.Eon.Infrastructure
{
    /// <summary>
    /// Eon configuration constants.
    /// </summary>
    public static class ConfigurationConstants
    {                
        /// <summary>
        /// The pole count.
        /// </summary>
        public const string SR_POLES_ELEMENT = "poles";

        /// <summary>
        /// The pulse count.
        /// </summary>
        public const string SR_PULSES_ELEMENT = "pulses";

        /// <summary>
        /// The input frequency output format element.
        /// </summary>
        public const string SR_INPUT_FREQUENCY_ELEMENT = "inputFrequency";

        /// <summary>
        /// The output state Format Element.
        /// </summary>
        public const string SR_OUTPUT_STATE_ELEMENT = "outputState";

        /// <summary>
        /// The test mode Format Element.
        /// </summary>
        public const string SR_TEST_MODE_ELEMENT = "testMode";

        /// <summary>
        /// The emulate 2p3 airflow
        /// </summary>
        public const string SR_EMULATE_2P3_AIRFLOW = "Emulate2P3Airflow";

        /// <summary>
        /// The imported from 2p3
        /// </summary>
        public const string SR_IMPORTED_FROM_2P3 = "ImportedFrom2P3";

        /// <summary>
        /// The airflow demand maximum
        /// </summary>
        public const string SR_AIRFLOW_MAX_DEMAND = "AirflowDemandMax";

        /// <summary>
        /// The demand units
        /// </summary>
        public const string SR_DEMAND_UNITS = "DemandUnits";

        /// <summary>
        /// The demand floor
        /// </summary>
        public const string SR_DEMAND_FLOOR = "DemandFloor";

        /// <summary>
        /// The line g
        /// </summary>
        public const string SR_LINE_G = "LineG";

        /// <summary>
        /// The line o
        /// </summary>
        public const string SR_LINE_O = "LineO";

        /// <summary>
        /// The forced emergency
        /// </summary>
        public const string SR_FORCED_EMERGENCY = "ForcedEM";

        /// <summary>
        /// The alt k multipliers
        /// </summary>
        public const string SR_ALT_K_MULTIPLIERS = "AltKMultipliers";

        /// <summary>
        /// The v spd slew rate on
        /// </summary>
        public const string SR_VSPD_SLEW_RATE_ON = "VSpdSlewRate";

        /// <summary>
        /// The v spd alternate w
        /// </summary>
        public const string SR_VSPD_ALTERNATE_W = "VSpdAlternateW";

        /// <summary>
        /// The hp auxiliary heat
        /// </summary>
        public const string SR_HP_AUXILIARY_HEAT = "HPAuxHeat";

        /// <summary>
        /// The v spd instant off
        /// </summary>
        public const string SR_VSPD_INSTANT_OFF = "VSpdInstantOff";

        /// <summary>
        /// The field select taps
        /// </summary>
        public const string SR_FIELD_SELECT_TAPS = "field_select_taps";

        /// <summary>
        /// The airflow constant a1
        /// </summary>
        public const string SR_AIRFLOW_CONST_A1 = "A1";
        /// <summary>
        /// The airflow constant A2
        /// </summary>
        public const string SR_AIRFLOW_CONST_A2 = "A2";
        /// <summary>
        /// The airflow constant A3
        /// </summary>
        public const string SR_AIRFLOW_CONST_A3 = "A3";
        /// <summary>
        /// The airflow constant A4
        /// </summary>
        public const string SR_AIRFLOW_CONST_A4 = "A4";
        /// <summary>
        /// The airflow constant K0
        /// </summary>
        public const string SR_AIRFLOW_CONST_K0 = "K0";
        /// <summary>
        /// The airflow constant K1
        /// </summary>
        public const string SR_AIRFLOW_CONST_K1 = "K1";
        /// <summary>
        /// The airflow constant K2
        /// </summary>
        public const string SR_AIRFLOW_CONST_K2 = "K2";
        /// <summary>
        /// The airflow constant K3
        /// </summary>
        public const string SR_AIRFLOW_CONST_K3 = "K3";
        /// <summary>
        /// The airflow constant K4
        /// </summary>
        public const string SR_AIRFLOW_CONST_K4 = "K4";
        /// <summary>
        /// The airflow constant K5
        /// </summary>
        public const string SR_AIRFLOW_CONST_K5 = "K5";
        /// <summary>
        /// The airflow constant K6
        /// </summary>
        public const string SR_AIRFLOW_CONST_K6 = "K6";

        /// <summary>
        /// This is one of the few keys, like the A and K keys, whose value repeats the constant
        /// name after SR_ exactly. Elsewhere names and values differ (SR_FORCED_EMERGENCY is
        /// "ForcedEM" and SR_VSPD_SLEW_RATE_ON is "VSpdSlewRate"), so search by value, not by name,
        /// when tracing where a key is used.
        /// </summary>
        public const string SR_CFM_Algo_Ver = "CFM_Algo_Ver";
        /// <summary>
        /// The original airflow constant A1
        /// </summary>
        public const string SR_ORIGINAL_AIRFLOW_CONST_A1 = "OrigA1";
        /// <summary>
        /// The original airflow constant A2
        /// </summary>
        public const string SR_ORIGINAL_AIRFLOW_CONST_A2 = "OrigA2";
        /// <summary>
        /// The original airflow constant A3
        /// </summary>
        public const string SR_ORIGINAL_AIRFLOW_CONST_A3 = "OrigA3";
        /// <summary>
        /// The original airflow constant A4
        /// </summary>
        public const string SR_ORIGINAL_AIRFLOW_CONST_A4 = "OrigA4";

        /// <summary>
        /// The Ki constant.
        /// </summary>
        public const string SR_CONST_KI = "Ki";

        /// <summary>
        /// The Kp constant.
        /// </summary>
        public const string SR_CONST_KP = "Kp";

        /// <summary>
        /// The Kd constant.
        /// </summary>
        public const string SR_CONST_KD = "Kd";

        /// <summary>
        /// The hi limit speed
        /// </summary>
        public const string SR_HI_LIMIT_SPEED = "HiLimitSpeed";

        /// <summary>
        /// The hi limit rate
        /// </summary>
        public const string SR_HI_LIMIT_RATE = "HiLimitRate";

        /// <summary>
        /// The hi limit osc
        /// </summary>
        public const string SR_HI_LIMIT_OSC = "HiLimitOsc";

        /// <summary>
        /// The aux out low spd
        /// </summary>
        public const string SR_AUX_OUT_LOW_SPD = "AuxOutLoSpeed";

        /// <summary>
        /// The aux out blink
        /// </summary>
        public const string SR_AUX_OUT_BLINK = "AuxOutBlink";

        /// <summary>
        /// The mult k fan
        /// </summary>
        public const string SR_MULT_K_FAN = "Mult_K_Fan";

        /// <summary>
        /// The mult k de hum
        /// </summary>
        public const string SR_MULT_K_DEHUM = "Mult_K_DeHum";

        /// <summary>
        /// The mult k speed high
        /// </summary>
        public const string SR_MULT_K_2SPEED_HI = "Mult_K_2SpeedHi";

        /// <summary>
        /// The mult k speed low
        /// </summary>
        public const string SR_MULT_K_2SPEED_LO = "Mult_K_2SpeedLo";

        /// <summary>
        /// The mult k comb
        /// </summary>
        public const string SR_MULT_K_COMB = "Mult_K_Comb";

        /// <summary>
        /// The mult k emergency
        /// </summary>
        public const string SR_MULT_K_EMERGENCY = "Mult_K_Emergency";

        /// <summary>
        /// The mult k zone cool
        /// </summary>
        public const string SR_MULT_K_ZONE_COOL = "Mult_K_Zone_Cool";

        /// <summary>
        /// The mult k zone heat
        /// </summary>
        public const string SR_MULT_K_ZONE_HEAT = "Mult_K_Zone_Heat";

        /// <summary>
        /// The mult k zone heatpump
        /// </summary>
        public const string SR_MULT_K_ZONE_HEATPUMP = "Mult_K_Zone_HeatPump";

        /// <summary>
        /// The mult k zone emergency
        /// </summary>
        public const string SR_MULT_K_ZONE_EMERGENCY = "Mult_K_Zone_Emergency";

        /// <summary>
        /// The adj factor v spd hi
        /// </summary>
        public const string SR_ADJ_FACTOR_VSPD_HI = "AdjFctr_VSpd_Hi";

        /// <summary>
        /// The adj factor v spd lo
        /// </summary>
        public const string SR_ADJ_FACTOR_VSPD_LO = "AdjFctr_VSpd_Lo";

        /// <summary>
        /// The adj factor fan hi
        /// </summary>
        public const string SR_ADJ_FACTOR_FAN_HI = "AdjFctr_Fan_Hi";

        /// <summary>
        /// The adj factor fan lo
        /// </summary>
        public const string SR_ADJ_FACTOR_FAN_LO = "AdjFctr_Fan_Lo";

        /// <summary>
        /// The adj factor hum normal hi
        /// </summary>
        public const string SR_ADJ_FACTOR_HUM_NORM_HI = "AdjFctr_HumNorm_Hi";

        /// <summary>
        /// The adj factor hum normal lo
        /// </summary>
        public const string SR_ADJ_FACTOR_HUM_NORM_LO = "AdjFctr_HumNorm_Lo";

        /// <summary>
        /// The adj factor hum hi hi
        /// </summary>
        public const string SR_ADJ_FACTOR_HUM_HI_HI = "AdjFctr_HumHi_Hi";

        /// <summary>
        /// The adj factor hum hi lo
        /// </summary>
        public const string SR_ADJ_FACTOR_HUM_HI_LO = "AdjFctr_HumHi_Lo";

        /// <summary>
        /// The adj factor hpump hi
        /// </summary>
        public const string SR_ADJ_FACTOR_HPUMP_HI = "AdjFctr_HPmp_Hi";

        /// <summary>
        /// The adj factor hpump lo
        /// </summary>
        public const string SR_ADJ_FACTOR_HPUMP_LO = "AdjFctr_HPmp_Lo";

        /// <summary>
        /// The adj factor back hi
        /// </summary>
        public const string SR_ADJ_FACTOR_BACK_HI = "AdjFctr_Back_Hi";

        /// <summary>
        /// The adj factor back lo
        /// </summary>
        public const string SR_ADJ_FACTOR_BACK_LO = "AdjFctr_Back_Lo";

        /// <summary>
        /// The on demand interpolation
        /// </summary>
        public const string SR_ON_DEMAND_INTERPOLATION = "OnDemandInterpolation";
    }
}
