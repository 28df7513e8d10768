/*
 * Event for a program's dirty state, carried in ProgramIsDirtyEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ProgramIsDirtyEvent : CommunicationEventBase<ProgramIsDirtyEventArgs>
    { }
}
