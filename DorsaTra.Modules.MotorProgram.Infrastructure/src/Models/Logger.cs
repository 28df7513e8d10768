/*
 * Bundles an IAppLogger with an ApplicationType value as two settable properties and has no logic
 * of its own.
 */
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class Logger
    {
        #region Properties

        public DorsaTra.Utilities.Logging.Interfaces.IAppLogger AppLogger { get; set; }

        public Enums.ApplicationType ApplicationType { get; set; } 

        #endregion
    }
}
