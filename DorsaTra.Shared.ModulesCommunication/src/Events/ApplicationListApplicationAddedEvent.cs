/*
 * Event for an application added to the list, carrying ApplicationListApplicationAddedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListApplicationAddedEvent : CommunicationEventBase<ApplicationListApplicationAddedEventArgs>
    { }
}
