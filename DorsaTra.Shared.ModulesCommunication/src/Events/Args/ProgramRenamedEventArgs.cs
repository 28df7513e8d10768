/*
 * Describes a program rename with the program object, the source application name and the new
 * program name, for subscribers that re-key or refresh their lists.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class ProgramRenamedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors        

        public ProgramRenamedEventArgs()
        {
        }

        public ProgramRenamedEventArgs(MotorProgramInformation program,
                                       string sourceApplicationName,
                                       string newProgramName)
        {
            Program = program;
            SourceApplicationName = sourceApplicationName;
            NewProgramName = newProgramName;
        }

        #endregion

        #region Properties        

        public MotorProgramInformation Program { get; set; }

        public string SourceApplicationName { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays null unless the publisher assigns it directly.
        /// </summary>
        public string OldProgramName { get; set; }

        public string NewProgramName { get; set; }

        #endregion
    }
}
