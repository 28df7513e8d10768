/*
 * Event announcing a change in NFC tag range, with NFCTagInRangeChangeEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class NFCTagInRangeChangeEvent : CommunicationEventBase<NFCTagInRangeChangeEventArgs>
    { }
}
