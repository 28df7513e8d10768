/*
 * Defines the generic base that every inter-module event derives from, plus a few application-wide
 * lifecycle and navigation events. The base adds nothing to Prism's PubSubEvent except the
 * ICommunicationEvent marker and a payload constraint.
 */
using Prism.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    /// <summary>
    /// The constraint limits every payload to ICommunicationEventArgs; because events below use
    /// CommunicationEventArgsBase as payload, that base must implement the interface, and all the
    /// args classes derive from it.
    /// </summary>
    public class CommunicationEventBase<TPayload> : PubSubEvent<TPayload>, ICommunicationEvent where TPayload : ICommunicationEventArgs
    {
    }

    /// <summary>
    /// Bootstrapper completion and application closing carry only the base args, so subscribers
    /// react to the signal itself.
    /// </summary>
    public class BootstrapperCompletedEvent : CommunicationEventBase<CommunicationEventArgsBase>
    {
    }

    public class ApplicationClosingEvent : CommunicationEventBase<CommunicationEventArgsBase>
    {
    }

    public class MotorTypeRegisteredEvent : CommunicationEventBase<MotorTypeRegisteredEventArgs>
    {
    }

    public class ToolsNavigationStateEvent : CommunicationEventBase<ToolsNavigationStateEventArgs>
    {
    }

    public class UtilitiesNavigationStateEvent : CommunicationEventBase<UtilitiesNavigationStateEventArgs>
    {
    }
}
