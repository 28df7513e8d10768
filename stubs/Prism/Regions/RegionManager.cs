// Stands in for Prism 6 (Prism.Regions.IRegionManager / RegionManager / IRegionCollection): a registry
// of regions by name. A region asked for by name that no host control has made yet is made then (a
// plain Region), so views can be placed, found and activated with or without a window. Regions made
// by a region adapter for a control marked with RegionManager.RegionName take over the views of such
// a region. Views registered for a region name (RegisterViewWithRegion) are added to the region of
// that name whenever it exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.ServiceLocation;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        /// <summary>A new, empty manager sharing this one's view registrations.</summary>
        IRegionManager CreateRegionManager();

        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        /// <summary>The region of that name; made (empty, plus any views registered for the name) if there is none yet.</summary>
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool Remove(string regionName);

        bool ContainsRegionWithName(string regionName);
    }

    public partial class RegionManager : IRegionManager
    {
        private readonly IRegionViewRegistry _regionViewRegistry;

        public RegionManager()
            : this(new RegionViewRegistry())
        {
        }

        public RegionManager(IRegionViewRegistry regionViewRegistry)
        {
            _regionViewRegistry = regionViewRegistry ?? throw new ArgumentNullException(nameof(regionViewRegistry));
            Regions = new RegionCollection(this, _regionViewRegistry);
        }

        public IRegionCollection Regions { get; }

        public IRegionManager CreateRegionManager() => new RegionManager(_regionViewRegistry);

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            _regionViewRegistry.RegisterViewWithRegion(regionName, getContentDelegate);
            return this;
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly IRegionManager _regionManager;
            private readonly IRegionViewRegistry _regionViewRegistry;
            private readonly List<IRegion> _regions = new List<IRegion>();
            // Regions made on request by name, which a host control's region may still replace.
            private readonly HashSet<IRegion> _implicitRegions = new HashSet<IRegion>();
            private bool _listeningToRegistry;

            public RegionCollection(IRegionManager regionManager, IRegionViewRegistry regionViewRegistry)
            {
                _regionManager = regionManager;
                _regionViewRegistry = regionViewRegistry;
            }

            public IRegion this[string regionName]
            {
                get
                {
                    if (string.IsNullOrEmpty(regionName)) throw new ArgumentException("The region name cannot be empty.", nameof(regionName));
                    IRegion region = Find(regionName);
                    if (region != null) return region;
                    // An unknown name gets a new plain Region here, while Prism's RegionCollection
                    // throws KeyNotFoundException for a region it does not contain.
                    region = new Region { Name = regionName };
                    _implicitRegions.Add(region);
                    Add(region);
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (region == null) throw new ArgumentNullException(nameof(region));
                if (string.IsNullOrEmpty(region.Name)) throw new InvalidOperationException("A region must have a name to be added.");

                IRegion existing = Find(region.Name);
                if (existing != null)
                {
                    // Prism's Add throws ArgumentException for any second region of the same name;
                    // here only a region made by the indexer may be replaced.
                    if (!_implicitRegions.Remove(existing))
                        throw new ArgumentException($"A region named '{region.Name}' is already registered.", nameof(region));
                    // The host control's region takes over the views placed so far.
                    _regions.Remove(existing);
                    foreach (object view in existing.Views.ToList())
                    {
                        bool wasActive = existing.ActiveViews.Contains(view);
                        existing.Remove(view);
                        region.Add(view);
                        if (wasActive) region.Activate(view);
                    }
                }

                _regions.Add(region);
                region.RegionManager = _regionManager;

                // Prism's Add does not place registered views, since its
                // AutoPopulateRegionBehavior does that on the region; here Add pulls them from the
                // registry and then listens for later registrations itself.
                foreach (object view in _regionViewRegistry.GetContents(region.Name))
                {
                    if (!region.Views.Contains(view)) region.Add(view);
                }

                if (!_listeningToRegistry)
                {
                    _regionViewRegistry.ContentRegistered += OnContentRegistered;
                    _listeningToRegistry = true;
                }
            }

            public bool Remove(string regionName)
            {
                IRegion region = Find(regionName);
                if (region == null) return false;
                _regions.Remove(region);
                _implicitRegions.Remove(region);
                region.RegionManager = null;
                return true;
            }

            public bool ContainsRegionWithName(string regionName) => Find(regionName) != null;

            public IEnumerator<IRegion> GetEnumerator() => _regions.ToList().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            private IRegion Find(string regionName) => _regions.FirstOrDefault(r => r.Name == regionName);

            private void OnContentRegistered(object sender, ViewRegisteredEventArgs e)
            {
                IRegion region = Find(e.RegionName);
                if (region == null) return;
                object view = e.GetView();
                if (!region.Views.Contains(view)) region.Add(view);
            }
        }
    }

    /// <summary>The attached properties that mark a control as the host of a region (WPF only).</summary>
    public partial class RegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly DependencyProperty HostedRegionProperty = DependencyProperty.RegisterAttached(
            "HostedRegion", typeof(IRegion), typeof(RegionManager), new PropertyMetadata(null));

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) => target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) => (IRegionManager)target.GetValue(RegionManagerProperty);

        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(target) || string.IsNullOrEmpty(e.NewValue as string)) return;

            // The host's region manager is the nearest one set up the tree, known once the control is loaded.
            if (target is FrameworkElement element && !element.IsLoaded)
            {
                RoutedEventHandler onLoaded = null;
                onLoaded = (sender, args) =>
                {
                    element.Loaded -= onLoaded;
                    CreateHostedRegion(element);
                };
                element.Loaded += onLoaded;
            }
            else
            {
                CreateHostedRegion(target);
            }
        }

        private static void CreateHostedRegion(DependencyObject target)
        {
            if (target.GetValue(HostedRegionProperty) != null) return;
            string regionName = GetRegionName(target);
            IRegionAdapter adapter = ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(target.GetType());
            IRegion region = adapter.Initialize(target, regionName);
            target.SetValue(HostedRegionProperty, region);
            IRegionManager regionManager = FindRegionManager(target) ?? ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.Regions.Add(region);
        }

        private static IRegionManager FindRegionManager(DependencyObject target)
        {
            for (DependencyObject current = target; current != null;
                 current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null))
            {
                IRegionManager regionManager = GetRegionManager(current);
                if (regionManager != null) return regionManager;
            }
            return null;
        }
    }
}
