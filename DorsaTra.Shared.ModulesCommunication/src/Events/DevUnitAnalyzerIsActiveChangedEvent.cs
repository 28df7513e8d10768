/*
 * Event for a change in whether the development unit analyzer is active.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DevUnitAnalyzerIsActiveChangedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
