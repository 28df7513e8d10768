/*
 * Describes the connected motor after a change: firmware version text, integer product type and
 * whether a serial box is present.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ConnectedMotorChangedArgs : CommunicationEventArgsBase
    {
        #region Properties
        public string MotorFirmwareVersion { get; set; }

        public int MotorProductType { get; set; }

        public bool SerialBoxPresent { get; set; }

        #endregion

    }
}
