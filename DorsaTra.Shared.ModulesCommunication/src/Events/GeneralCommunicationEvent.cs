/*
 * General-purpose event between modules, carried in GeneralCommunicationEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class GeneralCommunicationEvent : CommunicationEventBase<GeneralCommunicationEventArgs>
    {}
}
