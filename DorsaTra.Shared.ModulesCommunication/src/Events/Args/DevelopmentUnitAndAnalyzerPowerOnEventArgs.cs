/*
 * Carries one flag for the development unit and analyzer power state; it defaults to false.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevelopmentUnitAndAnalyzerPowerOnEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public bool IsPowerOn { get; set; }

        #endregion
    }
}
