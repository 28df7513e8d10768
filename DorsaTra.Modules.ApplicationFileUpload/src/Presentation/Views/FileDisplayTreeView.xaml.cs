/*
 * Code-behind for the tree view. It copies the tree's selection into the SelectedItems list of a
 * LocalTreeViewModel data context, and it refreshes the layout when the tree becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.Models;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Views
{
    /// <summary>
    /// Interaction logic for FileUploadTreeView.xaml
    /// </summary>
    public partial class FileDisplayTreeView : UserControlViewBase
    {
        public FileDisplayTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; it sets the Name of the inner RadTreeView.
        /// </summary>
        public string TreeName
        {
            set { applicationsTree.Name = value; }
        }

        /// <summary>
        /// With any other data context, including the remote tree's view model, the handler returns
        /// at once and selection is not tracked.
        /// </summary>
        private void ApplicationsTree_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = DataContext as LocalTreeViewModel;
            if (viewModel == null)
            {
                return;
            }

            foreach (var i in e.RemovedItems)
            {
                var temp = i as ApplicationTreeItemModel;
                if (viewModel.SelectedItems.Contains(temp))
                {
                    viewModel.SelectedItems.Remove(temp);
                }
            }

            // Motor nodes fail the cast and are skipped, so this handler adds only application
            // items.
            foreach (var i in e.AddedItems)
            {
                var temp = i as ApplicationTreeItemModel;
                if (temp != null)
                {
                    viewModel.SelectedItems.Add(temp);
                }
            }
        }

        private void ApplicationsTree_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forces a layout pass only when the tree turns visible, not when it is hidden.
            if ((bool) e.NewValue)
            {
                applicationsTree.UpdateLayout();
            }
        }
    }
}
