/*
 * File upload settings page; its parameterless constructor resolves the ILicenseProvider from the
 * service locator and builds a fresh FileUploadViewModel around it, so the locator must be
 * configured before XAML instantiates this control.
 */
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.ViewModels.SettingViewModelUserControls;

namespace DorsaTra.Views.SettingViewUserControls
{
    /// <summary>
    /// Interaction logic for FileUploadUserControl.xaml
    /// </summary>
    public partial class FileUploadUserControl : UserControlViewBase
    {
        #region Constructors
        public FileUploadUserControl() : this(new FileUploadViewModel(ServiceLocator.Current.GetInstance<ILicenseProvider>()))
        {
        }
        public FileUploadUserControl(FileUploadViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
        #endregion
    }
}
