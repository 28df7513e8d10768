/*
 * Main application window: it subscribes layout handlers to the bootstrapper-completed and
 * application-closing events. Once loaded inside a WPF Window, it becomes the application's main
 * window, titled, maximized and given an icon read from the install folder. The view model
 * receives a close for this window; every other close request that reaches PreviewClosed is
 * cancelled.
 */
using Microsoft.Practices.ServiceLocation;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using DorsaTra.Properties;
using DorsaTra.Docking;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using DorsaTra.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;

namespace DorsaTra.Views
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : RadWindowViewBase
    {
        /// <summary>
        /// Name of a layout file setting; the constant's text is identical to its identifier.
        /// </summary>
        public const string DockingLayoutFileName = "DockingLayoutFileName";

        /// <summary>
        /// Set by the close handed to the view model, so that PreviewClosed lets that close through.
        /// </summary>
        private bool _closeRequested;

        #region Constructors

        public ShellView(ICommunicationService communicationService)
        {
            this.InitializeComponent();
            HandleCommunications(communicationService);
        }

        /// <summary>
        /// A close is handed to the view model before the XAML loads, so the view model can close
        /// this window without a reference to it; DataContext is then set to the same object given
        /// to the base.
        /// </summary>
        public ShellView(ICommunicationService communicationService, ShellViewModel viewModle)
            : base(viewModle)
        {
            viewModle.CloseAssociatedWindow = () => { _closeRequested = true; Close(); };

            InitializeComponent();
            this.DataContext = viewModle;

            HandleCommunications(communicationService);
        }

        #endregion

        #region Private methods

        /// <summary>
        ///     The arugments to this method are only to match the pattern of delegate calling, they're not real.
        /// </summary>
        /// <param name="param">
        ///     This does not carry any real information
        /// </param>
        private void LoadLayout(object param)
        {
            
        }

        /// <summary>
        ///     The arugments to this method are only to match the pattern of delegate calling, they're not real.
        /// </summary>
        /// <param name="param">
        ///     This does not carry any real information
        /// </param>
        private void SaveLayout(object param)
        {
           
        }

        /// <summary>
        /// Layout is loaded on BootstrapperCompletedEvent and saved on ApplicationClosingEvent;
        /// both handlers take the event payload as an object and ignore it.
        /// </summary>
        private void HandleCommunications(ICommunicationService communicationService)
        {
            communicationService.SubscribeToEvent<BootstrapperCompletedEvent>(LoadLayout);
            communicationService.SubscribeToEvent<ApplicationClosingEvent>(SaveLayout);
        }

        private BitmapImage CreateWindowIcon()
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // The path starts from the application's base directory, so the icon is found next to
            // the executable whatever the working directory is; BeginInit and EndInit bracket the
            // UriSource assignment as BitmapImage requires.
            img.UriSource = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\appIcon.ico"), UriKind.RelativeOrAbsolute);
            img.EndInit();
            return img;
        }

        #endregion

        /// <summary>
        /// Runs its work only when this RadWindow sits directly inside a WPF Window; otherwise
        /// title, main window and icon stay untouched.
        /// </summary>
        private void RadWindowViewBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //change the title of the window
            if (this.Parent is Window)
            {
                Window w = this.Parent as Window;
                w.Title = Properties.Resources.ShellTitle;

                //replace the main window
                Application.Current.MainWindow.Close();
                // The old main window is closed first and then replaced by the host, so later
                // reads of Application.Current.MainWindow get this shell.
                Application.Current.MainWindow = w;
                w.ShowInTaskbar = true;
                w.WindowState = WindowState.Maximized;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.WindowState = WindowState.Maximized;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.Icon = CreateWindowIcon();
            }
        }

        private void RadWindowViewBase_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            e.Cancel = !_closeRequested;
        }
    }
}
