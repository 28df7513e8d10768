/*
 * Event announcing data read from the development unit analyzer, with base arguments only.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DevUnitAnalyzerDataReadedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
