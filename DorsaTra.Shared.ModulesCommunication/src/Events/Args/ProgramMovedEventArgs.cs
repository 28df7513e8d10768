/*
 * Reports a moved program together with its source application name, letting subscribers locate
 * the entry under that application.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class ProgramMovedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors        

        /// <summary>
        /// Both properties stay null here, so publishers using this constructor must set them
        /// afterwards.
        /// </summary>
        public ProgramMovedEventArgs()
        {
        }

        public ProgramMovedEventArgs(MotorProgramInformation program,
                                     string sourceApplicationName)
        {
            Program = program;
            SourceApplicationName = sourceApplicationName;
        }

        #endregion

        #region Properties        

        public MotorProgramInformation Program { get; set; }

        public string SourceApplicationName { get; set; }

        #endregion
    }
}
