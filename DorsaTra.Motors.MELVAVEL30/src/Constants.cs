// Members of the Constants class do not require individual comments.
// ReSharper disable once MemberCanBePrivate.Global
namespace DorsaTra.Motors.MELVAVEL30
{
	/// <summary>
	/// Constants
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Used as the Prism module name and passed to the base constructor as the module's name.
		/// </summary>
		public const string MODULE_NAME = "MELVAVEL30MotorProgramModule";
		public const int    BLAK_BOX_TYPE = 0x00;

		/// <summary>
		/// Resource key assigned to application-list items of this motor type.
		/// </summary>
		public const string DEFAULT_MOTOR_TYPE_ITEM_TEMPLATE_KEY = "MotorTypeTreeNode";
	}
}
