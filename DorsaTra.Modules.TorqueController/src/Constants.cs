/*
 * Holds the single module name shared by the module attribute and the tracker records.
 */
namespace DorsaTra.Modules.TorqueController
{
    internal static class Constants
    {
        public const string MODULE_NAME = "TorqueControllerModule";
    }
}
