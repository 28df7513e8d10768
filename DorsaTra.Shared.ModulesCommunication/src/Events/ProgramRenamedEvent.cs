/*
 * Event for a renamed program, carried in ProgramRenamedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ProgramRenamedEvent : CommunicationEventBase<ProgramRenamedEventArgs>
    { }
}
