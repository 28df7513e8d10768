/*
 * Password-protected request; AccessGranted starts false and reads false unless code holding this
 * instance sets it.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class PasswordProtectedRequestArgs : CommunicationEventArgsBase
    {
        #region Public Properties

        public bool AccessGranted { get; set; }

        public PasswordProtectedRequestArgs()
        { }

        #endregion
    }
}
