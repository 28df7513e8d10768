/*
 * Carries the details of a removed application or program list item, including the motor programs
 * removed with it, from the publishing module to its subscribers.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using System.Collections.Generic;
    using Common;

    public class ApplicationListItemDeletedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ApplicationListItemDeletedEventArgs()
        {
            // Starts empty so code can add entries without a null check.
            DeletedMotorPrograms = new List<MotorProgramInformation>();
        }
        #endregion
        #region Properties
        public string ApplicationName { get; set; }
        public string ProgramName { get; set; }
        public List<MotorProgramInformation> DeletedMotorPrograms { get; set; }
        public MotorApplicationInformation MotorApplicationInformation { get; set; }
        #endregion
    }
}
