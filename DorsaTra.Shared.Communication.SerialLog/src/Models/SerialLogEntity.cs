/*
 * Holds one serial log entry as a plain mutable record. Nothing is validated, and the command type
 * is nullable so that an entry can concern no command at all.
 */
using DorsaTra.Shared.Communication.SerialLog.Enums;
using System;

namespace DorsaTra.Shared.Communication.SerialLog.Models
{
    /// <summary>
    /// A serial log message must have the date/time stamp, the log message and what type of log type it is
    /// </summary>
    public class SerialLogEntity
    {
        /// <summary>
        /// Date/Timestamp of the serial log model
        /// </summary>
        public DateTime DateTime { get; set; }
        /// <summary>
        /// The log message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// The log type
        /// </summary>
        public SerialLogType SerialLogType { get; set; }
        /// <summary>
        /// The commend type
        /// </summary>
        public SerialLogCommandType? SerialLogCommandType { get; set; }

        /// <summary>
        /// Sets no properties, so the time, message and log type keep their type defaults until a
        /// caller assigns them.
        /// </summary>
        public SerialLogEntity()
        {
        }
    }
}
