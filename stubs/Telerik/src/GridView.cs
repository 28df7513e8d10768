// Stands in for Telerik UI for WPF grid (RadGridView, GridViewDataColumn, Telerik.Windows.Data):
// a plain WPF DataGrid under the Telerik names.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Data
{
    /// <summary>The grid's item list with a public CollectionChanged, over the WPF ItemCollection.</summary>
    public class DataItemCollection : IEnumerable, INotifyCollectionChanged
    {
        private readonly ItemCollection _items;
        public DataItemCollection(ItemCollection items) { _items = items; }
        public int Count => _items.Count;
        public object this[int index] => _items[index];
        public IEnumerator GetEnumerator() => ((IEnumerable)_items).GetEnumerator();
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add => ((INotifyCollectionChanged)_items).CollectionChanged += value;
            remove => ((INotifyCollectionChanged)_items).CollectionChanged -= value;
        }
    }
}

namespace Telerik.Windows.Controls
{
    [System.Windows.Markup.ContentProperty("Columns")]
    public class RadGridView : DataGrid
    {
        public RadGridView() { _items = new Telerik.Windows.Data.DataItemCollection(base.Items); }

        private readonly Telerik.Windows.Data.DataItemCollection _items;
        public new Telerik.Windows.Data.DataItemCollection Items => _items;

        /// <summary>
        /// Both properties are only stored here and change nothing on screen; in Telerik they show
        /// or hide the grouping panel and the row indicator column.
        /// </summary>
        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));
        public static readonly DependencyProperty RowIndicatorVisibilityProperty =
            DependencyProperty.Register("RowIndicatorVisibility", typeof(Visibility), typeof(RadGridView), new PropertyMetadata(Visibility.Visible));
        public bool ShowGroupPanel { get => (bool)GetValue(ShowGroupPanelProperty); set => SetValue(ShowGroupPanelProperty, value); }
        public Visibility RowIndicatorVisibility { get => (Visibility)GetValue(RowIndicatorVisibilityProperty); set => SetValue(RowIndicatorVisibilityProperty, value); }

        public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;
        public event EventHandler<EventArgs> DataLoaded;
        public event EventHandler<Telerik.Windows.Controls.GridView.GridViewAddingNewEventArgs> AddingNewDataItem;

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnAddingNewItem(AddingNewItemEventArgs e)
        {
            var args = new Telerik.Windows.Controls.GridView.GridViewAddingNewEventArgs();
            AddingNewDataItem?.Invoke(this, args);
            // Cancel is never read here, so the new row is still added; in Telerik, setting Cancel
            // stops the insertion.
            if (args.NewObject != null) e.NewItem = args.NewObject;
            base.OnAddingNewItem(e);
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            CellEditEnded?.Invoke(this, new GridViewCellEditEndedEventArgs(e));
        }
    }

    public class GridViewCellEditEndedEventArgs : RadRoutedEventArgs
    {
        public GridViewCellEditEndedEventArgs(DataGridCellEditEndingEventArgs e) { Inner = e; }
        internal DataGridCellEditEndingEventArgs Inner { get; }
        /// <summary>
        /// Always null in this stub; Telerik gives the cell whose edit ended.
        /// </summary>
        public DataGridCell Cell => null;
    }

    /// <summary>A column bound through DataMemberBinding (the WPF text column's Binding).</summary>
    public class GridViewBoundColumnBase : DataGridTextColumn
    {
        public Binding DataMemberBinding { get => Binding as Binding; set => Binding = value; }

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridViewBoundColumnBase), new PropertyMetadata(null));
        public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase { }
}

namespace Telerik.Windows.Controls.GridView
{

    public class GridViewAddingNewEventArgs : RadRoutedEventArgs
    {
        public object NewObject { get; set; }
        public bool Cancel { get; set; }
    }

    public class GridViewRow : DataGridRow { }
}
