/*
 * Marker row type: PivotGrid gives rows of exactly this type a two-way TextBox cell.
 */
using System.Windows;

namespace DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid
{

	public class PivotTextBoxGridRow : PivotGridRow
	{
	}
}
