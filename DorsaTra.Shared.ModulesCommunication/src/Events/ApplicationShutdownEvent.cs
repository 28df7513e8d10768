/*
 * Shutdown notice passed between modules, carrying only the shared base event arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationShutdownEvent : CommunicationEventBase<CommunicationEventArgsBase>
    { }
}
