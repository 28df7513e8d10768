/*
 * Upload dialog view whose header background takes the application's accent color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorsaTra.Modules.ApplicationFileUpload.Presentation.ViewModels;
using DorsaTra.Shared.MVVM.Views;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Views
{
    /// <summary>
    /// Interaction logic for FileUploadView.xaml
    /// </summary>
    public partial class FileUploadView : UserControlViewBase
    {
        public FileUploadView(FileUploadViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();

            // Converts the DefaultAccentBrush resource to a Color through its string form. If the
            // resource is missing, the lookup yields null and ToString throws.
            var accentColor = ColorConverter.ConvertFromString(Application.Current.Resources["DefaultAccentBrush"].ToString());
            headerContainer.Background = new SolidColorBrush((Color) accentColor);
        }

        /// <summary>
        /// Resolves the view model from the service locator, then reuses the other constructor.
        /// </summary>
        public FileUploadView() : this(ServiceLocator.Current.GetInstance<FileUploadViewModel>())
        {
        }
    }
}
