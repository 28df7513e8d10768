/*
 * The analysis travels as a single string that stays null until assigned.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    /// <summary>
    /// Event args class to store program analysis
    /// </summary>
    public class PerformProgramAnalysisEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public string ProgramAnalysis { get; set; }
        #endregion
    }
}
