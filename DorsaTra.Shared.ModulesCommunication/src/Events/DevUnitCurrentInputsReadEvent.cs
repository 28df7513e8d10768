/*
 * Event for development unit current inputs that were read, with matching arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DevUnitCurrentInputsReadEvent : CommunicationEventBase<DevUnitCurrentInputsReadEventArgs>
    {}
}
