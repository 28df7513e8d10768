/*
 * Progress update during motor programming: a message, an optional sub-message, and a log level
 * that the constructor sets to Debug.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using DorsaTra.Utilities.Logging;

    public class ProgrammingMotorProgressUpdatedArgs : CommunicationEventArgsBase
    {
        public ProgrammingMotorProgressUpdatedArgs()
        {
            LogLevel = LogLevels.Debug;
        }

        #region Public Properties

        public string Message { get; set; }

        public string SubMessage { get; set; }

        /// <summary>
        /// Nullable, so null means the publisher did not classify the message.
        /// </summary>
        public bool? IsCriticalMessage { get; set; }

        public LogLevels LogLevel { get; set; }

        #endregion
    }
}
