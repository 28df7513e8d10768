/*
 * Abstract base implementing the repository interface that gives derived repositories fixed
 * display strings for operating modes, with no state or methods of its own.
 */
using DorsaTra.Motors.Ensite.Infrastructure.DataAccess.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.DataAccess
{
	public abstract class RepositoryBase : IRepository
	{
		#region Member

		public const string OP_MODE_DISCRETE_SPEED_TEXT = "Discrete Speeds";
		public const string OP_MODE_VARIABLE_SPEED_TEXT = "Variable Speed";
		public const string OP_MODE_0_10V_SPEED_TEXT = "0-10V Variable Speed";
		public const string OP_MODE_PWM_DISCRETE_AUTOSWITCH_TEXT = "Autoswitch";

		#endregion
	}
}
