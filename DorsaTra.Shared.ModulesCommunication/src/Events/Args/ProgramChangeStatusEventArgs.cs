/*
 * Carries the MotorProgramInformation of a program whose status changed; it is null with the
 * parameterless constructor.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ProgramChangeStatusEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ProgramChangeStatusEventArgs()
        {
        }

        public ProgramChangeStatusEventArgs(MotorProgramInformation programInformation)
        {
            ProgramInformation = programInformation;
        }
        #endregion

        #region Properties
        public MotorProgramInformation ProgramInformation { get; set; }
        #endregion
    }
}
