using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    /// <summary>
    /// NFC device download logs event
    /// </summary>
    public class NfcDeviceDownloadLogsEvent : CommunicationEventBase<CommunicationEventArgsBase>
    {}
}
