// Stands in for Prism 6 (Prism.Regions.IViewsCollection): the read-only, observable list of a region's
// views (or of its active views).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    internal sealed class ViewsCollection : IViewsCollection
    {
        private readonly List<object> _items = new List<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value) => _items.Contains(value);

        internal void Add(object view)
        {
            _items.Add(view);
            // Views keep insertion order, while Prism's ViewsCollection can sort them (by
            // ViewSortHint by default), so its indices may differ.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, view, _items.Count - 1));
        }

        internal void Remove(object view)
        {
            int index = _items.IndexOf(view);
            if (index < 0) return;
            _items.RemoveAt(index);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, view, index));
        }

        public IEnumerator<object> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
