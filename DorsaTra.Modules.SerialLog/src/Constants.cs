/*
 * One module name, used by the Module attribute and every tracker call.
 */
namespace DorsaTra.Modules.SerialLog
{
    internal static class Constants
    {
        public const string MODULE_NAME = "SerialLogModule";
    }
}
