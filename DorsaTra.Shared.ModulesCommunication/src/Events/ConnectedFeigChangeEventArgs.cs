/*
 * Payload with tag proximity, connection state and a list of device info strings; the list stays
 * null unless assigned.
 */
using System.Collections.Generic;
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ConnectedFeigChangeEventArgs : CommunicationEventArgsBase
    {
        public bool TagInProximity { get; set; }
        public bool IsConnected { get; set; }
        public IList<string> DeviceInfo { get; set; }
    }
}
