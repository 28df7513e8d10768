/*
 * Passes the splash screen image path, taken from the application settings service's look-and-feel
 * settings, to the shared splash base constructor; the path is read once, at construction.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Shell.ViewModels;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ModulesCommunication.Interfaces;

namespace DorsaTra.ViewModels
{
	public class SplashViewModel : SplashViewModelBase
	{
		public SplashViewModel(IApplicationSettingsService applicationSettingService)
			: base(applicationSettingService.LookAndFeel.SplashScreenImagePath)
		{
			if (applicationSettingService == null)
			{
				throw new System.ArgumentNullException("applicationSettingService");
			}
		}
	}
}
