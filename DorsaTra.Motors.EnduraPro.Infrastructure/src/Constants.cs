/*
 * Holds the module name, the two definition file names that MemoryMapHelper loads, and the
 * BLAK_BOX_TYPE byte.
 */
namespace DorsaTra.Motors.EnduraPro.Infrastructure {
    public static class Constants {
        public const string MODULE_NAME = "EnduraProMotorProgramModule";
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEEenduraProDef.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type0_3P0_Def.bin1";
        public static byte BLAK_BOX_TYPE = 0;
    }
}
