/*
 * Describes one PivotGrid row: Header supplies the title, Height the pixel height (NaN for star
 * sizing), Template the numeric editor's template, and RowProperty names the item property each
 * cell binds to. New rows start with the title "Row" and a height of 25.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid
{
	/// <summary>
	/// RowConfiguration class to determined how to set the row
	/// </summary>
	public  class PivotGridRow : DataGridRow
	{
		#region Members
		public static readonly DependencyProperty RowBindingProperty = DependencyProperty.Register("RowProperty", typeof(string), typeof(PivotGridRow));
		#endregion Members
	
		#region Properties
		public PivotGridRow()
		{
			Header = "Row";
			Height = 25;
		}
		public string RowProperty
		{
			get { return (string)GetValue(RowBindingProperty); }
			set { SetValue(RowBindingProperty, value); }
		}
		#endregion Properties
	}
}
