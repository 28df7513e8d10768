/*
 * Maps each stored motor program setting to the fixed XML element name it is written under and
 * read back from, so all serialization code in the module shares one set of names. The names are
 * grouped by setting: modes and braking, input and output, the speed taps t0 to t8, feedback
 * terms, rescue settings and motor pole and pulse counts. Saved program files carry these exact
 * strings, so changing a value means older files no longer match by name. Each value is a const
 * and is copied into every caller when it is built, so callers in other assemblies only pick up a
 * change once they are rebuilt.
 */
using DorsaTra.Modules.MotorProgram.Enums;

namespace DorsaTra.Modules.MotorProgram
{
	/// <summary>
	/// Holds only public constants and no state, so it is never instantiated and any serialization
	/// code can reference its members directly.
	/// </summary>
	public static class ProgramModelConstants
	{
		#region XML Serialization Strings

		/// <summary>
		/// Each string is matched exactly on read, and XML element names are case-sensitive, so
		/// controlMode and ControlMode would be different elements.
		/// </summary>
		public const string SR_CONTROL_MODE_ELEMENT = "controlMode";
		public const string SR_OPERATING_MODE_ELEMENT = "operatingMode";

        public const string SERIALIZATION_BRAKING_ELEMENT = "braking";


        /// <summary>
        /// Has the same string as SR_SPEED_RANGE further down, so both constants name one element;
        /// if one is changed without the other, code using them will look for different elements.
        /// </summary>
        public const string SR_SPEED_RANGE_ELEMENT = "speedRange";
        public const string SERIALIZATION_INPUT_ELEMENT = "input";
        public const string SR_INPUT_VOLTAGE_ELEMENT= "inputVoltage";
        public const string SR_OUTPUT = "output";

        /// <summary>
        /// The stored name is the short form lsFlag rather than the constant's spelled-out name, so
        /// this value is what appears in saved files.
        /// </summary>
        public const string SERIALIZATION_LOW_SPEED_LIMIT_ELEMENT = "lsFlag";

        public const string SR_TAPS_FIELD_ADJUSTABLE = "tapsadjustable";

        public const string SR_VSPD_ON = "VSpdOn";
        public const string SR_VSPD_OFF = "VSpdOff";
        public const string SR_VSPD_ROT_DIR = "VSpdRotDir";

        public const string SR_MAX_OFF_DELAY = "maxOffDelay";
        public const string SR_MAX_ON_DELAY = "maxOnDelay";

        public const string SR_AIR_FLOW_DEMAND_MAX_ELEMENT = "airflowdemandmax";

        /// <summary>
        /// Taps and Tap differ only by the trailing s, so swapping the two constants writes or
        /// reads a different element.
        /// </summary>
        public const string SERIALIZATON_TAPS_ELEMENT = "Taps";
        public const string SERIALIZATON_TAP_ELEMENT = "Tap";

        public const string SR_VSPD_MAX_DEMAND = "VSpdMaxDemand";
        public const string SR_VSPD_MIN_DEMAND = "VSpdMinDemand";

        public const string SR_SPEED_RANGE = "speedRange";

        public const string SR_PWM_SIGNAL_RANGE = "PWMSignalRange";
        public const string SR_MOTOR_OFF_AT_DC = "MotorOffAtDC";

        /// <summary>
        /// Each tap from t0 to t8 gets its own block of names, built as t plus the tap number plus
        /// the setting; for example, tap 3's speed is stored as t3Speed. The constant named
        /// OFF_SLEW_RATE stores under tNSlewRate, with no Off in the string.
        /// </summary>
        public const string SR_T0_ON_SLEW = "t0OnSlew";
        public const string SR_T0_OFF_SLEW = "t0OffSlew";
        public const string SR_T0_ON_DELAY = "t0OnDelay";
        public const string SR_T0_OFF_DELAY = "t0OffDelay";
        public const string SR_T0_DEMAND = "t0Demand";
        public const string SR_T0_ROT_DIR = "t0RotDir";
        public const string SR_T0_LOWER_LIMIT = "t0LowerLimit";
        public const string SR_T0_UPPER_LIMIT = "t0UpperLimit";
        public const string SR_T0_SPEED = "t0Speed";
        public const string SR_T0_OFF_SLEW_RATE = "t0SlewRate";

