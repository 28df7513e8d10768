/*
 * Carries a communication port number as a ushort, so it ranges from 0 to 65535.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class CommPortOverrideEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public ushort PortNumber { get; set; }
        #endregion
    }
}
