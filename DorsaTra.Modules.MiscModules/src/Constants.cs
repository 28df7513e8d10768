/*
 * Holds the module names that each module's attribute, base constructor and tracker calls share,
 * keeping all three in agreement.
 */
namespace DorsaTra.Modules.MiscModules
{
    internal static class Constants
    {
        public const string LINK_TO_LOG_MODULE_NAME = "LinkToLogModule";
        public const string TOOLBOX_DOWNGRADE_MODULE_NAME = "ToolboxRollbackModule";
        public const string OUTPUT_MOTOR_MEMORY_MODULE_NAME = "OutputMotorMemoryModule";
    }
}
