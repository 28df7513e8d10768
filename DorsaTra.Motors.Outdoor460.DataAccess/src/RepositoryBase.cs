/*
 * Public constants hold the display labels for the operating modes and the regulation modes,
 * shared through this abstract base.
 */
namespace DorsaTra.Motors.Outdoor460.DataAccess
{
    public abstract class RepositoryBase
    {
        /// <summary>
        /// Because these are const, their values are copied into calling assemblies at compile
        /// time, so those assemblies must be rebuilt after a label changes.
        /// </summary>
        public const string OP_MODE_DISCRETE_SPEED_TEXT = "Discrete Speeds";
        public const string OP_MODE_VARIABLE_SPEED_TEXT = "PWM Variable Speed";
        public const string OP_MODE_0_10V_SPEED_TEXT = "0-10V Variable Speed";
        public const string OP_MODE_PWM_DISCRETE_AUTOSWITCH_TEXT = "Autoswitch";
        public const string REG_MODE_TORQUE_TEXT = "Torque";
        public const string REG_MODE_SPEED_TEXT = "Speed";
        public const string REG_MODE_AIRFLOW_TEXT = "Airflow";
    }
}
