/*
 * Event for changed communication interface settings; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class CommInterfaceSettingsChangedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
