/*
 * Writes serial traffic to the registered serial-log service through static helpers, each of which
 * stamps a direction type on the message. The service is resolved in the static constructor, which
 * throws when the locator returns null, so the class cannot be used before that service is
 * registered. The SerialLogger property resolves the service again only if the field is null.
 */
using System;
using System.Text;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Shared.Communication.SerialLog.Interfaces;
using DorsaTra.Shared.Communication.SerialLog.Models;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers
{
    public class SerialLogHelper
    {
        #region Constants

        /// <summary>
        /// MESSAGE_FORMAT places the hex payload after a colon and a tab; MESSAGE_ERROR_FORMAT
        /// wraps an error name in spaced brackets between the header and the payload.
        /// </summary>
        private const string MESSAGE_FORMAT = ":\t{0}";
        private const string MESSAGE_ERROR_FORMAT = " [{0}] ";

        #endregion
        #region Private Locals

        private static ISerialLogService _serialLogger;
        private static ISerialLogService SerialLogger
        {
            get
            {
                if (_serialLogger != null)
                    return _serialLogger;

                // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                _serialLogger = ServiceLocator.Current.GetInstance<ISerialLogService>();
                return _serialLogger;
            }
        }
        #endregion

        #region Constructors

        static SerialLogHelper()
        {
            _serialLogger = ServiceLocator.Current.GetInstance<ISerialLogService>();

            // Any exception thrown here surfaces as a TypeInitializationException on the first use
            // of the class.
            if (_serialLogger == null)
                throw new NullReferenceException("serialLogger");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Logs the Serial Communication Data
        /// </summary>
        public static void Log(SerialLogType logType, string messageHeader, Byte[] messageContent, int messageContentSize, SerialLogCommandType? commandType = null)
        {
            if (messageContent == null)
                return;

            var message = new StringBuilder();

            message.Append(messageHeader);

            // Only a five-byte frame with lead byte 0x21 and length 5 gets its error name
            // inserted, looked up from byte 2. Example: header TX and frame 21 05 ... give "TX
            // [name] :\t" followed by the hex.
            if (messageContentSize == 5 && messageContent[0] == 0x21 && messageContent[1] == 0x05)
            {
                message.AppendFormat(MESSAGE_ERROR_FORMAT, TestModeProtocol.GetErrorName(messageContent[2]));
            }

            message.AppendFormat(MESSAGE_FORMAT, messageContent.ToCommaSeparatedHexString(messageContentSize));

            SerialLogger?.Log(logType, message.ToString(), commandType);
        }

        /// <summary>
        /// Logs the Serial Communication Data
        /// </summary>
        public static void Log(SerialLogEntity logEntity)
        {
            SerialLogger?.Log(logEntity);
        }

        /// <summary>
        /// When a message is passed, the message is logged with type false in order to help logging decisions
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <returns>False bool</returns>
        public static bool LogFalse(string message)
        {
            // Returns false so a caller can log and fail in one statement.
            SerialLogger?.Log(SerialLogType.False, message);
            return false;
        }

        /// <summary>
        /// Logs the message with type send
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public static void LogSend(string message)
        {
            SerialLogger?.Log(SerialLogType.Send, message);
        }

        /// <summary>
        /// Logs the message with type received
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public static void LogReceived(string message)
        {
            SerialLogger?.Log(SerialLogType.Received, message);
        }
        #endregion
    }
}
