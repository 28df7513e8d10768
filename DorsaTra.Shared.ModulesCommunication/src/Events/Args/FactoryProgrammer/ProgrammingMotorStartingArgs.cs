/*
 * Payload for starting motor programming: the target application and program, optional reprogram
 * permission, callbacks for reading a serial number and marking a critical operation, and result
 * fields on the same instance.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using System;
    using System.Threading;

    public class ProgrammingMotorStartingArgs : CommunicationEventArgsBase
    {
        public ProgrammingMotorStartingArgs()
        {
            // Empty rather than null, so string checks need no null guard.
            MotorSerialNumber = string.Empty;
        }

        #region Public Properties

        public int? MotorTypeIdentifier { get; set; }

        public int FileMotorTypeIdentifier { get; set; }

        public string ApplicationName { get; set; }

        public string ProgramName { get; set; }

        public bool? AllowReprogram { get; set; }

        public bool Success { get; set; }

        public Guid PostProgramMotorGuid { get; set; }

        public string MotorSerialNumber { get; set; }

        public Func<Tuple<bool, string>> SerialNumberReader { get; set; }

        /// <summary>
        /// Holds the source itself, so holders can both cancel and pass on its Token.
        /// </summary>
        public CancellationTokenSource CancellationToken { get; set; }

        public Action CriticalOperationStart { get; set; }

        #endregion
    }
}
