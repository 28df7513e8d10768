/*
 * Code-behind for the airflow test pane. Torque changes are re-sent while a test runs, new grid
 * rows get a default point, and arrow keys step sliders by 0.1. Chart and grid selection are kept
 * together by setting a chart point's DataItem as the grid's selected row. Finished cell edits go
 * to the view model, and Ctrl+C copies the selected rows as tab-separated text.
 */
using System;
using System.Reflection;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Views
{
	/// <summary>
	/// Interaction logic for AirflowCharacterizationView.xaml
	/// </summary>
	public partial class AirflowCharacterizationView : RadDocumentPaneViewBase
	{
		readonly AirflowCharacterizationViewModel _viewModel;
		public AirflowCharacterizationView(AirflowCharacterizationViewModel viewModel)
			: base(viewModel)
		{
			_viewModel = viewModel;
			InitializeComponent();
		}
		private void TxtTorquePercentage_OnValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
		{
			RadNumericUpDown txt = (RadNumericUpDown)sender;
			// An emptied box is put back to 0 rather than left without a value.
			if (!txt.Value.HasValue)
				txt.Value = 0;

			// The torque command is re-executed only while a test is running.
			if (_viewModel != null && _viewModel.IsTestRunning)
				_viewModel.RunTorqueCommand.Execute();
		}
		private void RadGridView_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
		{
			// Supplies the object for a row added through the grid, filled with fixed starting
			// values.
			e.NewObject = new DorsaTra.Common.Point("Black", 0, 0, 0, 0, 0f, "Normal", "", true, 0);
		}
		private void RadSliderPreviewKeyDown(object sender, KeyEventArgs e)
		{
			RadSlider slider = sender as RadSlider;
			if (slider != null)
			{
				if (e.Key == Key.Left)
				{
					// Each key press moves the value by 0.1 only while it is inside the range. At
					// a limit the key is left unhandled, so the slider's own key handling applies.
					if (slider.Value > slider.Minimum)
					{
						slider.Value -= 0.1;
						e.Handled = true;
					}
				}
				else if (e.Key == Key.Right)
				{
					if (slider.Value < slider.Maximum)
					{
						slider.Value += 0.1;
						e.Handled = true;
					}
				}
			}
		}
		private void speedTorqueChart_SelectionChanged(object sender, Telerik.Windows.Controls.ChartView.ChartSelectionChangedEventArgs e)
		{
            // Only the first newly selected point is used, and a pure deselection leaves the grid
            // selection as it was.
            if (e.AddedPoints.Count > 0)
            {
                gridView.SelectedItem = e.AddedPoints[0].DataItem;
                // The grid scrolls only if it accepted the item as its selection.
                if (gridView.SelectedItem != null)
                {
                    gridView.ScrollIntoView(gridView.SelectedItem);
                }
            }
        }
		/// <summary>
		/// Passes the edited cell to the view model and shows any error that occurs.
		/// </summary>
		/// <param name="sender">sender of CellEditEnded event</param>
		/// <param name="e">argument of CellEditEnded event</param>
		private void gridView_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
		{
			// Any exception from the view model is shown with its stack trace instead of leaving
			// the grid event.
			try
			{
				_viewModel.HandleCellEditEnded(e);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error in gridView_CellEditEnded: " + ex.Message + "\n" + ex.StackTrace);
			}
		}
        private void tabInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void tabCharacterization_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Builds one line per item in SelectedItems, joining with tabs the values of bound columns
        /// whose binding path names a public property on the row. Unbound columns and paths that
        /// match no property, such as a nested path like A.B, are skipped, and a null value becomes
        /// an empty field. For example, a row with Speed 1200 and Torque 0.5 gives 1200, a tab,
        /// then 0.5.
        /// </summary>
        private void CopyDataToClipboard()
        {
            var selectedItems = gridView.SelectedItems;
            if (selectedItems.Count > 0)
            {
                StringBuilder clipboardText = new StringBuilder();

                foreach (var item in selectedItems)
                {
                    // Keeps a tab from starting each line, even when leading columns are skipped.
                    bool first = true;
                    foreach (var column in gridView.Columns)
                    {
                        // Get the binding for the column
                        if (column is GridViewBoundColumnBase boundColumn)
                        {
                            var binding = boundColumn.DataMemberBinding;
                            if (binding != null && binding.Path != null)
                            {
                                string propertyName = binding.Path.Path;
                                var property = item.GetType().GetProperty(propertyName);
                                if (property != null)
                                {
                                    string value = property.GetValue(item)?.ToString();

                                    if (!first) clipboardText.Append("\t");
                                    clipboardText.Append(value);
                                    first = false;
                                }
                            }
                        }
                    }
                    clipboardText.AppendLine();
                }

                // Replaces the clipboard contents with the whole block in one call.
                Clipboard.SetText(clipboardText.ToString());
            }
            else
            {
                MessageBox.Show("No rows selected to copy!");
            }
        }

        private void gridView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl is tested with a bitwise mask, so Ctrl+Shift+C also copies.
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                CopyDataToClipboard();
                e.Handled = true; // Prevent default behavior if needed
            }
        }
    }
}
