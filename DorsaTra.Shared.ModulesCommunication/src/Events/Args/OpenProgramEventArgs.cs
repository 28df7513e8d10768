/*
 * Carries the program to open; the parameterless constructor leaves ProgramInformation null until
 * a caller assigns it, so subscribers should expect either case.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class OpenProgramEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public OpenProgramEventArgs()
        {
        }

        public OpenProgramEventArgs(MotorProgramInformation programInformation)
        {
            ProgramInformation = programInformation;
        }
        #endregion

        #region Properties
        public MotorProgramInformation ProgramInformation { get; set; }
        #endregion
    }
}
