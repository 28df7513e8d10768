/*
 * Splash window whose parameterless constructor builds a SplashViewModel around the application
 * settings service taken from the service locator.
 */
using Microsoft.Practices.ServiceLocation;
using DorsaTra.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.MVVM.Views;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for SplashView.xaml
    /// </summary>
    public partial class SplashView : WindowViewBase
    {
        #region Constructors
        public SplashView() : this(new SplashViewModel(ServiceLocator.Current.GetInstance<IApplicationSettingsService>()))
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// The given view model becomes the DataContext directly; it is not passed to the base
        /// window.
        /// </summary>
        public SplashView(SplashViewModel viewModel)
        {
            this.InitializeComponent();
            DataContext = viewModel;
        }
        #endregion
    }
}
