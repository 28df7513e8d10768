// Stands in for Prism 6 (Prism.Events.PubSubEvent / PubSubEvent<TPayload>): an event subscribers join
// with a handler (and optionally a thread, a strong reference and a filter) and publishers raise.
using System;

namespace Prism.Events
{
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        /// <summary>
        /// A UIThread subscription on an event that has no SynchronizationContext is accepted here
        /// and delivered on the publisher's thread, unlike Prism 6, which throws
        /// InvalidOperationException when such a subscription is made.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
            => AddSubscription(action, threadOption, keepSubscriberReferenceAlive, filter);

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber) => UnsubscribeDelegate(subscriber);

        public virtual bool Contains(Action<TPayload> subscriber) => ContainsDelegate(subscriber);
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        /// <summary>
        /// As in the generic overload, a UIThread subscription without a SynchronizationContext is
        /// accepted here, where Prism 6 throws InvalidOperationException.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => AddSubscription(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual void Publish() => InternalPublish();

        public virtual void Unsubscribe(Action subscriber) => UnsubscribeDelegate(subscriber);

        public virtual bool Contains(Action subscriber) => ContainsDelegate(subscriber);
    }
}
