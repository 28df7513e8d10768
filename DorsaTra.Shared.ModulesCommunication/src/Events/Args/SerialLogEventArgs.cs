/*
 * Wraps one serial log entry for publishing; the constructor sets nothing, so SerialLogEntity is
 * null until assigned.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Communication.SerialLog.Models;

    public class SerialLogEventArgs : CommunicationEventArgsBase
    {
        #region Public Properties

        public SerialLogEntity SerialLogEntity { get; set; }

        #endregion

        #region Construction

        public SerialLogEventArgs()
        {
        }

        #endregion
    }
}
