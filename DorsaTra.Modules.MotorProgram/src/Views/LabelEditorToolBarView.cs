/*
 * Toolbar for the label editor with import, export, copy and paste buttons. Each button's Click
 * handler calls a protected virtual raiser, which passes the same event arguments on through a
 * public event with the toolbar as sender, so hosts subscribe to the toolbar rather than to each
 * button. Four command dependency properties sit alongside for binding, and the view-model
 * constructor makes that view model the DataContext.
 */
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using System.Windows;
using System.Windows.Input;

namespace DorsaTra.Modules.MotorProgram.Views
{
	/// <summary>
	/// Interaction logic for LabelEditorToolBarView.xaml
	/// </summary>
	public partial class LabelEditorToolBarView : UserControlViewBase
	{
		public LabelEditorToolBarView()
		{
			InitializeComponent();
		}

		public LabelEditorToolBarView(LabelEditorViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
			this.DataContext = viewModel;
		}
		/// <summary>
		/// All four command properties are typed wrappers over GetValue and SetValue for the
		/// properties registered below, so code and bindings reach the same stored value.
		/// </summary>
		public ICommand ExportLabelCommand
		{
			get { return (ICommand)GetValue(ExportLabelCommandProperty); }
			set { SetValue(ExportLabelCommandProperty, value); }
		}

		public ICommand ImportLabelCommand
		{
			get { return (ICommand)GetValue(ImportLabelCommandProperty); }
			set { SetValue(ImportLabelCommandProperty, value); }
		}

		public ICommand CopyLabelCommand
		{
			get { return (ICommand)GetValue(CopyLabelCommandProperty); }
			set { SetValue(CopyLabelCommandProperty, value); }
		}

		public ICommand PasteLabelCommand
		{
			get { return (ICommand)GetValue(PasteLabelCommandProperty); }
			set { SetValue(PasteLabelCommandProperty, value); }
		}

		/// <summary>
		/// No default metadata is given, so each command reads null until it is assigned or bound.
		/// </summary>
		public static DependencyProperty ExportLabelCommandProperty = DependencyProperty.Register("ExportLabelCommand", typeof(ICommand), typeof(LabelEditorToolBarView));

		public static DependencyProperty ImportLabelCommandProperty = DependencyProperty.Register("ImportLabelCommand", typeof(ICommand), typeof(LabelEditorToolBarView));

		public static DependencyProperty CopyLabelCommandProperty = DependencyProperty.Register("CopyLabelCommand", typeof(ICommand), typeof(LabelEditorToolBarView));

		public static DependencyProperty PasteLabelCommandProperty = DependencyProperty.Register("PasteLabelCommand", typeof(ICommand), typeof(LabelEditorToolBarView));

		public event RoutedEventHandler ExportLabelClick;
		public event RoutedEventHandler ImportLabelClick;
		public event RoutedEventHandler CopyLabelClick;
		public event RoutedEventHandler PastLabelClick;

		/// <summary>
		/// The null-conditional call makes raising with no subscribers do nothing; because the
		/// method is virtual, a subclass can override it to act before or instead of notifying
		/// listeners.
		/// </summary>
		protected virtual void OnExportLabelClick(RoutedEventArgs e)
		{
			this.ExportLabelClick?.Invoke(this, e);
		}

		protected virtual void OnImportLabelClick(RoutedEventArgs e)
		{
			this.ImportLabelClick?.Invoke(this, e);
		}

		protected virtual void OnCopyLabelClick(RoutedEventArgs e)
		{
			this.CopyLabelClick?.Invoke(this, e);
		}

		protected virtual void OnPastLabelClick(RoutedEventArgs e)
		{
			this.PastLabelClick?.Invoke(this, e);
		}

		/// <summary>
		/// The button sender is dropped, but the original RoutedEventArgs is passed on, so
		/// subscribers can still tell which button was pressed from e.Source.
		/// </summary>
		private void BtnImportLabel_OnClick(object sender, RoutedEventArgs e)
		{
			this.OnImportLabelClick(e);
		}

		private void BtnExportLabel_OnClick(object sender, RoutedEventArgs e)
		{
			this.OnExportLabelClick(e);
		}

		private void BtnCopyLabel_OnClick(object sender, RoutedEventArgs e)
		{
			this.OnCopyLabelClick(e);
		}

		private void BtnPasteLabel_OnClick(object sender, RoutedEventArgs e)
		{
			this.OnPastLabelClick(e);
		}
	}
}
