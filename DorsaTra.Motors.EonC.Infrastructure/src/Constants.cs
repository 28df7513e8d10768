/*
 * Holds fixed identifiers for one motor type: its module name, product type, memory map type,
 * definition file names and board type. It also holds the XML element names used for its program
 * settings.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;

namespace DorsaTra.Motors.EonC.Infrastructure
{
    public static class Constants
    {
        public const string ModuleName = "EonCMotorProgramModule";

        public const ProductTypes MotorTypeIdentifier = ProductTypes.EonC;

        /// <summary>
        /// These identifiers are static fields rather than const, so callers read them at run time
        /// and any code can reassign them. The const members, by contrast, are copied into calling
        /// code when it is compiled.
        /// </summary>
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 5;

        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT40_Def.bin1";

        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_EonC_Def.bin1";

        public static BlakBoxType BlakBoxType = BlakBoxType.EonC;

        #region XML serialization tags

        /// <summary>
        /// One element name per setting in the XML program file. XML element names are
        /// case-sensitive, so A0 and a0 would be different elements.
        /// </summary>
        public const string SERIALIZATION_REG_MODE_ELEMENT = "controlmode";
        public const string SERIALIZATION_POLES_ELEMENT = "poles";
        public const string SERIALIZATION_PULSES_ELEMENT = "pulses";
        public const string SERIALIZATION_OUTPUT_STATE_ELEMENT = "outputstate";
        public const string SERIALIZATION_AIR_FLOW_DEMAND_MAX_ELEMENT = "airflowdemandmax";
        public const string SERIALIZATION_VSMIN_DEMAND_ELEMENT = "vspdmindemand";
        public const string SERIALIZATION_VSMAX_DEMAND_ELEMENT = "vspdmaxdemand";
        public const string SERIALIZATION_VSPD_ON_ELEMENT = "vspdon";
        public const string SERIALIZATION_VSPD_OFF_ELEMENT = "vspdoff";
        public const string SERIALIZATION_RESCUE_MODE_ELEMENT = "rescuemode";
        public const string SERIALIZATION_RESCUE_MODE_SPEED_ELEMENT = "rescuemodespeed";
        public const string SERIALIZATION_INVERTED_SIGNAL_ELEMENT = "invertedsignal";
        public const string SERIALIZATION_ALGO_VER_ELEMENT = "algorithmversion";
        public const string SERIALIZATION_A0_ELEMENT = "A0";
        public const string SERIALIZATION_A1_ELEMENT = "A1";
        public const string SERIALIZATION_A2_ELEMENT = "A2";
        public const string SERIALIZATION_A3_ELEMENT = "A3";
        public const string SERIALIZATION_A4_ELEMENT = "A4";
        public const string SERIALIZATION_A5_ELEMENT = "A5";
        public const string SERIALIZATION_A6_ELEMENT = "A6";

        public const string SERIALIZATION_KI_ELEMENT = "Ki";
        public const string SERIALIZATION_KP_ELEMENT = "Kp";
        public const string SERIALIZATION_KD_ELEMENT = "Kd";
        public const string SERIALIZATION_HILIMITSPD_ELEMENT = "hilimitspeed";
        public const string SERIALIZATION_HILIMITRATE_ELEMENT = "hilimitrate";
        public const string SERIALIZATION_INTERPOLATION_ELEMENT = "ondemandinterpolation";
        public const string SERIALIZATION_AUXOUTBLINKS_ELEMENT = "auxoutblinks";
        #endregion
    }
}
