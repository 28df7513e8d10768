/*
 * Extends Telerik's categorical series descriptor so that every series it creates binds its
 * Visibility to the IsVisible property of that series' data context. True shows the series and
 * false collapses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.ChartView;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.UserControls.DynamicSeriesChart
{
    public class DynamicCategoricalSeriesDescriptor : CategoricalSeriesDescriptor
    {
        protected override ChartSeries CreateInstanceCore(object context)
        {
            ChartSeries instance = base.CreateInstanceCore(context);
            // The binding is two-way and updates on each property change, so a change to the
            // series' visibility is written straight back to IsVisible.
            instance.SetBinding(FrameworkElement.VisibilityProperty, new Binding()
            {
                Source = context,
                Path = new PropertyPath("IsVisible"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new BooleanToVisibilityConverter()
            });
            return instance;
        }
    }
}
