/*
 * Carries a connected motor type that starts at int.MaxValue instead of 0, so it can be recognised
 * as still unassigned.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DetermineConnectedMotorTypeEventArgs : CommunicationEventArgsBase
    {
        public int MotorType { get; set; } = int.MaxValue;
    }
}
