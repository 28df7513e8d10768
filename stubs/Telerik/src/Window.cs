// Stands in for Telerik UI for WPF (RadWindow, Telerik.Windows.Controls.Navigation): a plain WPF Window
// under Telerik's member names (Header, CanClose, Hide*Button, bool SizeToContent, ContentControl Owner,
// Closed/PreviewClosed with Telerik's event arguments).
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class WindowClosedEventArgs : EventArgs
    {
        public bool? DialogResult { get; set; }
        public string PromptResult { get; set; }
    }

    public class WindowPreviewClosedEventArgs : EventArgs
    {
        public bool? Cancel { get; set; }
        public bool? DialogResult { get; set; }
    }

    public class RadWindow : Window
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(RadWindow),
                new PropertyMetadata(null, (d, e) => ((Window)d).Title = e.NewValue?.ToString() ?? string.Empty));
        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool), typeof(RadWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty HideMaximizeButtonProperty =
            DependencyProperty.Register("HideMaximizeButton", typeof(bool), typeof(RadWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty HideMinimizeButtonProperty =
            DependencyProperty.Register("HideMinimizeButton", typeof(bool), typeof(RadWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty CanMoveProperty =
            DependencyProperty.Register("CanMove", typeof(bool), typeof(RadWindow), new PropertyMetadata(true));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public bool CanClose { get => (bool)GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }
        public bool HideMaximizeButton { get => (bool)GetValue(HideMaximizeButtonProperty); set => SetValue(HideMaximizeButtonProperty, value); }
        public bool HideMinimizeButton { get => (bool)GetValue(HideMinimizeButtonProperty); set => SetValue(HideMinimizeButtonProperty, value); }
        public bool CanMove { get => (bool)GetValue(CanMoveProperty); set => SetValue(CanMoveProperty, value); }

        /// <summary>Telerik's flag form: true sizes the window to its content.</summary>
        public new bool SizeToContent
        {
            get => base.SizeToContent == System.Windows.SizeToContent.WidthAndHeight;
            set => base.SizeToContent = value ? System.Windows.SizeToContent.WidthAndHeight : System.Windows.SizeToContent.Manual;
        }

        /// <summary>Telerik's owner is any ContentControl; a Window owner is handed to WPF.</summary>
        public new ContentControl Owner
        {
            get => base.Owner;
            set => base.Owner = value as Window;
        }

        /// <summary>Telerik's open and state events; this plain stand-in declares them and does not raise them.</summary>
        public event RoutedEventHandler Opened;
        public event EventHandler WindowStateChanged;

        public new event EventHandler<WindowClosedEventArgs> Closed;
        public event EventHandler<WindowPreviewClosedEventArgs> PreviewClosed;

        protected override void OnClosing(CancelEventArgs e)
        {
            var args = new WindowPreviewClosedEventArgs();
            PreviewClosed?.Invoke(this, args);
            if (args.Cancel == true) e.Cancel = true;
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Closed always gets its arguments with DialogResult and PromptResult left null in
            // this stub, while Telerik fills them with the window's dialog result and, after a
            // prompt, the text that was entered.
            Closed?.Invoke(this, new WindowClosedEventArgs());
        }
    }
}