        public const string SR_T1_ON_SLEW = "t1OnSlew";
        public const string SR_T1_OFF_SLEW = "t1OffSlew";
        public const string SR_T1_ON_DELAY = "t1OnDelay";
        public const string SR_T1_OFF_DELAY = "t1OffDelay";
        public const string SR_T1_DEMAND = "t1Demand";
        public const string SR_T1_ROT_DIR = "t1RotDir";
        public const string SR_T1_LOWER_LIMIT = "t1LowerLimit";
        public const string SR_T1_UPPER_LIMIT = "t1UpperLimit";
        public const string SR_T1_SPEED = "t1Speed";
        public const string SR_T1_OFF_SLEW_RATE = "t1SlewRate";

        public const string SR_T2_ON_SLEW = "t2OnSlew";
        public const string SR_T2_OFF_SLEW = "t2OffSlew";
        public const string SR_T2_ON_DELAY = "t2OnDelay";
        public const string SR_T2_OFF_DELAY = "t2OffDelay";
        public const string SR_T2_DEMAND = "t2Demand";
        public const string SR_T2_ROT_DIR = "t2RotDir";
        public const string SR_T2_LOWER_LIMIT = "t2LowerLimit";
        public const string SR_T2_UPPER_LIMIT = "t2UpperLimit";
        public const string SR_T2_SPEED = "t2Speed";
        public const string SR_T2_OFF_SLEW_RATE = "t2SlewRate";

        public const string SR_T3_ON_SLEW = "t3OnSlew";
        public const string SR_T3_OFF_SLEW = "t3OffSlew";
        public const string SR_T3_ON_DELAY = "t3OnDelay";
        public const string SR_T3_OFF_DELAY = "t3OffDelay";
        public const string SR_T3_DEMAND = "t3Demand";
        public const string SR_T3_ROT_DIR = "t3RotDir";
        public const string SR_T3_LOWER_LIMIT = "t3LowerLimit";
        public const string SR_T3_UPPER_LIMIT = "t3UpperLimit";
        public const string SR_T3_SPEED = "t3Speed";
        public const string SR_T3_OFF_SLEW_RATE = "t3SlewRate";

        public const string SR_T4_ON_SLEW = "t4OnSlew";
        public const string SR_T4_OFF_SLEW = "t4OffSlew";
        public const string SR_T4_ON_DELAY = "t4OnDelay";
        public const string SR_T4_OFF_DELAY = "t4OffDelay";
        public const string SR_T4_DEMAND = "t4Demand";
        public const string SR_T4_ROT_DIR = "t4RotDir";
        public const string SR_T4_LOWER_LIMIT = "t4LowerLimit";
        public const string SR_T4_UPPER_LIMIT = "t4UpperLimit";
        public const string SR_T4_SPEED = "t4Speed";
        public const string SR_T4_OFF_SLEW_RATE = "t4SlewRate";

        /// <summary>
        /// From t5 onward the blocks have no LowerLimit or UpperLimit names, so taps t5 to t8 each
        /// have eight names, while t0 to t4 have ten.
        /// </summary>
        public const string SR_T5_ON_SLEW = "t5OnSlew";
        public const string SR_T5_OFF_SLEW = "t5OffSlew";
        public const string SR_T5_ON_DELAY = "t5OnDelay";
        public const string SR_T5_OFF_DELAY = "t5OffDelay";
        public const string SR_T5_DEMAND = "t5Demand";
        public const string SR_T5_ROT_DIR = "t5RotDir";
        public const string SR_T5_SPEED = "t5Speed";
        public const string SR_T5_OFF_SLEW_RATE = "t5SlewRate";

