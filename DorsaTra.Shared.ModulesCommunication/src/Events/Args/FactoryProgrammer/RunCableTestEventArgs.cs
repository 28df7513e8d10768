/*
 * Cable test request and result: a success flag, a message, and an optional motor type id that is
 * null when unspecified.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class RunCableTestEventArgs : CommunicationEventArgsBase
    {
        #region Public Properties

        public bool Success { get; set; }

        public string Message { get; set; }

        public int? MotorTypeId { get; set; }

        #endregion
    }
}
