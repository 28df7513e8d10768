using System.Windows;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid
{

	public class PivotNumericTextBoxGridRow : PivotGridRow
	{
		#region Members
		/// <summary>
		/// No metadata is given, so both limits default to 0.0. PivotGrid uses Minimum as the
		/// spinner's lower bound and as the value restored when the box is cleared.
		/// </summary>
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(PivotNumericTextBoxGridRow));
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(PivotNumericTextBoxGridRow));
		#endregion Members

		#region Properties
		public double Minimum
		{
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}
		public double Maximum
		{
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		#endregion Properties
	}
}
