/*
 * Event for outputting motor memory contents, with OutputMotorMemoryEventArgs as its payload.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class OutputMotorMemoryEvent : CommunicationEventBase<OutputMotorMemoryEventArgs>
    { }
}
