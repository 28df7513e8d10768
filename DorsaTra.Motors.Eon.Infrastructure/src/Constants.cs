/*
 * Holds the fixed values the module uses for this motor family: its module name, type number zero,
 * the names of its primary and secondary definition files, and its recorder type code.
 */
namespace DorsaTra.Motors.Eon.Infrastructure
{
    /// <summary>
    /// Constant values used throughout the module
    /// </summary>
    public static class Constants
    {
        public const string MODULE_NAME = "EonMotorProgramModule";

        public const int MOTOR_TYPE_IDENTIFIER = 0;
        public const string MOTOR_TYPE_DEFINITION_FILE = "vEE5P0Def.bin1";
        public const string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type1_Def.bin1";

        public static byte BLAK_BOX_TYPE = 1;
    }
}
