/*
 * Event for a change in the application panel's view state, with matching arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationPanelViewStateChangedEvent : CommunicationEventBase<ApplicationPanelViewStateChangedEventArgs>
    { }
}
