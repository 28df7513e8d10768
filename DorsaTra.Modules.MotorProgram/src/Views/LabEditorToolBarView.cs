/*
 * Toolbar view for the lab editor that exposes save and load hex-file commands as bindable
 * dependency properties and binds itself to the view model when it is given one.
 */
using System.Windows;
using System.Windows.Input;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.MotorProgram.Views
{
	/// <summary>
	/// Interaction logic for LabEditorToolBarView.xaml
	/// </summary>
	public partial class LabEditorToolBarView : UserControlViewBase
	{
		public LabEditorToolBarView()
		{
			this.InitializeComponent();
		}

		public LabEditorToolBarView(LabEditorViewModel viewModel) : base(viewModel)
		{
			this.InitializeComponent();
			// Setting DataContext locally makes the view model the binding source for the toolbar;
			// the parameterless constructor leaves DataContext inherited from the parent.
			this.DataContext = viewModel;
		}

		public ICommand SaveHexFileCommand
		{
			get { return (ICommand)this.GetValue(SaveHexFileCommandProperty); }
			set { this.SetValue(SaveHexFileCommandProperty, value); }
		}

		public ICommand LoadHexFileCommand
		{
			get { return (ICommand)this.GetValue(LoadHexFileCommandProperty); }
			set { this.SetValue(LoadHexFileCommandProperty, value); }
		}

		/// <summary>
		/// Registered without metadata, so each command reads null until a binding or setter
		/// supplies one.
		/// </summary>
		public static DependencyProperty SaveHexFileCommandProperty = DependencyProperty.Register("SaveHexFileCommand", typeof(ICommand), typeof(LabEditorToolBarView));

		public static DependencyProperty LoadHexFileCommandProperty = DependencyProperty.Register("LoadHexFileCommand", typeof(ICommand), typeof(LabEditorToolBarView));
	}
}
