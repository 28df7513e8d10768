/*
 * Asks whether a program may move to a named application, with CanMove as the answer that
 * subscribers fill in on the shared payload.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ProgramCanMoveValidationEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ProgramCanMoveValidationEventArgs()
        {
        }

        public ProgramCanMoveValidationEventArgs(MotorProgramInformation programInfo, string applicationName)
        {
            ProgramInformation = programInfo;
            ApplicationName = applicationName;
            // Matches the default of bool; the answer stays no until a subscriber sets it true,
            // and the publisher reads it after Publish.
            CanMove = false;
        }
        #endregion

        #region Properties
        public MotorProgramInformation ProgramInformation { get; set; }
        public string ApplicationName { get; set; }
        public bool CanMove { get; set; }

        #endregion
    }
}
