/*
 * Hosts the motor program editor pane. The constructor hands each child section its own child view
 * model, and the handlers then keep a shared properties panel in step with selection. Selecting
 * the factory or distributor label editor deselects the other one. It then places one cached
 * PropertiesView in the content region and that label's cached settings view in the properties
 * region. Deselecting the label or the whole pane removes them, and reselecting the pane restores
 * them. Expanding one section collapses the others, and clicking Save lets both label editors
 * store their control state.
 */
using System;
using System.Windows;
using DorsaTra.Modules.MotorProgram.Views.LabelEditor;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.Views;
using System.Windows.Controls;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.RibbonView;

namespace DorsaTra.Modules.MotorProgram.Views
{
    /// <summary>
    /// Lógica de interacción para MotorProgramView.xaml
    /// </summary>
    public partial class MotorProgramView : DockableContentPaneViewBase
    {
	    private MotorProgramViewModel _viewModel;

		public MotorProgramView()
        {
            InitializeComponent();
        }

	    public MotorProgramView(MotorProgramViewModel viewModel) : base(viewModel)
	    {
		    // Must run before the DataContext assignments below, because the named controls such
		    // as ctrlApplicationData exist only after the XAML is loaded.
		    InitializeComponent();
			
			// Goes through the property setter so that both the typed field and the base class
			// receive the instance.
			this.ViewModel = viewModel;
			// Each section gets its own child view model instead of the pane's context, and its
			// XAML bindings such as ApplicationName resolve against it.
			ctrlApplicationData.DataContext = ViewModel.ApplicationDataViewModel;
			factoryLabelEditorUserControl.DataContext = ViewModel.FactoryLabelEditorViewModel;
			distributorLabelEditorUserControl.DataContext = ViewModel.DistributorLabelEditorViewModel;
			LabEditorUserControl.DataContext = ViewModel.LabEditorViewModel;

			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			// A label view model that is null gets no subscription.
			if(ViewModel.FactoryLabelEditorViewModel != null)
				ViewModel.FactoryLabelEditorViewModel.PropertyChanged += FactoryMotorProgramView_PropertyChanged1;
			if(ViewModel.DistributorLabelEditorViewModel != null)
				ViewModel.DistributorLabelEditorViewModel.PropertyChanged += DistributorMotorProgramView_PropertyChanged;

			// The XAML hides the tab strip, so the single configuration tab has to be selected
			// here.
			ContainerTabControl.SelectedItem = ConfigurationTabItem;
			toolBarActions.SaveClick += ToolBarActions_SaveClick;
		}

	    private void ToolBarActions_SaveClick(object sender, RoutedEventArgs e)
	    {
			// Both editors are told to store their state, whichever label is currently selected.
			factoryLabelEditorUserControl.SaveControlStatusBeforeSaving();
			distributorLabelEditorUserControl.SaveControlStatusBeforeSaving();
		}

