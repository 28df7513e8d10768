/*
 * Event for a moved program, carried in ProgramMovedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ProgramMovedEvent : CommunicationEventBase<ProgramMovedEventArgs>
    {}
}
