/*
 * Settings page host: the parameterless constructor fetches a SettingsViewModel from the service
 * locator and passes it to the constructor that hands it to the base view.
 */
using Microsoft.Practices.ServiceLocation;
using DorsaTra.ViewModels;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Views
{
    /// <summary> 
    /// Interaction logic for SettingsView.xaml 
    /// </summary> 
    public partial class SettingsView : UserControlViewBase
    {
        /// <summary>
        /// ServiceLocator.Current must already be set up when XAML builds this view.
        /// </summary>
        public SettingsView()
            : this(ServiceLocator.Current.GetInstance<SettingsViewModel>())
        {
        }

        #region Constructors
        public SettingsView(SettingsViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
