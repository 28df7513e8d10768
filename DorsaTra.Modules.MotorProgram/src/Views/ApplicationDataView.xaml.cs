/*
 * A WPF user control for editing the application and program name, their notes, two part numbers
 * and an editable flag. The XAML text boxes bind by path to the DataContext, which
 * MotorProgramView sets to ApplicationDataViewModel. Every field's IsEnabled follows IsEditable,
 * and the part-number boxes accept at most ten characters. The dependency properties below give
 * the same names as settable control properties.
 */
using System.Windows;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
	public partial class ApplicationDataView : UserControlViewBase
	{
		public ApplicationDataView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes the view model to the base class.
		/// </summary>
		public ApplicationDataView(ApplicationDataViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}

		public string ApplicationName
		{
			// The getter returns the stored value as a string.
			get { return (string)this.GetValue(ApplicationNameProperty); }
			set { this.SetValue(ApplicationNameProperty, value); }
		}

		public string ApplicationNote
		{
			get { return (string)this.GetValue(ApplicationNoteProperty); }
			set { this.SetValue(ApplicationNoteProperty, value); }
		}

		public string ProgramName
		{
			get { return (string)this.GetValue(ProgramNameProperty); }
			set { this.SetValue(ProgramNameProperty, value); }
		}

		public string ProgramNote
		{
			get { return (string)this.GetValue(ProgramNoteProperty); }
			set { this.SetValue(ProgramNoteProperty, value); }
		}

		public string ProgramPartNumber
		{
			get { return (string)this.GetValue(ProgramPartNumberProperty); }
			set { this.SetValue(ProgramPartNumberProperty, value); }
		}

		public string RegalPartNumber
		{
			get { return (string)this.GetValue(RegalPartNumberProperty); }
			set { this.SetValue(RegalPartNumberProperty, value); }
		}

		public bool IsEditable
		{
			get { return (bool)this.GetValue(IsEditableProperty); }
			set { this.SetValue(IsEditableProperty, value); }
		}

		/// <summary>
		/// Each property is registered under the same name and type as its CLR wrapper, so XAML,
		/// bindings and the wrapper all reach the same storage.
		/// </summary>
		public static readonly DependencyProperty ApplicationNameProperty =
			DependencyProperty.Register("ApplicationName", typeof(string), typeof(ApplicationDataView));
		public static readonly DependencyProperty ApplicationNoteProperty =
			DependencyProperty.Register("ApplicationNote", typeof(string), typeof(ApplicationDataView));
		public static readonly DependencyProperty ProgramNameProperty =
			DependencyProperty.Register("ProgramName", typeof(string), typeof(ApplicationDataView));
		public static readonly DependencyProperty ProgramNoteProperty =
			DependencyProperty.Register("ProgramNote", typeof(string), typeof(ApplicationDataView));
		public static readonly DependencyProperty ProgramPartNumberProperty =
			DependencyProperty.Register("ProgramPartNumber", typeof(string), typeof(ApplicationDataView));
		public static readonly DependencyProperty RegalPartNumberProperty =
			DependencyProperty.Register("RegalPartNumber", typeof(string), typeof(ApplicationDataView));
		/// <summary>
		/// Registered without metadata, so IsEditable reads false until it is set.
		/// </summary>
		public static readonly DependencyProperty IsEditableProperty =
			DependencyProperty.Register("IsEditable", typeof(bool), typeof(ApplicationDataView));
	}

}
