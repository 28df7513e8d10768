/*
 * Carries whether the development unit analyzer is active; it defaults to false.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevUnitAnalyzerIsActiveChangedEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public bool IsActive { get; set; }

        #endregion
    }
}
