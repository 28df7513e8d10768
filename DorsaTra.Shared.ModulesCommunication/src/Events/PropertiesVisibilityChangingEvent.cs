/*
 * Event for a change in properties visibility, with PropertiesVisibilityChangingEventArgs as
 * payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PropertiesVisibilityChangingEvent : CommunicationEventBase<PropertiesVisibilityChangingEventArgs>
    { }
}
