using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;

namespace DorsaTra.Motors.EonPlus.Infrastructure
{
    /// <summary>
    /// Constants
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The module name
        /// </summary>
        public const string ModuleName = "EonPlusMotorProgramModule";

        /// <summary>
        /// The blak box type
        /// </summary>
        public static BlakBoxType BlakBoxType = BlakBoxType.BlackBox10;

        /// <summary>
        /// The motor type identifier
        /// </summary>
        public const ProductTypes MotorTypeIdentifier = (ProductTypes)32;

        /// <summary>
        /// The default motor type item template key
        /// </summary>
        public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";

        /// <summary>
        /// The definition file
        /// </summary>
        public static string DefinitionFile = @"vEE-MPT32-Def.bin1";

        /// <summary>
        /// The second definition file
        /// </summary>
        public static string SecondaryDefinitionFile = @"sEE_Type1_Def.bin1";

        /// <summary>
        /// The metadata configuration file name
        /// </summary>
        public const string EON_PLUS_METADATA_FILE_NAME = @"EonPlusMetadataConfiguration.bin1";
        /// <summary>
        /// The serialization control mode element
        /// </summary>
        public const string SERIALIZATION_REG_MODE_ELEMENT = "controlmode";
        /// <summary>
        /// The serialization poles element
        /// </summary>
        public const string SERIALIZATION_POLES_ELEMENT = "poles";
        /// <summary>
        /// The serialization pulses element
        /// </summary>
        public const string SERIALIZATION_PULSES_ELEMENT = "pulses";
        /// <summary>
        /// The serialization output state element
        /// </summary>
        public const string SERIALIZATION_OUTPUT_STATE_ELEMENT = "outputstate";
        /// <summary>
        /// The serialization air flow demand maximum element
        /// </summary>
        public const string SERIALIZATION_AIR_FLOW_DEMAND_MAX_ELEMENT = "airflowdemandmax";
        /// <summary>
        /// The serialization vspd minimum demand element
        /// </summary>
        public const string SERIALIZATION_VSMIN_DEMAND_ELEMENT = "vspdmindemand";
        /// <summary>
        /// The serialization vspd maximum demand element
        /// </summary>
        public const string SERIALIZATION_VSMAX_DEMAND_ELEMENT = "vspdmaxdemand";
        /// <summary>
        /// The serialization vspd on element
        /// </summary>
        public const string SERIALIZATION_VSPD_ON_ELEMENT = "vspdon";
        /// <summary>
        /// The serialization vspd off element
        /// </summary>
        public const string SERIALIZATION_VSPD_OFF_ELEMENT = "vspdoff";
        /// <summary>
        /// The serialization rescue mode element
        /// </summary>
        public const string SERIALIZATION_RESCUE_MODE_ELEMENT = "rescuemode";
        /// <summary>
        /// The serialization rescue mode speed element
        /// </summary>
        public const string SERIALIZATION_RESCUE_MODE_SPEED_ELEMENT = "rescuemodespeed";
        /// <summary>
        /// The serialization inverted signal element
        /// </summary>
        public const string SERIALIZATION_INVERTED_SIGNAL_ELEMENT = "invertedsignal";
        /// <summary>
        /// The serialization a1 element
        /// </summary>
        public const string SERIALIZATION_A1_ELEMENT = "A1";
        /// <summary>
        /// The serialization a2 element
        /// </summary>
        public const string SERIALIZATION_A2_ELEMENT = "A2";
        /// <summary>
        /// The serialization a3 element
        /// </summary>
        public const string SERIALIZATION_A3_ELEMENT = "A3";
        /// <summary>
        /// The serialization a4 element
        /// </summary>
        public const string SERIALIZATION_A4_ELEMENT = "A4";
        /// <summary>
        /// The serialization ki element
        /// </summary>
        public const string SERIALIZATION_KI_ELEMENT = "Ki";
        /// <summary>
        /// The serialization kp element
        /// </summary>
        public const string SERIALIZATION_KP_ELEMENT = "Kp";
        /// <summary>
        /// The serialization kd element
        /// </summary>
        public const string SERIALIZATION_KD_ELEMENT = "Kd";
        /// <summary>
        /// The serialization hilimitspd element
        /// </summary>
        public const string SERIALIZATION_HILIMITSPD_ELEMENT = "hilimitspeed";
        /// <summary>
        /// The serialization hilimitrate element
        /// </summary>
        public const string SERIALIZATION_HILIMITRATE_ELEMENT = "hilimitrate";
        /// <summary>
        /// The serialization interpolation element
        /// </summary>
        public const string SERIALIZATION_INTERPOLATION_ELEMENT = "ondemandinterpolation";
        /// <summary>
        /// The serialization auxoutblinks element
        /// </summary>
        public const string SERIALIZATION_AUXOUTBLINKS_ELEMENT = "auxoutblinks";

        /// <summary>
        /// The motor program expected voltage
        /// </summary>
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "115V";
        /// <summary>
        /// The charts container height
        /// </summary>
        public const double CHARTS_CONTAINER_HEIGHT = 400D;
    }
}
