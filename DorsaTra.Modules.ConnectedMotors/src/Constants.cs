/*
 * Holds the module name used by the module attribute and the tracker.
 */
namespace DorsaTra.Modules.ConnectedMotors
{
	internal static class Constants
	{
		public const string MODULE_NAME = "ConnectedMotorsModule";
	}
}
