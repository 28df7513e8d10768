/*
 * Holds the fixed values for this motor model: the primary and secondary memory definition files,
 * the speed-tap XML, the memory map type, the black-box type and the expected program voltage.
 */
namespace DorsaTra.Motors.MELVAVEL142RII460.Infrastructure
{
    internal static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;
        public static byte BLAK_BOX_TYPE = 6;        
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "speedTap_nvSpd_Def.xml";
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "460V";
    }
}
