/*
 * Event for a motor program that is loading, with MotorProgramLoadingEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class MotorProgramLoadingEvent : CommunicationEventBase<MotorProgramLoadingEventArgs>
    { }
}
