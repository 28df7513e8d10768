/*
 * Holds the fixed definition file names, the memory map type and the expected program voltage
 * that the EnsiteAir460 motor code uses (a 460 V motor with the type-6 secondary memory).
 */
namespace DorsaTra.Motors.EnsiteAir460.Infrastructure
{
    internal static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "speedTap_nvSpd_Def.xml";
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "460V";
    }
}
