/*
 * Event for changed printing settings; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PrintingSettingsChangedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
