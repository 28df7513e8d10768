// Stands in for Prism 6 (Prism.Regions.IRegionBehavior / RegionBehavior / IRegionBehaviorCollection /
// IRegionBehaviorFactory): behaviors attach to a region when added to its Behaviors; the factory
// builds the default behaviors that region adapters give every region they create.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;

namespace Prism.Regions
{
    public interface IRegionBehavior
    {
        IRegion Region { get; set; }

        void Attach();
    }

    public abstract class RegionBehavior : IRegionBehavior
    {
        private IRegion _region;

        public IRegion Region
        {
            get { return _region; }
            set
            {
                if (IsAttached) throw new InvalidOperationException("The behavior is already attached to a region.");
                _region = value;
            }
        }

        public bool IsAttached { get; private set; }

        public void Attach()
        {
            if (_region == null) throw new InvalidOperationException("The behavior has no region to attach to.");
            IsAttached = true;
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    public interface IRegionBehaviorCollection : IEnumerable<KeyValuePair<string, IRegionBehavior>>
    {
        void Add(string key, IRegionBehavior regionBehavior);

        bool ContainsKey(string key);

        IRegionBehavior this[string key] { get; }
    }

    internal sealed class RegionBehaviorCollection : IRegionBehaviorCollection
    {
        private readonly IRegion _region;
        private readonly Dictionary<string, IRegionBehavior> _behaviors = new Dictionary<string, IRegionBehavior>();

        public RegionBehaviorCollection(IRegion region)
        {
            _region = region;
        }

        public IRegionBehavior this[string key] => _behaviors[key];

        public void Add(string key, IRegionBehavior regionBehavior)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (regionBehavior == null) throw new ArgumentNullException(nameof(regionBehavior));
            if (_behaviors.ContainsKey(key)) throw new ArgumentException($"A behavior with key '{key}' is already attached.", nameof(key));
            _behaviors.Add(key, regionBehavior);
            regionBehavior.Region = _region;
            regionBehavior.Attach();
        }

        public bool ContainsKey(string key) => _behaviors.ContainsKey(key);

        public IEnumerator<KeyValuePair<string, IRegionBehavior>> GetEnumerator() => _behaviors.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IRegionBehaviorFactory : IEnumerable<string>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);

        bool ContainsKey(string behaviorKey);

        IRegionBehavior CreateFromKey(string key);
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly Dictionary<string, Type> _registeredBehaviors = new Dictionary<string, Type>();

        public RegionBehaviorFactory(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (behaviorKey == null) throw new ArgumentNullException(nameof(behaviorKey));
            if (behaviorType == null) throw new ArgumentNullException(nameof(behaviorType));
            if (!typeof(IRegionBehavior).IsAssignableFrom(behaviorType))
                throw new ArgumentException($"{behaviorType} is not an IRegionBehavior.", nameof(behaviorType));
            if (!_registeredBehaviors.ContainsKey(behaviorKey)) _registeredBehaviors.Add(behaviorKey, behaviorType);
        }

        public bool ContainsKey(string behaviorKey) => _registeredBehaviors.ContainsKey(behaviorKey);

        public IRegionBehavior CreateFromKey(string key)
        {
            if (!_registeredBehaviors.TryGetValue(key, out Type behaviorType))
                throw new ArgumentException($"No region behavior is registered under '{key}'.", nameof(key));
            return (IRegionBehavior)_serviceLocator.GetInstance(behaviorType);
        }

        public IEnumerator<string> GetEnumerator() => _registeredBehaviors.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
