/*
 * Holds assembly-internal settings naming this motor's memory-map files and type, its diagnostic
 * log type, speed-tap table and supply voltage; callers read the static fields directly.
 */
namespace DorsaTra.Motors.Outdoor460.Infrastructure
{
    internal static class Constants
    {
        // memory map file name
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";

        // memory map type handled by this motor
        public static int MOTOR_TYPE_MEMORY_MAP_TYPE = 11;

        // black box parameters
        public static byte BLAK_BOX_TYPE = 0x06;

        // motor speed tap definition tables
        public static string MOTOR_SPEED_TAP_DEFINITION_FILE = "speedTap_nvSpd_Def.xml";

        /// <summary>
        /// Kept as text with its unit, not as a number.
        /// </summary>
        public static string MOTOR_PROGRAM_EXPECTED_VOLTAGE = "460V";
    }
}
