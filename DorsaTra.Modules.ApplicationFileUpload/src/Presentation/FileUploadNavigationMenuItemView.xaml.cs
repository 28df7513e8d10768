/*
 * View for the File Upload tools-menu entry: its button runs the command and its trigger opens the
 * upload dialog on OpenFileUploadRequest. One constructor hands
 * FileUploadNavigationMenuItemViewModel to UserControlViewBase, and the parameterless one passes
 * nothing.
 */
using System.Windows;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation
{
    /// <summary>
    /// Interaction logic for FileUploadNavigationMenuItemView.xaml
    /// </summary>
    public partial class FileUploadNavigationMenuItemView : UserControlViewBase
    {
        public FileUploadNavigationMenuItemView()
        {
            InitializeComponent();
        }

        public FileUploadNavigationMenuItemView(FileUploadNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
