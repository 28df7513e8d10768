/*
 * Maps a chart series entity to the Telerik ChartView series class that matches its chart type, so
 * a binding can choose which kind of series to create. It converts one way only, and ConvertBack
 * always throws.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using DorsaTra.Modules.BlakBoxReport.Presentation.Models;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using Telerik.Windows.Controls.ChartView;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.Converters
{
    public class ChartSeriesTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var chartSeriesEntity = value as ChartSeriesEntity;

            if (chartSeriesEntity == null)
                return null;
            // Only a value equal to a single Bar, Line or Point flag matches; combined or other
            // values return null, as do inputs that are not ChartSeriesEntity.
            switch (chartSeriesEntity.SeriesType)
            {
                case DataPresentationType.Bar:
                    return typeof(BarSeries);
                    
                case DataPresentationType.Line:
                    return typeof(LineSeries);

                case DataPresentationType.Point:
                    return typeof(PointSeries);
                default:
                    return null;
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads a public instance property by name through reflection on the object's runtime
        /// type.
        /// </summary>
        public object GetPropertyValue(object obj, string propertyName)
        {
            return obj.GetType().GetProperty(propertyName).GetValue(obj, null);
        }
    }
}
