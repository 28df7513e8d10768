/*
 * Request to refresh the programs list for a motor type and application, optionally reading motor
 * data, and carrying a list of motor programs.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using System.Collections.Generic;
    using Common;

    public class UpdateProgramsListEventArgs : CommunicationEventArgsBase
    {
        #region Cosntructors
        public UpdateProgramsListEventArgs()
        {
            // Starts with an empty list and Public status, so payloads that leave these unset
            // still carry Public status and a non-null list.
            MotorPrograms = new List<MotorProgramInformation>();
            ProgramStatus = MotorProgramPublicationStatus.Public;
        }
        #endregion

        #region Public Properties
        public int MotorTypeId { get; set; }

        public MotorProgramPublicationStatus ProgramStatus { get; set; }

        public List<MotorProgramInformation> MotorPrograms { get; set; }

        public string ApplicationName { get; set; }

        public bool ReadMotorData { get; set; }
        #endregion
    }
}
