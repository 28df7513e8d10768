/*
 * Reports a finished batch configuration with the motor count, which is 0 unless set.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class BatchModeConfigureCompleteArgs : CommunicationEventArgsBase
    {
        public int MotorCount { get; set; }

        public BatchModeConfigureCompleteArgs()
        {
        }
    }
}
