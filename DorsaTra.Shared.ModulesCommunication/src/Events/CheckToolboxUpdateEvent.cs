/*
 * Event for checking for a toolbox update, with base arguments only.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class CheckToolboxUpdateEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
