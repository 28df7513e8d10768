/*
 * Event asking whether a software update is allowed, using the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class CheckSoftwareUpdateAllowedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
