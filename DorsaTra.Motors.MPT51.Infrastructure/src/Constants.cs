/*
 * The fixed definition file names, memory map type and expected program voltage of the MPT51 motor
 * (the MPT51 user memory with the same type-6 secondary memory as the MPT50-based families).
 */
namespace DorsaTra.Motors.MPT51.Infrastructure
{
    internal static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT51_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "speedTap_nvSpd_Def.xml";
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "Any"; // the program's voltage comes from its configuration (UserMemoryService)
    }
}
