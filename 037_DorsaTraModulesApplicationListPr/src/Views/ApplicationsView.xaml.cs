/*
 * The applications panel: the tree of registered motor types, their applications and programs.
 * The tree's selection goes to ApplicationsViewModel.SelectedApplicationListItem (TreeView.SelectedItem
 * cannot be bound), and a double click opens the clicked program through OpenProgramCommand.
 */
using System.Windows;
using System.Windows.Input;
using DorsaTra.Modules.ApplicationList.Presentation.Models;
using DorsaTra.Modules.ApplicationList.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ApplicationList.Presentation.Views
{
    public partial class ApplicationsView : RadPaneViewBase
    {
        private readonly ApplicationsViewModel _viewModel;

        public ApplicationsView(ApplicationsViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        private void ApplicationsTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _viewModel.SelectedApplicationListItem = e.NewValue as ITreeViewItem;
        }

        private void ApplicationsTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selectedItem = applicationsTree.SelectedItem;
            if (selectedItem != null && _viewModel.OpenProgramCommand.CanExecute(selectedItem))
            {
                _viewModel.OpenProgramCommand.Execute(selectedItem);
            }
        }
    }
}
