/*
 * Holds shared label text for Ensite repositories: operating mode names, a horsepower option and a
 * supply voltage.
 */
using DorsaTra.Motors.Ensite.Infrastructure.DataAccess.Interfaces;

namespace DorsaTra.Motors.Ensite.DataAccess
{
    public abstract class RepositoryBase : IRepository
    {
        /// <summary>
        /// uses discrete speed entries
        /// </summary>
        public const string OP_MODE_DISCRETE_SPEED_TEXT = "Discrete Speeds";

        /// <summary>
        /// supports variable speed entries
        /// </summary>
        public const string OP_MODE_VARIABLE_SPEED_TEXT = "Variable Speed";

        /// <summary>
        /// Because these are const, their text is compiled into every assembly that references
        /// them.
        /// </summary>
        public const string ONE_HP_HIGHSPEED_TEXT = "1 HP (1800 RPM)";

        public const string Voltage_115V_Text = "115V";
    }
}
