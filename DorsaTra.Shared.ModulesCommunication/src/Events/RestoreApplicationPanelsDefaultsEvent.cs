/*
 * Event asking modules to restore application panel defaults, with base arguments only.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class RestoreApplicationPanelsDefaultsEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
