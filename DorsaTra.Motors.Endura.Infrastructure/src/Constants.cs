/*
 * Holds the fixed identifiers and definition file names; the memory map helper reads the two file
 * names to build this motor type's main and secondary maps.
 */
namespace DorsaTra.Motors.Endura.Infrastructure
{
    public static class Constants
    {
        public const string MODULE_NAME = "EnduraMotorProgramModule";
        public const int MOTOR_TYPE_IDENTIFIER = 22;

        public static string MOTOR_TYPE_DEFINITION_FILE = "vEEenduraDef.bin1";
        public static string MOTOR_TYPE_SECONDARY_DEFINITION_FILE = "sEE_Type2_Endura_Def.bin1";

        public static byte BLAK_BOX_TYPE = 2;
    }
}
