/*
 * Event for an appearance change, with AppearanceChangedEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class AppearanceChangedEvent : CommunicationEventBase<AppearanceChangedEventArgs>
    { }
}
