/*
 * Describes an application rename: the application object plus its name before and after, so
 * subscribers can find entries by the source name and update them.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class ApplicationRenamedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors        

        public ApplicationRenamedEventArgs()
        {
        }

        /// <summary>
        /// The parameter named program is stored in MotorApplication; the parameterless constructor
        /// leaves all three properties null.
        /// </summary>
        public ApplicationRenamedEventArgs(MotorApplicationInformation program,
                                           string sourceApplicationName,
                                           string newApplicationName)
        {
            MotorApplication = program;
            SourceApplicationName = sourceApplicationName;
            NewApplicationName = newApplicationName;
        }

        #endregion

        #region Properties        

        public MotorApplicationInformation MotorApplication { get; set; }

        public string SourceApplicationName { get; set; }

        public string NewApplicationName { get; set; }

        #endregion
    }
}
