// Stands in for System.Windows.Interactivity (the Blend SDK assembly Prism 6's WPF package brought
// along; NuGet does not serve it here): behaviors, triggers and trigger actions attached to elements
// through Interaction.Behaviors / Interaction.Triggers. Freezable-based, so bindings on them see the
// element's DataContext.
using System;
using System.Reflection;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    public abstract class AttachedObjectBase : Freezable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

        protected DependencyObject AssociatedObject => _associatedObject;

        /// <summary>
        /// This stub does not check that the element fits the T of Behavior&lt;T&gt; or
        /// TriggerAction&lt;T&gt;. A wrong element type only fails with InvalidCastException when
        /// AssociatedObject is read. The Blend SDK throws InvalidOperationException at Attach.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject) return;
            if (_associatedObject != null) throw new InvalidOperationException($"{GetType().Name} is already attached to an element.");
            _associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior : AttachedObjectBase
    {
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    public abstract class TriggerAction : AttachedObjectBase
    {
        /// <summary>
        /// Actions are always invoked here, unlike the Blend SDK, whose TriggerAction has an
        /// IsEnabled property and skips Invoke when it is false.
        /// </summary>
        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>Children follow the owner: attached when the collection is, and when added later.</summary>
    public class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        private DependencyObject _associatedObject;

        public AttachableCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                if (_associatedObject == null) return;
                // Clear raises a Reset whose OldItems is null, so in this stub cleared items stay
                // attached to the element. The Blend SDK handles Reset by detaching every item it
                // had and attaching the ones that remain.
                if (e.OldItems != null)
                    foreach (T item in e.OldItems) item.Detach();
                if (e.NewItems != null)
                    foreach (T item in e.NewItems) item.Attach(_associatedObject);
            };
        }

        public DependencyObject AssociatedObject => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject) return;
            _associatedObject = dependencyObject;
            foreach (T item in this) item.Attach(dependencyObject);
        }

        public void Detach()
        {
            foreach (T item in this) item.Detach();
            _associatedObject = null;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : AttachedObjectBase
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        protected override void OnAttached()
        {
            base.OnAttached();
            Actions.Attach(AssociatedObject);
        }

        protected override void OnDetaching()
        {
            Actions.Detach();
            base.OnDetaching();
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions) action.CallInvoke(parameter);
        }
    }

    /// <summary>Runs its actions when the named event of the source object (else of the element) is raised.</summary>
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", (d, e) => ((EventTrigger)d).Rehook()));

        public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register(
            "SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata(null, (d, e) => ((EventTrigger)d).Rehook()));

        private object _hookedSource;
        private EventInfo _hookedEvent;
        private Delegate _handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public object SourceObject
        {
            get { return GetValue(SourceObjectProperty); }
            set { SetValue(SourceObjectProperty, value); }
        }

        protected virtual string GetEventName() => EventName;

        protected override void OnAttached()
        {
            base.OnAttached();
            Rehook();
        }

        protected override void OnDetaching()
        {
            Unhook();
            base.OnDetaching();
        }

        private void Rehook()
        {
            Unhook();
            object source = SourceObject ?? AssociatedObject;
            string eventName = GetEventName();
            if (source == null || AssociatedObject == null || string.IsNullOrEmpty(eventName)) return;
            EventInfo eventInfo = source.GetType().GetEvent(eventName);
            if (eventInfo == null)
                throw new ArgumentException($"{source.GetType().Name} has no event named '{eventName}'.");
            MethodInfo onEvent = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent);
            eventInfo.AddEventHandler(source, _handler);
            _hookedSource = source;
            _hookedEvent = eventInfo;
        }

        private void Unhook()
        {
            if (_hookedSource != null) _hookedEvent.RemoveEventHandler(_hookedSource, _handler);
            _hookedSource = null;
            _hookedEvent = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(OnCollectionChanged));

        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(OnCollectionChanged));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (args.OldValue as IAttachedObject)?.Detach();
            (args.NewValue as IAttachedObject)?.Attach(obj);
        }
    }
}
