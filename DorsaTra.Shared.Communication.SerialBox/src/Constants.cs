/*
 * Groups two compile-time constants, an Int32 and a Byte, shared across this namespace.
 */
namespace DorsaTra.Shared.Communication.SerialBox
{
	public static class Constants
	{
		public const int SERIAL_BOX_FW_VERSION_NOT_READ = int.MaxValue;
		public const byte MPT_NOT_READ = 0xFE;
	}
}
