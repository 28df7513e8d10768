/*
 * Holds constants for the 142RR motor module: its module name, tree item template key and
 * BLAK_BOX_TYPE.
 */
namespace DorsaTra.Motors._142RR
{
    static class Constants
    {
        public const string MODULE_NAME = "142RRProgramModule";
        public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";

        public static byte BLAK_BOX_TYPE = 0x06;
    }
}
