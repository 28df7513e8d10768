/*
 * The EnsiteAir460 definition file names the motor type descriptor carries (the same files the
 * EnsiteAir460 memory classes load); the EnduraProII460 module reuses them.
 */
namespace DorsaTra.Motors.EnsiteAir460
{
    public static class Constants
    {
        public static string MOTOR_TYPE_DEFINITION_FILE = "vEE_MPT50_Def.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type6_Def.bin1";
        public const string MODULE_NAME = "EnsiteAir460MotorProgramModule";
        public static byte BLAK_BOX_TYPE = 6; // Type6
    }
}
