/*
 * Holds the property name and new value reported by PivotGrid's OnRowValueChanged.
 */
namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.EventArgs
{
	public class RowValueChangedEventArgs : System.EventArgs
	{
		public string Property { get; set; }
		public object NewValue { get; set; }
	}
}
