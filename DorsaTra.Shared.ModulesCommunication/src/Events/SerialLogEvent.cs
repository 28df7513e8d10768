/*
 * Event passing serial log entries between modules in SerialLogEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class SerialLogEvent : CommunicationEventBase<SerialLogEventArgs>
    { }
}
