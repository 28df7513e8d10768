/*
 * Collects the display texts for the MPT51 operating modes and regulation modes as public
 * constants. The class is abstract and holds nothing else, so other code reads these texts through
 * the class name or through derived types.
 */
namespace DorsaTra.Motors.MPT51.DataAccess
{
    public abstract class RepositoryBase
    {
        #region -= Public Constants

        /// <summary>
        /// These are const fields, so their strings are copied into other assemblies when those are
        /// built; after a text changes, those assemblies must be rebuilt.
        /// </summary>
        public const string OP_MODE_NO_RUN_TEXT = "No Run";
        public const string OP_MODE_DISCRETE_SPEED_TEXT = "Discrete Speeds";
        public const string OP_MODE_VARIABLE_SPEED_TEXT = "PWM Variable Speed";
        public const string OP_MODE_0_10V_SPEED_TEXT = "0-10V Variable Speed";
        public const string OP_MODE_PWM_DISCRETE_AUTOSWITCH_TEXT = "Autoswitch";
        public const string OP_MODE_DSI_TEXT = "Digital Serial Interface";

        /// <summary>
        /// These are the regulation-mode texts, kept separate from the operating-mode texts above.
        /// </summary>
        public const string REG_MODE_CFM_TEXT = "Airflow";
        public const string REG_MODE_SPEED_TEXT = "Speed";
        public const string REG_MODE_TORQUE_TEXT = "Torque";

        #endregion
    }
}
