/*
 * Payload telling subscribers whether an NFC tag is in range; TagInRange is false unless set.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class NFCTagInRangeChangeEventArgs : CommunicationEventArgsBase
    {
        public bool TagInRange { get; set; }
    }
}
