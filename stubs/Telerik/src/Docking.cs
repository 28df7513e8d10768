// Stands in for Telerik UI for WPF docking (RadDocking, RadPane, RadPaneGroup, RadDocumentPane,
// RadSplitContainer, DockingPanesFactory): plain WPF containers under the Telerik names. Panes added
// through PanesSource are created and placed by the DockingPanesFactory, as the code overrides it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{

    public class RadPane : TabItem
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(RadPane),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadPane)d).OnIsActiveChanged()));
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.Register("IsPinned", typeof(bool), typeof(RadPane), new PropertyMetadata(true));
        public static readonly DependencyProperty CanFloatProperty =
            DependencyProperty.Register("CanFloat", typeof(bool), typeof(RadPane), new PropertyMetadata(true));
        public static readonly DependencyProperty CanUserCloseProperty =
            DependencyProperty.Register("CanUserClose", typeof(bool), typeof(RadPane), new PropertyMetadata(true));
        public static readonly DependencyProperty CanUserPinProperty =
            DependencyProperty.Register("CanUserPin", typeof(bool), typeof(RadPane), new PropertyMetadata(true));
        public static readonly DependencyProperty ContextMenuTemplateProperty =
            DependencyProperty.Register("ContextMenuTemplate", typeof(DataTemplate), typeof(RadPane), new PropertyMetadata(null));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(RadPane), new PropertyMetadata(null));

        public bool IsActive { get => (bool)GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }
        public bool IsPinned { get => (bool)GetValue(IsPinnedProperty); set => SetValue(IsPinnedProperty, value); }
        public bool CanFloat { get => (bool)GetValue(CanFloatProperty); set => SetValue(CanFloatProperty, value); }
        public bool CanUserClose { get => (bool)GetValue(CanUserCloseProperty); set => SetValue(CanUserCloseProperty, value); }
        public bool CanUserPin { get => (bool)GetValue(CanUserPinProperty); set => SetValue(CanUserPinProperty, value); }
        public DataTemplate ContextMenuTemplate { get => (DataTemplate)GetValue(ContextMenuTemplateProperty); set => SetValue(ContextMenuTemplateProperty, value); }
        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public RadPaneGroup PaneGroup => this.ParentOfType<RadPaneGroup>();
        public bool IsInDocumentHost => PaneGroup != null && PaneGroup.IsInDocumentHost;

        protected virtual void OnIsActiveChanged() { }

        /// <summary>
        /// Both methods do nothing in this stub; in Telerik UI for WPF they take the pane out of
        /// its group and into a floating window.
        /// </summary>
        public void MakeFloatingDockable() { }
        public void MakeFloatingOnly() { }

        public void RemoveFromParent() { PaneGroup?.Items.Remove(this); }
    }

    public class RadDocumentPane : RadPane
    {
        public RadDocumentPane() { CanFloat = true; }
    }

    public class RadPaneGroup : TabControl
    {
        /// <summary>True when the group sits inside its docking's DocumentHost.</summary>
        public bool IsInDocumentHost
        {
            get
            {
                var host = this.ParentOfType<RadDocking>()?.DocumentHost as DependencyObject;
                if (host == null) return false;
                for (DependencyObject element = this; element != null; element = LogicalTreeHelper.GetParent(element))
                    if (ReferenceEquals(element, host)) return true;
                return false;
            }
        }

        /// <summary>Adds the pane first for a Left/Top position, else last (the position is read by name).</summary>
        public void AddItem(RadPane pane, Enum dockPosition)
        {
            var name = dockPosition?.ToString();
            if (name == "Left" || name == "Top")
                Items.Insert(0, pane);
            else
                Items.Add(pane);
        }
    }

    public class RadSplitContainer : ItemsControl { }

    public class ActivePangeChangedEventArgs : RadRoutedEventArgs
    {
        public ActivePangeChangedEventArgs(RadPane oldPane, RadPane newPane) { OldPane = oldPane; NewPane = newPane; }
        public RadPane OldPane { get; }
        public RadPane NewPane { get; }
    }

    /// <summary>The docking host: a content control whose DocumentHost holds the document panes.</summary>
    public class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty SerializationTagProperty =
            DependencyProperty.RegisterAttached("SerializationTag", typeof(string), typeof(RadDocking), new PropertyMetadata(null));
        public static string GetSerializationTag(DependencyObject element) => (string)element.GetValue(SerializationTagProperty);
        public static void SetSerializationTag(DependencyObject element, string value) => element.SetValue(SerializationTagProperty, value);

        public static readonly DependencyProperty DocumentHostProperty =
            DependencyProperty.Register("DocumentHost", typeof(object), typeof(RadDocking), new PropertyMetadata(null));
        public object DocumentHost { get => GetValue(DocumentHostProperty); set => SetValue(DocumentHostProperty, value); }

        public static readonly DependencyProperty DockingPanesFactoryProperty =
            DependencyProperty.Register("DockingPanesFactory", typeof(Telerik.Windows.Controls.Docking.DockingPanesFactory), typeof(RadDocking), new PropertyMetadata(null));
        public Telerik.Windows.Controls.Docking.DockingPanesFactory DockingPanesFactory
        {
            get => (Telerik.Windows.Controls.Docking.DockingPanesFactory)GetValue(DockingPanesFactoryProperty);
            set => SetValue(DockingPanesFactoryProperty, value);
        }

        public static readonly DependencyProperty PanesSourceProperty =
            DependencyProperty.Register("PanesSource", typeof(IEnumerable), typeof(RadDocking),
                new PropertyMetadata(null, (d, e) => ((RadDocking)d).OnPanesSourceChanged((IEnumerable)e.OldValue, (IEnumerable)e.NewValue)));
        public IEnumerable PanesSource { get => (IEnumerable)GetValue(PanesSourceProperty); set => SetValue(PanesSourceProperty, value); }

        public Telerik.Windows.Controls.Docking.GeneratedItemsFactory GeneratedItemsFactory { get; set; } = new Telerik.Windows.Controls.Docking.GeneratedItemsFactory();

        /// <summary>Every split container of the docking, document host included.</summary>
        public IEnumerable<Telerik.Windows.Controls.Docking.ISplitItem> SplitItems =>
            this.ChildrenOfType<RadPaneGroup>().Select(g => (Telerik.Windows.Controls.Docking.ISplitItem)new Telerik.Windows.Controls.Docking.SplitItem(g));

        public IEnumerable<RadPane> Panes => this.ChildrenOfType<RadPane>();

        /// <summary>
        /// This stub never raises these three events; in Telerik the docking raises PreviewClose
        /// and Close when the user closes panes, and ActivePaneChanged when another pane becomes
        /// active.
        /// </summary>
        public event EventHandler<Telerik.Windows.Controls.Docking.StateChangeEventArgs> PreviewClose;
        public event EventHandler<Telerik.Windows.Controls.Docking.StateChangeEventArgs> Close;
        public event EventHandler<ActivePangeChangedEventArgs> ActivePaneChanged;

        private readonly Dictionary<object, RadPane> _panesByItem = new Dictionary<object, RadPane>();

        private void OnPanesSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldNotify) oldNotify.CollectionChanged -= PanesSource_CollectionChanged;
            if (newSource is INotifyCollectionChanged newNotify) newNotify.CollectionChanged += PanesSource_CollectionChanged;
            if (newSource != null)
                foreach (var item in newSource) AddPaneForItem(item);
        }

        private void PanesSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                    if (_panesByItem.TryGetValue(item, out var pane)) { _panesByItem.Remove(item); DockingPanesFactory?.RemovePaneInternal(pane); }
            if (e.NewItems != null)
                foreach (var item in e.NewItems) AddPaneForItem(item);
        }

        private void AddPaneForItem(object item)
        {
            var factory = DockingPanesFactory ?? (DockingPanesFactory = new Telerik.Windows.Controls.Docking.DockingPanesFactory());
            var pane = factory.GetPaneFromItemInternal(this, item);
            if (pane == null) return;
            _panesByItem[item] = pane;
            factory.AddPaneInternal(this, pane);
        }
    }
}

