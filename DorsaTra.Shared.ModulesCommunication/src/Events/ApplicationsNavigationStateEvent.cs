/*
 * Event for the applications navigation state; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationsNavigationStateEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
