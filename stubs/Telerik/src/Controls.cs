// Stands in for Telerik UI for WPF (Telerik.Windows.Controls): plain WPF controls under the Telerik
// names the code and XAML use. No behaviour beyond what compiling and plain WPF give.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows
{
    /// <summary>
    /// Plain WPF controls under Telerik names, with no Telerik styling or behaviour of their own.
    /// Theme, palette, watermark and numeric settings are stored but not acted on, and message
    /// boxes use the WPF MessageBox.
    /// </summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs() { }
        public RadRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>Tree walking helpers (Telerik's ParentOfType / ChildrenOfType) over the visual and logical trees.</summary>
    public static class ParentOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null) return null;
            var parent = GetParent(element);
            while (parent != null)
            {
                if (parent is T found) return found;
                parent = GetParent(parent);
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                var visualParent = VisualTreeHelper.GetParent(element);
                if (visualParent != null) return visualParent;
            }
            return LogicalTreeHelper.GetParent(element);
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        public static T FindChildByType<T>(this DependencyObject element) where T : DependencyObject => element.ChildrenOfType<T>().FirstOrDefault();

        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null) yield break;
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(element);
            var seen = new HashSet<DependencyObject> { element };
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                var children = new List<DependencyObject>();
                if (current is Visual || current is System.Windows.Media.Media3D.Visual3D)
                {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                        children.Add(VisualTreeHelper.GetChild(current, i));
                }
                children.AddRange(LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>());
                foreach (var child in children)
                {
                    if (!seen.Add(child)) continue;
                    if (child is T found) yield return found;
                    queue.Enqueue(child);
                }
            }
        }
    }

    public class Theme { }

    /// <summary>
    /// Theme and ApplicationTheme are only stored and nothing here applies their styles, unlike
    /// Telerik's StyleManager, which restyles controls with the chosen theme.
    /// </summary>
    public static class StyleManager
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(object), typeof(StyleManager), new PropertyMetadata(null));
        public static object GetTheme(DependencyObject element) => element.GetValue(ThemeProperty);
        public static void SetTheme(DependencyObject element, object value) => element.SetValue(ThemeProperty, value);
        public static Theme ApplicationTheme { get; set; }
    }

    public class RadButton : Button { }
    public class RadToggleButton : ToggleButton { }
    public class RadRadioButton : RadioButton { }
    public class RadComboBox : ComboBox { }
    public class RadListBox : ListBox { }
    /// <summary>A TreeView that also reports its selection through SelectionChanged.</summary>
    public class RadTreeView : TreeView
    {
        public event SelectionChangedEventHandler SelectionChanged;
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent,
                e.OldValue == null ? new object[0] : new[] { e.OldValue }, e.NewValue == null ? new object[0] : new[] { e.NewValue }));
        }
    }
    public enum TabStripShowMode { Always, Never, WhenMultipleItems }
    public class RadTabControl : TabControl
    {
        public static readonly DependencyProperty StripShowModeProperty =
            DependencyProperty.Register("StripShowMode", typeof(TabStripShowMode), typeof(RadTabControl), new PropertyMetadata(TabStripShowMode.Always));
        public TabStripShowMode StripShowMode { get => (TabStripShowMode)GetValue(StripShowModeProperty); set => SetValue(StripShowModeProperty, value); }
    }
    public class RadTabItem : TabItem { }
    public class RadToolBar : ToolBar { }
    public class RadProgressBar : ProgressBar { }
    public class RadSlider : Slider { }
    /// <summary>
    /// WatermarkContent is stored but never shown, whereas Telerik's box displays it while the text
    /// is empty.
    /// </summary>
    public class RadWatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkContentProperty =
            DependencyProperty.Register("WatermarkContent", typeof(object), typeof(RadWatermarkTextBox), new PropertyMetadata(null));
        public object WatermarkContent { get => GetValue(WatermarkContentProperty); set => SetValue(WatermarkContentProperty, value); }
    }

    public class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu),
                new PropertyMetadata(null, (d, e) =>
                {
                    if (!(d is FrameworkElement fe)) return;
                    fe.ContextMenu = e.NewValue as ContextMenu;
                    if (e.NewValue is RadContextMenu menu) fe.ContextMenuOpening += (s, a) => menu.RaiseOpening();
                }));
        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);
        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        /// <summary>Raised before the menu opens (from WPF's ContextMenuOpening of the element it is attached to).</summary>
        public event EventHandler<Telerik.Windows.RadRoutedEventArgs> Opening;

        protected override void OnOpened(RoutedEventArgs e)
        {
            _clickedElement = Mouse.DirectlyOver as DependencyObject;
            base.OnOpened(e);
        }

        internal void RaiseOpening() => Opening?.Invoke(this, new Telerik.Windows.RadRoutedEventArgs());

        private DependencyObject _clickedElement;

        /// <summary>The element of type T under the mouse when the menu opened (or its nearest ancestor of that type).</summary>
        public T GetClickedElement<T>() where T : DependencyObject
        {
            var element = _clickedElement ?? Mouse.DirectlyOver as DependencyObject;
            return element as T ?? element.ParentOfType<T>();
        }
    }

    public class RadRangeBaseValueChangedEventArgs : RadRoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(double? oldValue, double? newValue) { OldValue = oldValue; NewValue = newValue; }
        public double? OldValue { get; }
        public double? NewValue { get; set; }
    }

    /// <summary>A range control with a nullable value (Telerik's RadRangeBase), built on Control.</summary>
    public abstract class RadRangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(RadRangeBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((RadRangeBase)d).ValueChanged?.Invoke(d, new RadRangeBaseValueChangedEventArgs((double?)e.OldValue, (double?)e.NewValue))));
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MaxValue));

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }

        public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged;
    }

    /// <summary>
    /// There is no template and no up/down buttons. NumberDecimalDigits, IsEditable and NullValue
    /// are only stored, and Value is not kept within Minimum and Maximum, both of which Telerik's
    /// control applies.
    /// </summary>
    public class RadNumericUpDown : RadRangeBase
    {
        public static readonly DependencyProperty NumberDecimalDigitsProperty =
            DependencyProperty.Register("NumberDecimalDigits", typeof(int), typeof(RadNumericUpDown), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(RadNumericUpDown), new PropertyMetadata(true));

        public int NumberDecimalDigits { get => (int)GetValue(NumberDecimalDigitsProperty); set => SetValue(NumberDecimalDigitsProperty, value); }
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        public string NullValue { get; set; }
    }


    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent id, System.Collections.IList removedItems, System.Collections.IList addedItems)
            : base(id, removedItems, addedItems) { }
    }

    /// <summary>Telerik's message box: shown with the plain WPF MessageBox.</summary>
    public static class RadMessageBox
    {
        public static MessageBoxResult Show(string text) => MessageBox.Show(text);
        public static MessageBoxResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button) => MessageBox.Show(text, caption, button);
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(text, caption, button, icon);
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon) => MessageBox.Show(owner, text, caption, button, icon);
    }

    /// <summary>A collapsible group of stacked child controls.</summary>
    public class LayoutControlExpanderGroup : ItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(LayoutControlExpanderGroup), new PropertyMetadata(true));
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    }
}