namespace Telerik.Windows.Controls.Docking
{

    public interface ISplitItem
    {
        FrameworkElement Control { get; }
    }

    internal class SplitItem : ISplitItem
    {
        public SplitItem(FrameworkElement control) { Control = control; }
        public FrameworkElement Control { get; }
    }

    public class StateChangeEventArgs : RadRoutedEventArgs
    {
        public StateChangeEventArgs(IEnumerable<RadPane> panes) { Panes = panes; }
        public IEnumerable<RadPane> Panes { get; }
    }

    public class GeneratedItemsFactory
    {
        public virtual RadSplitContainer CreateSplitContainer() => new RadSplitContainer();
        public virtual RadPaneGroup CreatePaneGroup() => new RadPaneGroup();
        public virtual RadPane CreatePane() => new RadPane();
    }

    /// <summary>Creates a pane for each PanesSource item and places it in the docking.</summary>
    public class DockingPanesFactory
    {
        internal RadPane GetPaneFromItemInternal(RadDocking docking, object item) => GetPaneFromItem(docking, item);
        internal void AddPaneInternal(RadDocking docking, RadPane pane) => AddPane(docking, pane);
        internal void RemovePaneInternal(RadPane pane) => RemovePane(pane);

        protected virtual RadPane GetPaneFromItem(RadDocking docking, object item)
        {
            if (item is RadPane pane) return pane;
            return CreatePaneForItem(item);
        }

        protected virtual RadPane CreatePaneForItem(object item) => new RadPane { Content = item };

        protected virtual void AddPane(RadDocking radDocking, RadPane pane)
        {
            var group = radDocking.ChildrenOfType<RadPaneGroup>().FirstOrDefault();
            if (group == null)
            {
                var split = radDocking.GeneratedItemsFactory.CreateSplitContainer();
                group = radDocking.GeneratedItemsFactory.CreatePaneGroup();
                split.Items.Add(group);
                radDocking.Items.Add(split);
            }
            group.Items.Add(pane);
        }

        protected virtual void RemovePane(RadPane pane) => pane.RemoveFromParent();
    }

    /// <summary>Layout save/load helper of the docking; loading looks the element up by its tag.</summary>
    public class DefaultSaveLoadLayoutHelper
    {
        protected virtual DependencyObject ElementLoadingOverride(string serializationTag) => null;
    }
}
