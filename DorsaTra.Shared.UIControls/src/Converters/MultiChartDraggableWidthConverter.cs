/*
 * Turns a width value into a pixel width scaled to the chart grid. It takes two thirds of the
 * grid's rendered width and divides that among the items. It then scales the input by the pixels
 * per vertical unit.
 */
using Telerik.Windows.Controls.ChartView;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace DorsaTra.Shared.UIControls.Converters
{
    public class MultiChartDraggableWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var currentWidth = (double)values[0];
                var cartesianGridBounds = VisualTreeHelper.GetDescendantBounds(values[1] as CartesianChartGrid);
                var chartCartesianGridWidth = cartesianGridBounds.Width * 2d / 3d;
                var currentVerticalMaxValue = (double)values[2];
                var numberOfItems = (int)values[3];

                var sizeOfUnit = chartCartesianGridWidth / numberOfItems;
                // Example: a grid 600 wide gives 400, 4 items give 100 each, and a maximum of 50
                // gives 0.5, so a width of 20 becomes 40.
                var convertedValue = currentVerticalMaxValue / sizeOfUnit;

                return Math.Round(currentWidth / convertedValue);
            }
            catch (Exception ex)
            {
                throw new Exception("Can't run the converter", ex);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { };
        }
    }

}
