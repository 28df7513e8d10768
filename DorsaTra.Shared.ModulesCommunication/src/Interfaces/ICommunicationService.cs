/*
 * Contract for module-to-module messaging: publishers send a payload for an event type, and
 * subscribers register actions for it and receive a Prism SubscriptionToken. Each method comes in
 * two forms, one where the payload is typed as CommunicationEventArgsBase and one with a specific
 * TArgs, and every event type must have a parameterless constructor. Subscriptions can be tuned
 * with Prism's ThreadOption and a keep-alive flag.
 */
namespace DorsaTra.Shared.ModulesCommunication.Interfaces
{
    using System;
    using Events;
    using Events.Args;
    using Prism.Events;

    public interface ICommunicationService
    {
        /// <summary>
        /// Subscribers to such events receive the base type and must cast it to read specific
        /// fields.
        /// </summary>
        void PublishEvent<TEvent>(CommunicationEventArgsBase payload = null) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        void PublishEvent<TEvent, TArgs>(TArgs payload) where TEvent : CommunicationEventBase<TArgs>, new() where TArgs : CommunicationEventArgsBase, new();

        SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, ThreadOption threadOption) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        /// <summary>
        /// In Prism, a false keep-alive flag holds the subscriber only weakly, so it can be
        /// collected; true holds it strongly until it is unsubscribed.
        /// </summary>
        SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, bool keepSubscriberReferenceAlive) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action) where TEvent : CommunicationEventBase<TArgs>, new()
                                                                 where TArgs : CommunicationEventArgsBase, new();

        SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, ThreadOption threadOption) where TEvent : CommunicationEventBase<TArgs>, new() where TArgs : CommunicationEventArgsBase, new();

        SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, bool keepSubscriberReferenceAlive) where TEvent : CommunicationEventBase<TArgs>, new() where TArgs : CommunicationEventArgsBase, new();

        SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) where TEvent : CommunicationEventBase<TArgs>, new() where TArgs : CommunicationEventArgsBase, new();

        /// <summary>
        /// Exists only for base-typed events, while UnsubscribeFrom exists only for typed ones and
        /// takes the action rather than the token.
        /// </summary>
        bool EventContainsSubscriber<TEvent>(Action<CommunicationEventArgsBase> subscriber) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new();

        void UnsubscribeFrom<TEvent, TArgs>(Action<TArgs> subscriber) where TEvent : CommunicationEventBase<TArgs>, new()
                                                                       where TArgs : CommunicationEventArgsBase, new();
    }
}
