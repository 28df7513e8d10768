/*
 * Backs the update notice with a title built from the entry assembly's title and four commands,
 * each wrapping a private handler that raises a matching event with null arguments. Three of the
 * four paths (download, dismiss, turn off alerts) first write an info log entry, then raise their
 * event, then invoke CloseAssociatedWindow; viewing changes only raises its event and leaves the
 * window open. The logger is fetched from the service locator on the first log call and cached in
 * a field.
 */
namespace DorsaTra.Modules.SoftwareUpdater.Presentation.ViewModels
{
    using System;
    using System.Reflection;
    using System.Windows.Input;
    using DorsaTra.Shared.MVVM.Commands;
    using DorsaTra.Shared.MVVM.ViewModels;
    using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Prism.Mvvm;

    public class SoftwareUpdaterViewModel :
        ViewModelBase
    {
        private IAppLogger _appLogger;

        /// <summary>
        /// Resolved lazily and cached, so the service locator only has to be configured by the time
        /// the first log entry is written, not when the view model is constructed.
        /// </summary>
        private IAppLogger AppLogger => this._appLogger ?? (this._appLogger =
                                                                ServiceLocator.Current.GetInstance<IAppLogger>());

        public static class ProductHelper
        {
            /// <summary>
            /// Reads the entry assembly's AssemblyTitle and maps two known titles to display names.
            /// For example, "DorsaTra" gives "Energy Riter" and "MELVAVELFactoryProgrammer" gives
            /// "Energy Programmer". When there is no entry assembly (GetEntryAssembly returns null,
            /// for instance when the process was started from unmanaged code) or no title
            /// attribute, the value is "Unknown Product", which takes the default branch and is
            /// returned unchanged.
            /// </summary>
            public static string GetProductDisplayName()
            {
                string productName = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ??
                                     "Unknown Product";
                switch (productName)
                {
                case "DorsaTra":
                    return "Energy Riter";
                case "MELVAVELFactoryProgrammer":
                    return "Energy Programmer";
                default:
                    return productName;
                }
            }

            public static string GetUpdateNotificationTitle()
            {
                // With the title "DorsaTra" this yields "Energy Riter updates now available!".
                return $"{GetProductDisplayName()} updates now available!";
            }
        }

        /// <summary>
        /// Each lambda captures this, so the commands always act on the view model that created
        /// them.
        /// </summary>
        public SoftwareUpdaterViewModel()
        {
            this.ViewListOfChangesCommand = new Command(() => this.OnViewListOfChanges());
            this.DownloadLatestToolboxCommand = new Command(() => this.OnDownloadLatestSoftware());
            this.DismissAllUpdateAlertsCommand = new Command(() => this.OnDismissAllUpdateAlerts());
            this.DismissUpdateAlertCommand = new Command(() => this.OnDismissUpdateAlert());
        }

        public ICommand ViewListOfChangesCommand { get; }

        public ICommand DownloadLatestToolboxCommand { get; }

        public ICommand DismissAllUpdateAlertsCommand { get; }

        public ICommand DismissUpdateAlertCommand { get; }

        /// <summary>
        /// Returns the formatted notification title
        /// </summary>
        public string NotificationTitle => ProductHelper.GetUpdateNotificationTitle();

        /// <summary>
        /// Raised when Software is requested to see a summary of changes
        /// </summary>
        public event EventHandler ViewListofChangesRequest;

        /// <summary>
        /// Unlike the other three request methods, this one writes no log entry.
        /// </summary>
        protected virtual void OnViewListOfChangesRequest(EventArgs e)
        {
            this.ViewListofChangesRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when a new version of the Software is requested to be downloaded.
        /// </summary>
        public event EventHandler DownloadLatestSoftwareRequest;

        protected virtual void OnDownloadLatestSoftwareRequest(EventArgs e)
        {
            // The display name is computed twice per call, and each computation reads the assembly
            // attribute again.
            this.AppLogger.Info(LogTypes.Log,
                                $"{ProductHelper.GetProductDisplayName()} Update",
                                $"The {ProductHelper.GetProductDisplayName()} update download has been requested.",
                                "");

            this.DownloadLatestSoftwareRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the user wants to disable all software update alerts.
        /// </summary>
        public event EventHandler DismissAllUpdateAlertsRequest;

        protected virtual void OnDismissAllUpdateAlertsRequest(EventArgs e)
        {
            this.AppLogger.Info(LogTypes.Log,
                                $"{ProductHelper.GetProductDisplayName()} Update",
                                $"The {ProductHelper.GetProductDisplayName()} update automatic check has been disabled",
                                "");

            this.DismissAllUpdateAlertsRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Raised when the user dismisses the software update alert.
        /// </summary>
        public event EventHandler DismissUpdateAlertRequest;

        protected virtual void OnDismissUpdateAlertRequest(EventArgs e)
        {
            this.AppLogger.Info(LogTypes.Log,
                                $"{ProductHelper.GetProductDisplayName()} Update",
                                $"The {ProductHelper.GetProductDisplayName()} update notification has been dismissed",
                                "");

            this.DismissUpdateAlertRequest?.Invoke(this, e);
        }

        private void OnViewListOfChanges()
        {
            // Handlers receive null rather than EventArgs.Empty, so they must not dereference e.
            this.OnViewListOfChangesRequest(null);
        }

        private void OnDownloadLatestSoftware()
        {
            // The entry is logged and listeners run before the window is closed, so the notice is
            // still open while they handle the request. If no CloseAssociatedWindow delegate is
            // set, the notice stays open.
            this.OnDownloadLatestSoftwareRequest(null);

            // If we're downloading the latest toolbox, this window should close too
            this.CloseAssociatedWindow?.Invoke();
        }

        private void OnDismissAllUpdateAlerts()
        {
            // As with download, the request is raised before the window is asked to close.
            this.OnDismissAllUpdateAlertsRequest(null);

            // Close the window when technician clicks to disable software updates permanently
            this.CloseAssociatedWindow?.Invoke();
        }

        private void OnDismissUpdateAlert()
        {
            // The single-alert dismissal follows the same order: log, raise the event, then close
            // the window.
            this.OnDismissUpdateAlertRequest(null);

            // Close the window when technician dismisses software updates
            this.CloseAssociatedWindow?.Invoke();
        }
    }
}
