/*
 * Carries the new operating mode as a string, null until assigned.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class OperatingModeChangedEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public string OperatingMode { get; set; }
        #endregion
    }
}
