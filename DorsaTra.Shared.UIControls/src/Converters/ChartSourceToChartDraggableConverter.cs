/*
 * Builds the draggable bar items of a DynamicCartesianChart from one row of a ChartItemSource
 * table, then keeps the bars and that row in step. Convert reads eleven positional binding values
 * into fields, replaces the chart's item list, and creates one item for each included property
 * whose tap caption is not blank. The cached fields are shared with the PropertyChanged handlers
 * it attaches. Dragging a bar writes its value into the chosen row, and editing that row moves the
 * bar, so Convert must run before either handler can do anything.
 */
using DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media;

namespace DorsaTra.Shared.UIControls.Converters
{
    public class ChartSourceToChartDraggableConverter : IMultiValueConverter
    {
        /// <summary>
        /// Every Convert call overwrites these fields, and the event handlers read them later, so
        /// the handlers always act on the values from the most recent call.
        /// </summary>
        private ObservableCollection<ChartItemSource> _sourceItems;
        /// <summary>
        /// Index into _sourceItems of the row whose values become bar heights; edits to any other
        /// row never change a bar's value.
        /// </summary>
        private int _verticalRowIndex;
        private int _horizontalRowIndex;
        private DynamicCartesianChart _chart;
        /// <summary>
        /// Brushes are matched to included properties by position, not by caption.
        /// </summary>
        private ObservableCollection<Brush> _colorsList;
        private string _tap1Caption;
        private string _tap2Caption;
        private string _tap3Caption;
        private string _tap4Caption;
        private string _tap5Caption;
		/// <summary>
		/// Number of decimals that bar values are rounded to, both when items are built and when
		/// the row changes.
		/// </summary>
		private int _roundDecimalDigits;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The binding order is fixed: 0 source rows, 1 vertical row index, 2 horizontal
                // row index, 3 chart, 4 brushes, 5 to 9 the captions for Tap1 to Tap5, and 10
                // rounding digits. The int and string casts throw when a slot holds another type,
                // and that exception is wrapped below.
                _sourceItems = values[0] as ObservableCollection<ChartItemSource>;
                _verticalRowIndex = (int)values[1];
                _horizontalRowIndex = (int)values[2];
                _chart = values[3] as DynamicCartesianChart;
                _colorsList = values[4] as ObservableCollection<Brush>;
                _tap1Caption = (string)values[5];
                _tap2Caption = (string)values[6];
                _tap3Caption = (string)values[7];
                _tap4Caption = (string)values[8];
                _tap5Caption = (string)values[9];
                _roundDecimalDigits = (int)values[10];

                // A fresh collection is assigned on every call, so earlier items are dropped
                // rather than merged; with a null or empty source the chart gets an empty list.
                _chart.Items = new ObservableCollection<ChartDraggableItem>();
                if (_sourceItems != null && _sourceItems.Count > 0)
                {
                    SetchartItems();    
                }

