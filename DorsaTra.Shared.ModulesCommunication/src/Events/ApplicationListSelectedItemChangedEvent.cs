/*
 * Event for a new selection in the application list, carrying selection-change arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListSelectedItemChangedEvent : CommunicationEventBase<ApplicationListSelectedItemChangedEventArgs>
    { }
}
