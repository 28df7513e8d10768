/*
 * Plain WPF / Windows implementation of IInteractivityService: message boxes for the dialogs,
 * small borderless windows for the "please wait" notifications and the toast, the WPF file
 * dialogs, the Windows Forms folder browser, and modal windows that host the recovery and motor
 * prompt view models. Everything runs on the WPF application's dispatcher, since callers also call
 * from background operations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DorsaTra.Shared.Interactivity.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Shared.Interactivity
{
    /// <summary>
    /// Every helper runs its UI work through OnUi. It copies any result out of the closure into a
    /// local, so callers on any thread get a synchronous answer. Message boxes and created windows
    /// take the main window as owner only while it is visible. The one shared state is the
    /// notification table: ShowNotification takes an id from an interlocked counter and records the
    /// window on the UI thread, and HideNotification removes and closes it, so each id is closed at
    /// most once. The recovery and motor prompts share the single modal path in ShowInteraction.
    /// </summary>
    public class InteractivityService : IInteractivityService
    {
        /// <summary>
        /// Guarded by a lock because windows are added on the UI thread while HideNotification may
        /// run on any thread.
        /// </summary>
        private readonly Dictionary<int, Window> _notifications = new Dictionary<int, Window>();
        /// <summary>
        /// Incremented with Interlocked so that concurrent callers get distinct ids; the first id
        /// handed out is 1.
        /// </summary>
        private int _lastNotificationId;

        public void ErrorDialog(string message, string title)
        {
            ShowMessageBox(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void MessageDialog(string message, string title, string extraInformation = null, MessageType messageType = MessageType.Information)
        {
            if (!string.IsNullOrEmpty(extraInformation))
            {
                // The extra information goes below the message after one blank line.
                message = message + Environment.NewLine + Environment.NewLine + extraInformation;
            }

            // The cast maps a MessageType onto the MessageBoxImage with the same numeric value.
            ShowMessageBox(message, title, MessageBoxButton.OK, (MessageBoxImage)messageType);
        }

        public bool InfoDialog(string message, string title)
        {
            return ShowMessageBox(message, title, MessageBoxButton.OK, MessageBoxImage.Information) == MessageBoxResult.OK;
        }

        public bool WarningDialog(string message, string title, bool allowCancel = false)
        {
            // Without allowCancel only OK is offered, so the result can only be false if the box
            // yields something other than OK.
            var buttons = allowCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            return ShowMessageBox(message, title, buttons, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }

        public bool ConfirmationDialog(string message, string title)
        {
            return ShowMessageBox(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public bool? ConfirmationDialogWithCancel(string message, string title)
        {
            switch (ShowMessageBox(message, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.No:
                    return false;
                // Cancel, or any other result than Yes or No, gives null.
                default:
                    return null;
            }
        }

        public bool? CreateNewApplicationDialog(string message, string title)
        {
            // Any result other than OK gives null; false is never returned.
            return ShowMessageBox(message, title, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK ? true : (bool?)null;
        }

        public int ShowNotification(string message)
        {
            // The id is taken before the UI work, so it is known even while the window is created
            // on another thread.
            var id = Interlocked.Increment(ref _lastNotificationId);
            OnUi(() =>
            {
                // Wrapping at a 480 width keeps long messages from making the window very wide,
                // since the window sizes itself to its content.
                var window = CreateWindow(new TextBlock { Text = message, Margin = new Thickness(24), TextWrapping = TextWrapping.Wrap, MaxWidth = 480 }, null);
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowInTaskbar = false;
                lock (_notifications)
                {
                    // The window is recorded before Show, so a HideNotification that follows the
                    // return always finds it.
                    _notifications[id] = window;
                }
                window.Show();
            });
            return id;
        }

        public void HideNotification(int notificationId)
        {
            Window window;
            lock (_notifications)
            {
                // An unknown or already hidden id is ignored, so hiding twice does nothing.
                if (!_notifications.TryGetValue(notificationId, out window))
                {
                    return;
                }
                _notifications.Remove(notificationId);
            }
            // The window is closed outside the lock, so the lock is never held while this thread
            // waits on the dispatcher.
            OnUi(window.Close);
        }

        public bool OpenFileDialog(out string[] fileNames, bool multiselect, string title = null, string fileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null)
        {
            string[] chosen = null;
            OnUi(() =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = multiselect };
                SetUp(dialog, title, fileName, fileExtension, filter, initialDirectory);
                if (dialog.ShowDialog() == true)
                {
                    chosen = dialog.FileNames;
                }
            });
            // On cancel the caller gets an empty array, not null, and reportConsoleMessage is not
            // called.
            fileNames = chosen ?? new string[0];
            if (chosen != null)
            {
                reportConsoleMessage?.Invoke(string.Join(", ", chosen));
            }
            return chosen != null;
        }

        public bool SaveFileDialog(ref string fileName, string defaultFileName, string fileExtension, string filter, string initialDirectory = null)
        {
            string chosen = null;
            OnUi(() =>
            {
                var dialog = new Microsoft.Win32.SaveFileDialog();
                SetUp(dialog, null, defaultFileName, fileExtension, filter, initialDirectory);
                if (dialog.ShowDialog() == true)
                {
                    chosen = dialog.FileName;
                }
            });
            // On cancel the caller's fileName is left unchanged.
            if (chosen == null)
            {
                return false;
            }
            fileName = chosen;
            return true;
        }

        public Stream SaveFileDialog(string defaultFileName = null, string fileExtension = null, string filter = null, string initialDirectory = null, Action<string> reportConsoleMessage = null)
        {
            string chosen = null;
            // Starting from null means the dialog is seeded only from defaultFileName.
            if (!SaveFileDialog(ref chosen, defaultFileName, fileExtension, filter, initialDirectory))
            {
                return null;
            }
            reportConsoleMessage?.Invoke(chosen);
            // FileMode.Create overwrites an existing file; the caller owns the stream and must
            // dispose it.
            return new FileStream(chosen, FileMode.Create, FileAccess.Write);
        }

        public bool OpenFolderDialog(string initialPath, out string selectedPath)
        {
            string chosen = null;
            OnUi(() =>
            {
                // A null initialPath is passed as an empty path; the Windows Forms dialog is
                // disposed once it is closed.
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = initialPath ?? string.Empty })
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        chosen = dialog.SelectedPath;
                    }
                }
            });
            // selectedPath is null when the dialog is cancelled.
            selectedPath = chosen;
            return chosen != null;
        }

        public void ShowRecoveryWindow(IInteractionRequestAware viewModel, INotification notification)
        {
            ShowInteraction(viewModel, notification);
        }

        public void ShowMotorPromptWindow(IInteractionRequestAware viewModel, INotification notification)
        {
            ShowInteraction(viewModel, notification);
        }

        public void ShowToastNotification(object viewModel)
        {
            OnUi(() =>
            {
                var window = CreateWindow(viewModel, null);
                window.WindowStyle = WindowStyle.ToolWindow;
                // The toast does not take focus and stays above other windows; Show returns at
                // once, unlike the modal ShowInteraction.
                window.ShowActivated = false;
                window.Topmost = true;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                // ActualWidth and ActualHeight are known only after layout, so the bottom-right
                // placement in the work area waits for Loaded.
                window.Loaded += (s, e) =>
                {
                    window.Left = SystemParameters.WorkArea.Right - window.ActualWidth;
                    window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight;
                };
                window.Show();
            });
        }

        /// <summary>
        /// The view model gets the notification and a FinishInteraction that closes the window,
        /// so what it writes on the notification is there for the caller once this returns.
        /// </summary>
        private void ShowInteraction(IInteractionRequestAware viewModel, INotification notification)
        {
            OnUi(() =>
            {
                var window = CreateWindow(viewModel, notification.Title);
                viewModel.Notification = notification;
                // This is set before ShowDialog so that the view model can close the window while
                // it blocks this call.
                viewModel.FinishInteraction = window.Close;
                window.ShowDialog();
            });
        }

        private static Window CreateWindow(object content, string title)
        {
            var window = new Window
            {
                Content = content,
                Title = title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            var owner = Owner;
            // An owner is set only while the main window is visible.
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
            }
            return window;
        }

        private static void SetUp(Microsoft.Win32.FileDialog dialog, string title, string fileName, string fileExtension, string filter, string initialDirectory)
        {
            if (!string.IsNullOrEmpty(title)) dialog.Title = title;
            if (!string.IsNullOrEmpty(fileName)) dialog.FileName = fileName;
            if (!string.IsNullOrEmpty(fileExtension)) dialog.DefaultExt = fileExtension;
            if (!string.IsNullOrEmpty(filter)) dialog.Filter = filter;
            if (!string.IsNullOrEmpty(initialDirectory)) dialog.InitialDirectory = initialDirectory;
        }

        private static MessageBoxResult ShowMessageBox(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            var result = MessageBoxResult.None;
            OnUi(() =>
            {
                var owner = Owner;
                // Same visibility rule as CreateWindow: an owner that is not shown is not used.
                result = owner != null && owner.IsVisible
                    ? MessageBox.Show(owner, message ?? string.Empty, title ?? string.Empty, buttons, image)
                    : MessageBox.Show(message ?? string.Empty, title ?? string.Empty, buttons, image);
            });
            return result;
        }

        /// <summary>
        /// Null when there is no WPF application or no main window yet.
        /// </summary>
        private static Window Owner => Application.Current?.MainWindow;

        /// <summary>
        /// Runs the action on the application's dispatcher and waits for it; without a WPF
        /// application it runs on the calling thread.
        /// </summary>
        private static void OnUi(Action action)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }
            // Invoke blocks until the action has run, which is what lets callers read the locals
            // the action sets.
            dispatcher.Invoke(action);
        }
    }
}
