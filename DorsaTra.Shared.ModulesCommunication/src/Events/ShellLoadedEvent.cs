/*
 * Event announcing that the shell has loaded; its payload is the base arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ShellLoadedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
