// Stands in for Prism 6 (Prism.Regions.IRegion / Region / SingleActiveRegion): a named list of views,
// some of them active, with behaviors attached to it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Prism.Regions
{
    public interface IRegion : INotifyPropertyChanged
    {
        string Name { get; set; }

        object Context { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionBehaviorCollection Behaviors { get; }

        /// <summary>The manager holding this region.</summary>
        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        object GetView(string viewName);

        void Remove(object view);

        void RemoveAll();

        void Activate(object view);

        void Deactivate(object view);
    }

    public class Region : IRegion
    {
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private readonly Dictionary<object, string> _viewNames = new Dictionary<object, string>();
        private string _name;
        private object _context;
        private IRegionManager _regionManager;

        public Region()
        {
            Behaviors = new RegionBehaviorCollection(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != null && _name != value)
                    throw new InvalidOperationException($"The region name is already set to '{_name}' and cannot be changed to '{value}'.");
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("The region name cannot be empty.", nameof(value));
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public object Context
        {
            get { return _context; }
            set
            {
                _context = value;
                OnPropertyChanged(nameof(Context));
            }
        }

        public IViewsCollection Views => _views;

        public IViewsCollection ActiveViews => _activeViews;

        public IRegionBehaviorCollection Behaviors { get; }

        public IRegionManager RegionManager
        {
            get { return _regionManager; }
            set
            {
                _regionManager = value;
                OnPropertyChanged(nameof(RegionManager));
            }
        }

        public IRegionManager Add(object view) => Add(view, null);

        /// <summary>
        /// Views keep the order they were added in, and nothing is set on the view itself. Prism's
        /// region orders its views through a sort comparison that reads ViewSortHint, and it sets
        /// its RegionManager on each view that is a dependency object.
        /// </summary>
        public virtual IRegionManager Add(object view, string viewName)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (_views.Contains(view))
                throw new InvalidOperationException($"The view is already in region '{Name}'.");
            if (viewName != null)
            {
                if (_viewNames.ContainsValue(viewName))
                    throw new InvalidOperationException($"Region '{Name}' already holds a view named '{viewName}'.");
                _viewNames[view] = viewName;
            }
            _views.Add(view);
            return RegionManager;
        }

        public object GetView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName)) throw new ArgumentException("The view name cannot be empty.", nameof(viewName));
            return _viewNames.FirstOrDefault(pair => pair.Value == viewName).Key;
        }

        public virtual void Remove(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException($"The view is not in region '{Name}'.", nameof(view));
            _activeViews.Remove(view);
            _views.Remove(view);
            _viewNames.Remove(view);
        }

        public void RemoveAll()
        {
            foreach (object view in _views.ToList())
            {
                Remove(view);
            }
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException($"The view is not in region '{Name}'.", nameof(view));
            if (!_activeViews.Contains(view)) _activeViews.Add(view);
        }

        public virtual void Deactivate(object view)
        {
            // A view that is not in the region is ignored here, while Prism's Deactivate throws
            // ArgumentException for it.
            _activeViews.Remove(view);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A region in which activating a view deactivates the one active before it.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            object currentActiveView = ActiveViews.FirstOrDefault();
            if (currentActiveView != null && currentActiveView != view && Views.Contains(view))
                Deactivate(currentActiveView);
            base.Activate(view);
        }
    }
}
