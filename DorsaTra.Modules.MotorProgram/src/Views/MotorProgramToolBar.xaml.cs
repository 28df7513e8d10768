/*
 * A ribbon strip of Save, Print and Write to Motor buttons for the motor program pane. The parent
 * binds its commands and the connection flag through the dependency properties below. Each button's
 * Click handler re-raises the click as a plain CLR event, so the hosting view can react;
 * MotorProgramView uses SaveClick to let its label editors store their state before the Save
 * button runs the program view model's composite save. Print runs its PrintCommand. The Write
 * button also runs the view model's WriteToMotorCommand through its own binding and is enabled only while
 * MotorTypeConnected is true.
 */
using System.Printing;
using System.Windows;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.Views;
using Telerik.Windows.Controls;

namespace DorsaTra.Modules.MotorProgram.Views
{
	public partial class MotorProgramToolBar : UserControlViewBase
	{
		/// <summary>
		/// Registered so that the parent's XAML can bind view model commands onto the toolbar.
		/// </summary>
		public static DependencyProperty SaveCommandProperty =
			DependencyProperty.Register("SaveCommand", typeof(Command), typeof(MotorProgramToolBar));

		public static DependencyProperty SaveAsCommandProperty =
			DependencyProperty.Register("SaveAsCommand", typeof(Command), typeof(MotorProgramToolBar));

		public static DependencyProperty WriteDataToMotorCommandProperty =
			DependencyProperty.Register("WriteDataToMotorCommand", typeof(Command), typeof(MotorProgramToolBar));

		public static DependencyProperty ReadDataFromMotorCommandProperty =
			DependencyProperty.Register("ReadDataFromMotorCommand", typeof(Command), typeof(MotorProgramToolBar));

		public static DependencyProperty PrintCommandProperty =
			DependencyProperty.Register("PrintCommand", typeof(Command), typeof(MotorProgramToolBar));

		/// <summary>
		/// Bound from the parent; the Write to Motor button's IsEnabled follows this flag.
		/// </summary>
		public static DependencyProperty MotorTypeConnectedProperty =
			DependencyProperty.Register("MotorTypeConnected", typeof(bool), typeof(MotorProgramToolBar));

		/// <summary>
		/// These events are raised only through the protected On methods below, which a derived
		/// toolbar can override.
		/// </summary>
		public event RoutedEventHandler SaveClick;
		public event RoutedEventHandler SaveAllClick;
		public event RoutedEventHandler WriteDataToMotorClick;

		public MotorProgramToolBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes the view model to the base class.
		/// </summary>
		public MotorProgramToolBar(MotorProgramToolBarViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}

		public Command SaveCommand
		{
			get { return (Command)GetValue(SaveCommandProperty); }
			set { SetValue(SaveCommandProperty, value); }
		}

		public Command SaveAsCommand
		{
			get { return (Command)GetValue(SaveAsCommandProperty); }
			set { SetValue(SaveAsCommandProperty, value); }
		}

		public Command WriteDataToMotorCommand
		{
			get { return (Command)GetValue(WriteDataToMotorCommandProperty); }
			set { SetValue(WriteDataToMotorCommandProperty, value); }
		}

		public Command ReadDataFromMotorCommand
		{
			get { return (Command)GetValue(ReadDataFromMotorCommandProperty); }
			set { SetValue(ReadDataFromMotorCommandProperty, value); }
		}

		public Command PrintCommand
		{
			get { return (Command)GetValue(PrintCommandProperty); }
			set { SetValue(PrintCommandProperty, value); }
		}

		public bool MotorTypeConnected
		{
			get { return (bool)GetValue(MotorTypeConnectedProperty); }
			set { SetValue(MotorTypeConnectedProperty, value); }
		}

		protected virtual void OnSaveClick(RoutedEventArgs e)
		{
			// With no subscribers, the null-conditional invoke does nothing.
			SaveClick?.Invoke(this, e);
		}

		protected virtual void OnSaveAllClick(RoutedEventArgs e)
		{
			SaveAllClick?.Invoke(this, e);
		}

		protected virtual void OnWriteDataToMotorClick(RoutedEventArgs e)
		{
			WriteDataToMotorClick?.Invoke(this, e);
		}

		private void BtnSave_OnClick(object sender, RoutedEventArgs e)
		{
			OnSaveClick(e);
		}

		private void BtnSaveAs_OnClick(object sender, RoutedEventArgs e)
		{
			// The Save As click handler raises SaveAllClick.
			OnSaveAllClick(e);
		}

		private void BtnWriteToMotor_OnClick(object sender, RoutedEventArgs e)
		{
			// In WPF, the button raises Click before it executes its bound command, so subscribers
			// see this event before WriteToMotorCommand runs.
			OnWriteDataToMotorClick(e);
		}
	}
}
