/*
 * Event for a new application or program base, with NewApplicationOrProgramBaseEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class NewApplicationOrProgramBaseEvent : CommunicationEventBase<NewApplicationOrProgramBaseEventArgs>
    { }
}
