/*
 * Announces that a program was saved, carrying its information object; when built with the
 * parameterless constructor, ProgramInformation starts null until the publisher assigns it.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class ProgramSavedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public ProgramSavedEventArgs()
        {
        }

        public ProgramSavedEventArgs(MotorProgramInformation programInformation)
        {
            ProgramInformation = programInformation;
        }
        #endregion

        #region Properties
        public MotorProgramInformation ProgramInformation { get; set; }
        #endregion
    }
}
