/*
 * Event checking whether a program may be moved, with ProgramCanMoveValidationEventArgs as
 * payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ProgramCanMoveValidationEvent : CommunicationEventBase<ProgramCanMoveValidationEventArgs>
    { }
}