namespace Telerik.Windows.Controls.Windows8TouchPalette
{
    using System.Windows.Media;

    /// <summary>The Windows8Touch theme palette: colours and fonts the theme's resources read.</summary>
    public static class Palette
    {
        /// <summary>
        /// Each value starts at its default (transparent black, a null font, size 0) and nothing
        /// here reads it, unlike Telerik's palette, which carries the theme's colours and fonts
        /// into its resources.
        /// </summary>
        public static Color AccentColor { get; set; }
        public static Color MainColor { get; set; }
        public static Color MediumColor { get; set; }
        public static Color HighColor { get; set; }
        public static Color LowColor { get; set; }
        public static Color InvertedColor { get; set; }
        public static Color InvertedForegroundColor { get; set; }
        public static Color MainForegroundColor { get; set; }
        public static Color EffectHighColor { get; set; }
        public static Color EffectLowColor { get; set; }
        public static FontFamily FontFamily { get; set; }
        public static FontFamily FontFamilyLight { get; set; }
        public static FontFamily FontFamilyStrong { get; set; }
        public static double FontSizeS { get; set; }
        public static double FontSize { get; set; }
        public static double FontSizeL { get; set; }
        public static double FontSizeXL { get; set; }
        public static double FontSizeXXL { get; set; }
    }
}

// Namespaces the code imports that hold no type it uses.
namespace Telerik.Windows.Controls.Primitives { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Controls.Navigation { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Controls.Dragging { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Controls.Charting { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Controls.RibbonView { internal static class NamespaceMarker { } }
