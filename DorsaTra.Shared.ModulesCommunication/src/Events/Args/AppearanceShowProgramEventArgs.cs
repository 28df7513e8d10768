/*
 * Carries two flags that control whether the programs tree lists deleted and archived programs;
 * both default to false.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class AppearanceShowProgramEventArgs : CommunicationEventArgsBase
    {
        #region Properties        
        public bool ShowDeletedProgramsInProgramsTree { get; set; }

        public bool ShowArchivedProgramsInProgramsTree { get; set; }
        #endregion
    }
}
