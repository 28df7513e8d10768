/*
 * Payload with tag proximity, NFC firmware version and battery level. The battery level is kept as
 * text, not as a number.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ConnectedAldazaChangeEventArgs : CommunicationEventArgsBase
    {
        public bool TagInProximity { get; set; }
        public string NfcFirmwareVersion { get; set; }
        public string BatteryLevel { get; set; }
    }
}
