// Stands in for Telerik UI for WPF ribbon (RadRibbonView, RadRibbonTab, RadRibbonGroup and ribbon
// buttons): plain WPF tab/group/button controls under the Telerik names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadRibbonView : TabControl { }
    public class RadRibbonTab : HeaderedItemsControl { }
    public class RadRibbonGroup : HeaderedItemsControl { }

    internal static class RibbonButtonProperties
    {
        internal static DependencyProperty Text<T>() => DependencyProperty.Register("Text", typeof(object), typeof(T), new PropertyMetadata(null));
        internal static DependencyProperty LargeImage<T>() => DependencyProperty.Register("LargeImage", typeof(ImageSource), typeof(T), new PropertyMetadata(null));
    }

    public class RadRibbonButton : Button
    {
        /// <summary>
        /// Text and LargeImage are only stored, and the plain Button never shows them; a Telerik
        /// ribbon button displays both.
        /// </summary>
        public static readonly DependencyProperty TextProperty = RibbonButtonProperties.Text<RadRibbonButton>();
        public static readonly DependencyProperty LargeImageProperty = RibbonButtonProperties.LargeImage<RadRibbonButton>();
        public object Text { get => GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ImageSource LargeImage { get => (ImageSource)GetValue(LargeImageProperty); set => SetValue(LargeImageProperty, value); }
    }

    public class RadRibbonToggleButton : ToggleButton
    {
        public static readonly DependencyProperty TextProperty = RibbonButtonProperties.Text<RadRibbonToggleButton>();
        public static readonly DependencyProperty LargeImageProperty = RibbonButtonProperties.LargeImage<RadRibbonToggleButton>();
        public object Text { get => GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ImageSource LargeImage { get => (ImageSource)GetValue(LargeImageProperty); set => SetValue(LargeImageProperty, value); }
    }

    public class RadRibbonRadioButton : RadioButton
    {
        public static readonly DependencyProperty TextProperty = RibbonButtonProperties.Text<RadRibbonRadioButton>();
        public static readonly DependencyProperty LargeImageProperty = RibbonButtonProperties.LargeImage<RadRibbonRadioButton>();
        public object Text { get => GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ImageSource LargeImage { get => (ImageSource)GetValue(LargeImageProperty); set => SetValue(LargeImageProperty, value); }
    }
}