		private void FactoryMotorProgramView_PropertyChanged1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				if (ViewModel.FactoryLabelEditorViewModel.IsSelected)
				{
					// The two labels are mutually exclusive. When this change is notified, the
					// distributor handler removes the shared PropertiesView and its own settings
					// view. The add calls therefore come after it, or the view just added would be
					// taken away again.
					if (ViewModel.DistributorLabelEditorViewModel != null)
						ViewModel.DistributorLabelEditorViewModel.IsSelected = false;
					ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", typeof(PropertiesView), PropertiesView);
					ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("PropertiesRegion", typeof(LabelEditorSettingsView), FactorylabelEditorSettingsView);
				}
				else
				{
					try
					{
						PropertiesView.RemoveFromParent();
						// Uses the cached settings view, so the region is asked to remove the same
						// instance that was added.
						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", FactorylabelEditorSettingsView);
						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", PropertiesView);
					}
					catch (Exception)
					{

					}
				}
			}
		}

		private void DistributorMotorProgramView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				if (ViewModel.DistributorLabelEditorViewModel.IsSelected)
				{
					// Mirrors the factory handler: the factory editor is deselected first so that
					// its handler clears the shared views before they are added back.
					ViewModel.FactoryLabelEditorViewModel.IsSelected = false;
					ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", typeof(PropertiesView), PropertiesView);
					ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("PropertiesRegion", typeof(LabelEditorSettingsView), DistributorLabelEditorSettingsView);
				}
				else
				{
					try
					{
						PropertiesView.RemoveFromParent();
						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", DistributorLabelEditorSettingsView);
						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", PropertiesView);
					}
					catch (Exception)
					{

					}
				}
			}
		}

		public MotorProgramViewModel ViewModel
		{
			get { return _viewModel; }
			set
			{
				// _viewModel keeps the typed MotorProgramViewModel, while base.ViewModel receives
				// the same object for the base class.
				_viewModel = value;
				base.ViewModel = value;
			}
		}

	    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	    {
			if(e.PropertyName == "IsExpanded")
			{
				// Accordion behaviour: i counts the children in order and is matched to
				// RowDefinitions by position. Every child's DataContext must implement
				// IExpandable, and myGrid needs at least as many rows as children. Example with
				// three children where the sender is the second and is expanding: child 0 is
				// collapsed and row 0 becomes Auto; row 1 becomes star; child 2 is collapsed and
				// row 2 becomes Auto. When the sender is collapsing, neither branch matches, so
				// the row heights stay as they were.
				int i = 0;
				foreach (var item in myGrid.Children)
				{
					if(((item as FrameworkElement).DataContext as IExpandable).IsExpanded && (item as FrameworkElement).DataContext == sender)
					{
						myGrid.RowDefinitions[i].Height = new GridLength(1, GridUnitType.Star);
					}
					else if((sender as IExpandable).IsExpanded)
					{
						((item as FrameworkElement).DataContext as IExpandable).SetExpanderValue(false);
						myGrid.RowDefinitions[i].Height = GridLength.Auto;
					}
					i += 1;
				}
			}

			if (e.PropertyName == "IsRemoving")
			{
				// Acts only when the pane and one label editor are selected, because only then are
				// the shared views in the regions.
				if (ViewModel.IsSelected && ((ViewModel.FactoryLabelEditorViewModel != null && ViewModel.FactoryLabelEditorViewModel.IsSelected)
					|| (ViewModel.DistributorLabelEditorViewModel != null && ViewModel.DistributorLabelEditorViewModel.IsSelected)))
				{
					try
					{
						PropertiesView.RemoveFromParent();
						if (ViewModel.FactoryLabelEditorViewModel != null && ViewModel.FactoryLabelEditorViewModel.IsSelected)
							ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", FactorylabelEditorSettingsView);
						else
							ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", DistributorLabelEditorSettingsView);
						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", PropertiesView);
					}
					catch (Exception)
					{

					}
				}			
			}
			if (e.PropertyName == "IsSelected")
			{
				// Reselecting the pane restores the settings view of whichever label is still
				// selected. The distributor is checked first, although the handlers above normally
				// leave only one label selected.
				if (ViewModel.IsSelected)
				{
					if (ViewModel.IsSelected && ((ViewModel.FactoryLabelEditorViewModel != null && ViewModel.FactoryLabelEditorViewModel.IsSelected)
						|| (ViewModel.DistributorLabelEditorViewModel != null && ViewModel.DistributorLabelEditorViewModel.IsSelected)))
					{
						try
						{
							ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", typeof(PropertiesView), PropertiesView);
							if (ViewModel.DistributorLabelEditorViewModel != null && ViewModel.DistributorLabelEditorViewModel.IsSelected)
							{
								ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("PropertiesRegion", typeof(LabelEditorSettingsView), DistributorLabelEditorSettingsView);
							}
							else if (ViewModel.FactoryLabelEditorViewModel.IsSelected)
							{
								ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("PropertiesRegion", typeof(LabelEditorSettingsView), FactorylabelEditorSettingsView);
							}
						}
						catch (Exception)
						{

						}
					}
				}
				else
				{
					try
					{
						// Deselecting the pane takes the shared views down but leaves the label's
						// own IsSelected unchanged, so reselecting the pane finds that label
						// again.
						PropertiesView.RemoveFromParent();
						if (ViewModel.FactoryLabelEditorViewModel.IsSelected)
						{
							ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", FactorylabelEditorSettingsView);
						}
						else if (ViewModel.DistributorLabelEditorViewModel.IsSelected)
						{
							ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("PropertiesRegion", DistributorLabelEditorSettingsView);
						}

						ServiceLocator.Current.GetInstance<INavigationService>().RemoveViewFromRegion("ContentRegion", PropertiesView);
					}
					catch (Exception)
					{
						
					}
				}
			}
		}
		public LabelEditorView FactoryLabelEditor
		{
			get
			{
			    // Returns null while the view model hides the factory label, so callers only get
			    // an editor that is shown.
			    return ViewModel.ShowFactoryLabel == false ? null : factoryLabelEditorUserControl;
			}
		}

		public LabelEditorView DistributorLabelEditor
		{
			get
			{
				// Returns null while the distributor label is hidden.
				return ViewModel.ShowDistributorLabel == false ? null : distributorLabelEditorUserControl;
			}
		}

		public LabelEditorSettingsView factorylabelEditorSettingsView;
		/// <summary>
		/// Created on first use and then reused, so RemoveViewFromRegion receives the very instance
		/// that AddViewToRegionOrActive placed in the region.
		/// </summary>
		public LabelEditorSettingsView FactorylabelEditorSettingsView
		{
			get { return factorylabelEditorSettingsView ?? (factorylabelEditorSettingsView = new LabelEditorSettingsView(ViewModel.FactoryLabelEditorViewModel)); }
		}

		public LabelEditorSettingsView distributorLabelEditorSettingsView;
		public LabelEditorSettingsView DistributorLabelEditorSettingsView
		{
			get { return distributorLabelEditorSettingsView ?? (distributorLabelEditorSettingsView = new LabelEditorSettingsView(ViewModel.DistributorLabelEditorViewModel)); }
		}


		public PropertiesView propertiesView;
		public PropertiesView PropertiesView
		{
			// Resolved from the service locator once and then cached, for the same reason as the
			// settings views: adds and removes must refer to one instance.
			get { return this.propertiesView ?? (this.propertiesView = ServiceLocator.Current.GetInstance<PropertiesView>()); }
		}

		private void ContainerTabControl_SelectionChanged(object sender, RadSelectionChangedEventArgs e)
		{
			// Writes the selected tab index to the console output.
			Console.WriteLine(ContainerTabControl.SelectedIndex.ToString());
		}
    }
}
