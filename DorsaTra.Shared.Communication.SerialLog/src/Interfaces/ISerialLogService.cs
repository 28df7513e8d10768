/*
 * Contract for recording entries, either as a whole entity or from its parts.
 */
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Models;

namespace DorsaTra.Shared.Communication.SerialLog.Interfaces
{
    public interface ISerialLogService
    {
        void Log(SerialLogEntity serialLog);

        /// <summary>
        /// Omitting commandType leaves the entry with no command.
        /// </summary>
        void Log(SerialLogType logType, string message, SerialLogCommandType? commandType = null);
    }
}
