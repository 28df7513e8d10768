/*
 * Requests a read from the motor; MotorTypeId defaults to 0 and Override to false unless the
 * publisher sets them.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ReadFromMotorEventArgs : CommunicationEventArgsBase
    {
        #region Constructors        

        public ReadFromMotorEventArgs()
        { }

        #endregion

        public int MotorTypeId { get; set; }

        public bool Override { get; set; }
    }
}
