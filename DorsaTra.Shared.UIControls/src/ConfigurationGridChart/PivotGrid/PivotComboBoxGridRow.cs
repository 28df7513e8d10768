/*
 * Adds an ItemsSource dependency property to PivotGridRow so that a row can carry its own item
 * collection. It is registered with no metadata, so it defaults to null and has no change
 * callback, and the CLR property only wraps GetValue and SetValue.
 */
using System.Collections;
using Telerik.Windows.Controls.ChartView;
using System.Windows;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid
{
    public class PivotComboBoxGridRow : PivotGridRow
    {
        public IEnumerable ItemsSource
        {
            get
            {
                return GetValue(ItemsSourceProperty) as IEnumerable;
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(PivotComboBoxGridRow),
            null);
    }
}
