/*
 * Tells subscribers whether a program has unsaved changes, identifying the program and its
 * application by name.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ProgramIsDirtyEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ProgramIsDirtyEventArgs()
        {
        }

        /// <summary>
        /// The isDirty argument is stored in SourceIsDirty; with the parameterless constructor both
        /// names stay null and the flag stays false.
        /// </summary>
        public ProgramIsDirtyEventArgs(string sourceProgramName, string sourceApplicationName, bool isDirty)
        {
            SourceProgramName = sourceProgramName;
            SourceApplicationName = sourceApplicationName;
            SourceIsDirty = isDirty;
        }
        #endregion

        #region Properties
        public string SourceProgramName { get; set; }

        public string SourceApplicationName { get; set; }

        public bool SourceIsDirty { get; set; }
        #endregion
    }
}