        public const string SR_T6_ON_SLEW = "t6OnSlew";
        public const string SR_T6_OFF_SLEW = "t6OffSlew";
        public const string SR_T6_ON_DELAY = "t6OnDelay";
        public const string SR_T6_OFF_DELAY = "t6OffDelay";
        public const string SR_T6_DEMAND = "t6Demand";
        public const string SR_T6_ROT_DIR = "t6RotDir";
        public const string SR_T6_SPEED = "t6Speed";
        public const string SR_T6_OFF_SLEW_RATE = "t6SlewRate";

        public const string SR_T7_ON_SLEW = "t7OnSlew";
        public const string SR_T7_OFF_SLEW = "t7OffSlew";
        public const string SR_T7_ON_DELAY = "t7OnDelay";
        public const string SR_T7_OFF_DELAY = "t7OffDelay";
        public const string SR_T7_DEMAND = "t7Demand";
        public const string SR_T7_ROT_DIR = "t7RotDir";
        public const string SR_T7_SPEED = "t7Speed";
        public const string SR_T7_OFF_SLEW_RATE = "t7SlewRate";

        public const string SR_T8_ON_SLEW = "t8OnSlew";
        public const string SR_T8_OFF_SLEW = "t8OffSlew";
        public const string SR_T8_ON_DELAY = "t8OnDelay";
        public const string SR_T8_OFF_DELAY = "t8OffDelay";
        public const string SR_T8_DEMAND = "t8Demand";
        public const string SR_T8_ROT_DIR = "t8RotDir";
        public const string SR_T8_SPEED = "t8Speed";
        public const string SR_T8_OFF_SLEW_RATE = "t8SlewRate";

        /// <summary>
        /// These three strings differ from the Kp, Ki and Kd names below, so the two sets address
        /// separate elements in a saved program.
        /// </summary>
        public const string SR_FEEDBACK_COEFF_P = "FeedbackCoeffP";
        public const string SR_FEEDBACK_COEFF_I = "FeedbackCoeffI";
        public const string SR_FEEDBACK_COEFF_D = "FeedbackCoeffD";

        public const string SR_RESCUE_MODE = "RescueMode";
        /// <summary>
        /// The constant is named for speed, but the stored element is RescueModeDemand.
        /// </summary>
        public const string SR_RESCUE_MODE_SPEED = "RescueModeDemand";

        public const string SR_A1_ELEMENT = "A1";
        public const string SR_A2_ELEMENT = "A2";
        public const string SR_A3_ELEMENT = "A3";
        public const string SR_A4_ELEMENT = "A4";
        public const string SR_A5_ELEMENT = "A5";
        public const string SR_A6_ELEMENT = "A6";
        public const string SR_A7_ELEMENT = "A7";

        /// <summary>
        /// Listed here as Ki, Kp, Kd, but element order in this class has no effect; only the
        /// string values are matched.
        /// </summary>
        public const string SR_KI_ELEMENT = "Ki";
        public const string SR_KP_ELEMENT = "Kp";
        public const string SR_KD_ELEMENT = "Kd";
        public const string SR_HILIMITSPD_ELEMENT = "hilimitspeed";
        public const string SR_HILIMITRATE_ELEMENT = "hilimitrate";

        public const string SERIALIZATION_OUTPUT_STATE_ELEMENT = "outputstate";

        public const string SERIALIZATION_AUXOUTBLINKS_ELEMENT = "auxoutblinks";

        public const string SR_INTERPOLATION_ELEMENT = "ondemandinterpolation";

        /// <summary>
        /// Written in capitals as PWMDCOff, while nearby names such as outputstate and auxoutblinks
        /// are all lower case; each must be kept exactly as written.
        /// </summary>
        public const string SERIALIZATON_PWM_DC_OFF_ELEMENT = "PWMDCOff";

        public const string SERIALIZATION_MAX_TORQUE = "MaxTorque";

        public const string SERIALIZATION_INVERT_0_10_VDC_SIGNAL = "invert0_10VdcSignal";

        /// <summary>
        /// A new setting needs its own constant here, used on both the write and the read path, so
        /// that the two sides use the same name.
        /// </summary>
        public const string SR_POLES_ELEMENT = "Poles";
        public const string SR_PULSES_ELEMENT = "Pulses";

        #endregion
    }
}
