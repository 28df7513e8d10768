/*
 * Event for a motor type added to the application list, with matching arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;




namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListMotorTypeAddedEvent : CommunicationEventBase<ApplicationListMotorTypeAddedEventArgs>
    { }
}
