// Stands in for Prism 6 (Prism.Regions.IRegionAdapter / RegionAdapterBase<T> / RegionAdapterMappings
// and the default ContentControl / ItemsControl adapters): an adapter makes the region for a host
// control and keeps the control's content in step with the region's views.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
            RegionBehaviorFactory = regionBehaviorFactory;
        }

        protected IRegionBehaviorFactory RegionBehaviorFactory { get; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionName == null) throw new ArgumentNullException(nameof(regionName));
            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            AttachBehaviors(region, regionTarget);
            AttachDefaultBehaviors(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            if (!(regionTarget is T target))
                throw new InvalidOperationException($"{GetType().Name} adapts {typeof(T).Name}, not {regionTarget?.GetType().Name}.");
            return Initialize(target, regionName);
        }

        protected virtual void AttachDefaultBehaviors(IRegion region, T regionTarget)
        {
            if (RegionBehaviorFactory == null) return;
            foreach (string behaviorKey in RegionBehaviorFactory)
            {
                if (!region.Behaviors.ContainsKey(behaviorKey))
                    region.Behaviors.Add(behaviorKey, RegionBehaviorFactory.CreateFromKey(behaviorKey));
            }
        }

        protected virtual void AttachBehaviors(IRegion region, T regionTarget)
        {
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>Which adapter makes the region of which kind of control (the nearest base type counts).</summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (controlType == null) throw new ArgumentNullException(nameof(controlType));
            if (adapter == null) throw new ArgumentNullException(nameof(adapter));
            if (_mappings.ContainsKey(controlType))
                throw new InvalidOperationException($"An adapter for {controlType.Name} is already registered.");
            _mappings.Add(controlType, adapter);
        }

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                if (_mappings.TryGetValue(type, out IRegionAdapter adapter)) return adapter;
            }
            throw new KeyNotFoundException($"No region adapter is registered for {controlType?.Name}.");
        }
    }

    /// <summary>Shows the region's active view as the control's content.</summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            // Prism's adapter throws when the control already has content or a binding on Content.
            // This stub does not, so that content is simply replaced by the first active view.
            if (regionTarget == null) throw new ArgumentNullException(nameof(regionTarget));
            region.ActiveViews.CollectionChanged += (sender, args) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            // A view added to an empty region is shown at once.
            region.Views.CollectionChanged += (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                    region.Activate(args.NewItems[0]);
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    /// <summary>Lists every view of the region as the control's items.</summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ItemsControl regionTarget)
        {
            if (regionTarget == null) throw new ArgumentNullException(nameof(regionTarget));
            // Prism's adapter first moves items already in the control into the region and throws
            // InvalidOperationException if ItemsSource is already set. This stub does neither.
            regionTarget.ItemsSource = region.Views;
        }

        /// <summary>
        /// Prism uses an AllActiveRegion here, in which every view counts as active, while this
        /// plain Region starts with no active views.
        /// </summary>
        protected override IRegion CreateRegion() => new Region();
    }
}
