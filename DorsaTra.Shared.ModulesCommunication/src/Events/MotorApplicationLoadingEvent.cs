/*
 * Event for a motor application that is loading, with MotorApplicationLoadingEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class MotorApplicationLoadingEvent : CommunicationEventBase<MotorApplicationLoadingEventArgs>
    { }
}
