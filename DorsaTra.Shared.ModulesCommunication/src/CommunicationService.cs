/*
 * Wraps a Prism event aggregator so modules can exchange messages without referencing each other.
 * Every call first asks the aggregator for the event of type TEvent, then forwards the payload or
 * handler to it. Publishers and subscribers only reach each other when they resolve the same
 * service or aggregator instance. Overloads differ only in how the handler's argument is typed,
 * which thread delivers it, and whether the handler is held strongly or weakly.
 */
using System;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication
{
    public class CommunicationService : ICommunicationService
    {
        /// <summary>
        /// GetEvent on one aggregator returns the same event object for a given TEvent, so this
        /// single field is the shared state linking publishers to subscribers.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        public CommunicationService(IEventAggregator eventAggregator)
        {
            // Failing here stops a missing aggregator from surfacing later as a
            // NullReferenceException on the first publish or subscribe.
            if (eventAggregator == null)
            {
                throw new ArgumentNullException(nameof(eventAggregator));
            }

            this._eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The match is by delegate equality, so a new lambda with the same body as a subscribed
        /// one gives false.
        /// </summary>
        public bool EventContainsSubscriber<TEvent>(Action<CommunicationEventArgsBase> subscriber)
            where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Contains(subscriber);
        }

        public void PublishEvent<TEvent, TArgs>(TArgs payload)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            _eventAggregator.GetEvent<TEvent>().Publish(payload);
        }

        /// <summary>
        /// Subscribers of TEvent receive this payload typed only as CommunicationEventArgsBase.
        /// </summary>
        public void PublishEvent<TEvent>(CommunicationEventArgsBase payload) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            _eventAggregator.GetEvent<TEvent>().Publish(payload);
        }

        /// <summary>
        /// Without a thread option or reference flag, Prism's defaults apply: delivery on the
        /// publisher's thread and a weak reference to the handler.
        /// </summary>
        public SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action)
            where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action);
        }

        public SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, ThreadOption threadOption)
            where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption);
        }

        /// <summary>
        /// With true, the event holds the handler strongly and keeps its target alive until it is
        /// unsubscribed; with false, a handler whose target is collected is silently dropped.
        /// </summary>
        public SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, bool keepSubscriberReferenceAlive) where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken SubscribeToEvent<TEvent>(Action<CommunicationEventArgsBase> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            where TEvent : CommunicationEventBase<CommunicationEventArgsBase>, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// These overloads let the handler take the specific TArgs type instead of the base args
        /// class.
        /// </summary>
        public SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action);
        }

        public SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, ThreadOption threadOption)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption);
        }

        public SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, bool keepSubscriberReferenceAlive)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken SubscribeToEvent<TEvent, TArgs>(Action<TArgs> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            return _eventAggregator.GetEvent<TEvent>().Subscribe(action, threadOption, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Removal is by delegate, so pass the same method or delegate instance that was
        /// subscribed.
        /// </summary>
        public void UnsubscribeFrom<TEvent, TArgs>(Action<TArgs> subscriber)
            where TEvent : CommunicationEventBase<TArgs>, new()
            where TArgs : CommunicationEventArgsBase, new()
        {
            _eventAggregator.GetEvent<TEvent>().Unsubscribe(subscriber);
        }
    }
}
