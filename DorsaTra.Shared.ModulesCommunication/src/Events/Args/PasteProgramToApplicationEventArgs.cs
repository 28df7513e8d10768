/*
 * Carries the target application for pasting a program in DistinationApplication, which is null
 * with the parameterless constructor.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class PasteProgramToApplicationEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public PasteProgramToApplicationEventArgs()
        {
        }

        public PasteProgramToApplicationEventArgs(MotorApplicationInformation applicationInformation)
        {
            DistinationApplication = applicationInformation;
        }
        #endregion

        #region Properties
        public MotorApplicationInformation DistinationApplication { get; set; }
        #endregion
    }
}
