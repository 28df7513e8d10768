/*
 * Wires the lab editor grid's context menu to the row under the pointer. Opening cancels the menu
 * when no row was clicked or the view model is read-only, and Opened then selects the clicked
 * row's item so the menu acts on it.
 */
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Dragging;
using Telerik.Windows.Controls.GridView;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
	/// <summary>
	/// Interaction logic for LabEditorView.xaml
	/// </summary>
	public partial class LabEditorView : UserControlViewBase
	{
		public LabEditorView() : this(null) {}

		public LabEditorView(LabEditorViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}

		private void LabEditorGridContextMenu_OnOpened(object sender, System.Windows.RoutedEventArgs e)
		{
			if (this.ClickedRow == null)
			{
				return;
			}

			this.LabEditorGridView.SelectedItem = ((System.Windows.FrameworkElement)this.ClickedRow).DataContext;
		}

		/// <summary>
		/// Looked up again on every access, so Opening and Opened each find the row the menu was
		/// opened over; both handlers treat null as no row clicked.
		/// </summary>
		private GridViewRow ClickedRow
		{
			get
			{
				return this.LabEditorGridContextMenu.GetClickedElement<GridViewRow>();
			}
		}

		private void LabEditorGridContextMenu_OnOpening(object sender, RadRoutedEventArgs e)
		{
			if (this.ClickedRow == null)
			{
				e.Handled = true;
			}

			// A missing view model, or one of another type, skips the read-only check, so the menu
			// stays open if a row was clicked.
			var viewModel = this.ViewModel as LabEditorViewModel;
			if (viewModel == null)
			{
				return;
			}

			if (viewModel.IsReadOnlyMode)
			{
				e.Handled = true;
			}
		}
	}
}
