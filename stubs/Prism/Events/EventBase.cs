// Stands in for Prism 6 (Prism.Events.EventBase and its subscriptions): keeps the subscriptions of one
// event, strong or weak, and calls them on the thread each one asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>The context UIThread subscribers are called through; null calls them at once.</summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken AddSubscription(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Delegate filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var token = new SubscriptionToken(Unsubscribe);
            var subscription = new Subscription(token, new DelegateReference(action, keepSubscriberReferenceAlive),
                filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive), threadOption, SynchronizationContext);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return token;
        }

        /// <summary>Calls every live subscriber whose filter accepts the arguments; dead weak subscribers are dropped.</summary>
        protected virtual void InternalPublish(params object[] arguments)
        {
            List<Subscription> targets;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.IsAlive);
                targets = _subscriptions.ToList();
            }
            foreach (Subscription subscription in targets)
            {
                subscription.Deliver(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.Token.Equals(token));
            }
        }

        internal void UnsubscribeDelegate(Delegate action)
        {
            lock (_subscriptions)
            {
                Subscription match = _subscriptions.FirstOrDefault(s => s.Action.Matches(action));
                if (match != null) _subscriptions.Remove(match);
            }
        }

        internal bool ContainsDelegate(Delegate action)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => s.Action.Matches(action));
            }
        }

        private sealed class Subscription
        {
            private readonly DelegateReference _filter;
            private readonly ThreadOption _threadOption;
            private readonly SynchronizationContext _context;

            public Subscription(SubscriptionToken token, DelegateReference action, DelegateReference filter, ThreadOption threadOption, SynchronizationContext context)
            {
                Token = token;
                Action = action;
                _filter = filter;
                _threadOption = threadOption;
                _context = context;
            }

            public SubscriptionToken Token { get; }

            public DelegateReference Action { get; }

            public bool IsAlive => Action.Target != null && (_filter == null || _filter.Target != null);

            public void Deliver(object[] arguments)
            {
                Delegate action = Action.Target;
                if (action == null) return;
                if (_filter != null)
                {
                    Delegate filter = _filter.Target;
                    if (filter == null || !(bool)filter.DynamicInvoke(arguments)) return;
                }

                switch (_threadOption)
                {
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => Invoke(action, arguments));
                        break;
                    // In this stub a UIThread subscriber runs at once, inside Publish, when it is
                    // published from the event's own context or when there is no context. Prism 6
                    // always Posts UIThread deliveries, so there the call is queued even when it
                    // is published on the UI thread.
                    case ThreadOption.UIThread when _context != null && _context != SynchronizationContext.Current:
                        _context.Post(_ => Invoke(action, arguments), null);
                        break;
                    default:
                        Invoke(action, arguments);
                        break;
                }
            }

            private static void Invoke(Delegate action, object[] arguments)
            {
                try
                {
                    action.DynamicInvoke(arguments);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }

        /// <summary>Holds a delegate strongly, or only weakly through its target so the subscriber can be collected.</summary>
        private sealed class DelegateReference
        {
            private readonly Delegate _strong;
            private readonly WeakReference _weakTarget;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate action, bool keepReferenceAlive)
            {
                if (keepReferenceAlive || action.Target == null)
                {
                    _strong = action;
                }
                else
                {
                    _weakTarget = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public Delegate Target
            {
                get
                {
                    if (_strong != null) return _strong;
                    object target = _weakTarget.Target;
                    return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
                }
            }

            public bool Matches(Delegate other)
            {
                if (other == null) return false;
                if (_strong != null) return _strong.Equals(other);
                return _method.Equals(other.Method) && ReferenceEquals(_weakTarget.Target, other.Target);
            }
        }
    }
}
