/*
 * Holds the fixed definition file names, the memory map and box type numbers, and the expected
 * program voltage that the Ensite motor code uses.
 */
namespace DorsaTra.Motors.Ensite.Infrastructure
{
    internal static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT34_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type4_Ensite_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 5; // Type5
        public static byte BLAK_BOX_TYPE = 4; // Type4
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "speedTap_nvSpd_Def.xml";
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "115V";
    }
}
