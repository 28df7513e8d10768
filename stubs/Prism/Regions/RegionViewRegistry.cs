// Stands in for Prism 6 (Prism.Regions.IRegionViewRegistry / RegionViewRegistry /
// ViewRegisteredEventArgs): remembers which views belong to which region name, so a region gets them
// whenever it comes to exist, and tells listeners of every new registration.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Regions
{
    public interface IRegionViewRegistry
    {
        event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        IEnumerable<object> GetContents(string regionName);

        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
        private readonly List<KeyValuePair<string, Func<object>>> _registeredContent = new List<KeyValuePair<string, Func<object>>>();

        /// <summary>
        /// A plain event, so each listening region collection is held strongly, whereas Prism's
        /// registry keeps its ContentRegistered listeners through weak references.
        /// </summary>
        public event EventHandler<ViewRegisteredEventArgs> ContentRegistered;

        public IEnumerable<object> GetContents(string regionName)
        {
            List<Func<object>> getters;
            lock (_registeredContent)
            {
                getters = _registeredContent.Where(pair => pair.Key == regionName).Select(pair => pair.Value).ToList();
            }
            return getters.Select(getView => getView()).ToList();
        }

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (regionName == null) throw new ArgumentNullException(nameof(regionName));
            if (getContentDelegate == null) throw new ArgumentNullException(nameof(getContentDelegate));
            lock (_registeredContent)
            {
                _registeredContent.Add(new KeyValuePair<string, Func<object>>(regionName, getContentDelegate));
            }
            ContentRegistered?.Invoke(this, new ViewRegisteredEventArgs(regionName, getContentDelegate));
        }
    }

    public class ViewRegisteredEventArgs : EventArgs
    {
        public ViewRegisteredEventArgs(string regionName, Func<object> getViewDelegate)
        {
            RegionName = regionName;
            GetView = getViewDelegate;
        }

        public string RegionName { get; }

        /// <summary>Gives the registered view (calling the registration's delegate).</summary>
        public Func<object> GetView { get; }
    }
}