                return _chart.Items;
            }
            catch (Exception ex)
            {
                throw new Exception("Can't run the converter", ex);
            }
        }

        private void SetchartItems()
        {
            try
            {
                var colorIndex = 0;
                // colorIndex advances for every included property, skipped or not, so a property's
                // brush depends on its position; for example, if Tap2 has a blank caption, Tap1
                // gets brush 0 and Tap3 gets brush 2.
                foreach (var property in ChartItemSource.GetIncludedProperties())
                {
                    var caption = GetTapCaption(property);
                    if (string.IsNullOrWhiteSpace(caption))
                    {
                        colorIndex++;
                        continue;
                    }

                    var itemChart = new ChartDraggableItem();
                    // Name holds the property name rather than the caption because the handler
                    // uses it to find the matching property on the source row.
                    itemChart.PropertyChanged += Draggable_PropertyChanged;
                    itemChart.Background = _colorsList[colorIndex];
                    itemChart.Category = caption;
                    itemChart.Name = property.Name;
                    // A null or non-double property value becomes 0 before rounding; with 2
                    // digits, 12.346 becomes 12.35.
                    itemChart.VerticalValue = Math.Round(GetPropertyValue(_sourceItems[_verticalRowIndex], property.Name) ?? 0, _roundDecimalDigits);
                    _chart.Items.Add(itemChart);
 
                    colorIndex++;
                }

                // The maximum is derived only when the chart has none yet, so a preset maximum is
                // kept. If every caption was blank, Items is empty and Max throws, which surfaces
                // as the wrapped exception.
                if (_chart.MaxVerticalValue == 0)
                {
                     _chart.MaxVerticalValue = _chart.Items.Max(d => d.VerticalValue);
                }
                VisualTreeHelper.GetDescendantBounds(_chart.Grid);

                // Every row is subscribed, not only the vertical row; the handler filters by row
                // index.
                foreach (var itemSource in _sourceItems)
                {
                    itemSource.PropertyChanged -= ItemSource_PropertyChanged;
                    itemSource.PropertyChanged += ItemSource_PropertyChanged;
                }
                
            }
            catch (Exception ex)
            {
                throw new Exception("Can't set Items of chart", ex);
            }
        }

        /// <summary>
        /// Matches the property name against the Tap1 to Tap5 enum names, ignoring case, and
        /// returns the caption read for that tap; any other property gets an empty string and so
        /// gets no bar.
        /// </summary>
        public string GetTapCaption(PropertyInfo prop)
        {
            if(prop.Name.ToLower() == ItemSourcePropertiesNames.Tap1.ToString().ToLower())
            {
                return _tap1Caption;
            }
            else if (prop.Name.ToLower() == ItemSourcePropertiesNames.Tap2.ToString().ToLower())
            {
                return _tap2Caption;
            }
            else if (prop.Name.ToLower() == ItemSourcePropertiesNames.Tap3.ToString().ToLower())
            {
                return _tap3Caption;
            }
            else if (prop.Name.ToLower() == ItemSourcePropertiesNames.Tap4.ToString().ToLower())
            {
                return _tap4Caption;
            }
            else if (prop.Name.ToLower() == ItemSourcePropertiesNames.Tap5.ToString().ToLower())
            {
                return _tap5Caption;
            }

            return string.Empty;
        }

        /// <summary>
        /// Pushes table edits into the bars. A sender that is not in _sourceItems gets index -1 and
        /// never matches the vertical row.
        /// </summary>
        private void ItemSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                var itemSource = sender as ChartItemSource;
                var rowIndex = _sourceItems.IndexOf(itemSource);

                // Bars are found by property name, so a change to a property without a bar returns
                // early.
                var item = _chart.Items.FirstOrDefault(d => d.Name == e.PropertyName);
                var val = GetPropertyValue(itemSource, e.PropertyName) ?? 0;

                if (item == null || val == null)
                    return;

                if (rowIndex == _verticalRowIndex)
                {
                    // Only a differing value is written, which ends the round trip when a drag has
                    // just stored the same value through Draggable_PropertyChanged.
                    if (val != item.VerticalValue)
                    {
                        item.VerticalValue = Math.Round((double)val, _roundDecimalDigits);
                        
                    }
                }
                // This runs for a change in any row whose property has a bar, not only the
                // vertical row.
                _chart.CommitDraggableItemChanging(item);
            }
            catch (Exception ex)
            {
                throw new Exception("Can't handle PropertyChanged event", ex);
            }
        }

        /// <summary>
        /// Pushes bar drags into the table: only VerticalValue changes are copied, into the
        /// vertical row's property named like the item.
        /// </summary>
        private void Draggable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                var item = sender as ChartDraggableItem;
                if (e.PropertyName == DirectionPropertiesNames.VerticalValue.ToString())
                {
                    SetPropertyValue(_sourceItems[_verticalRowIndex], item.Name, item.VerticalValue);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Can't handle PropertyChanged event ", ex);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { };
        }

        /// <summary>
        /// Reads a property by name through reflection; a value that is not a double yields null,
        /// and an unknown name leaves propInfo null, so the call throws.
        /// </summary>
        public double? GetPropertyValue(object obj, string propertyName)
        {
            var propInfo = obj.GetType().GetProperty(propertyName);
            return propInfo.GetValue(obj, null) as double?;
        }

        /// <summary>
        /// Writes by name through reflection, so the named property must accept a double, or
        /// SetValue throws.
        /// </summary>
        public void SetPropertyValue(object obj, string propertyName, double? value)
        {
            var propInfo = obj.GetType().GetProperty(propertyName);
            propInfo.SetValue(obj, value);
        }
    }
}
