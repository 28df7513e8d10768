/*
 * Reports that a dev unit test was aborted, with a message fixed at construction; it is null if
 * the publisher passes null.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevUnitTestAbortedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public DevUnitTestAbortedEventArgs(string message)
        {
            Message = message;
        }

        #endregion

        #region Properties

        public string Message { get; private set; }

        #endregion
    }
}
