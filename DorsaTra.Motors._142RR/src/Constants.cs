namespace DorsaTra.Motors._142RR
{
    /// <summary>
    /// Constants class used to save general constants.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Module Name
        /// </summary>
        public const string MODULE_NAME = "142RRProgramModule";

        /// <summary>
        /// DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY
        /// </summary>
        public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";
        /// <summary>
        /// BLAK_BOX_TYPE
        /// </summary>
        public static byte BLAK_BOX_TYPE = 4;
    }
}
