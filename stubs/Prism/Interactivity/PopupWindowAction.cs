// Stands in for Prism 6 (Prism.Interactivity.PopupWindowAction): the trigger action that shows an
// interaction request in a window. WindowContent (or its DataContext) that is IInteractionRequestAware gets
// the notification and a FinishInteraction that closes the window; the request's callback runs when the
// window closes. Used by the software rollback (ArchivedInstallersView).
using System.Windows;
using System.Windows.Interactivity;
using Prism.Interactivity.InteractionRequest;

namespace Prism.Interactivity
{
    public class PopupWindowAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty WindowContentProperty =
            DependencyProperty.Register("WindowContent", typeof(FrameworkElement), typeof(PopupWindowAction), new PropertyMetadata(null));
        public static readonly DependencyProperty IsModalProperty =
            DependencyProperty.Register("IsModal", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));
        public static readonly DependencyProperty CenterOverAssociatedObjectProperty =
            DependencyProperty.Register("CenterOverAssociatedObject", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));

        public FrameworkElement WindowContent { get => (FrameworkElement)GetValue(WindowContentProperty); set => SetValue(WindowContentProperty, value); }
        public bool IsModal { get => (bool)GetValue(IsModalProperty); set => SetValue(IsModalProperty, value); }
        public bool CenterOverAssociatedObject { get => (bool)GetValue(CenterOverAssociatedObjectProperty); set => SetValue(CenterOverAssociatedObjectProperty, value); }

        protected override void Invoke(object parameter)
        {
            if (!(parameter is InteractionRequestedEventArgs args)) return;

            // A null WindowContent leaves the window empty in this stub, unlike Prism 6, which
            // then builds its default notification or confirmation window.
            var window = new Window
            {
                Title = args.Context?.Title ?? string.Empty,
                Content = WindowContent,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = AssociatedObject == null ? null : Window.GetWindow(AssociatedObject),
                WindowStartupLocation = CenterOverAssociatedObject ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            if (window.Owner == null && window.WindowStartupLocation == WindowStartupLocation.CenterOwner)
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var aware = WindowContent as IInteractionRequestAware ?? WindowContent?.DataContext as IInteractionRequestAware;
            if (aware != null)
            {
                aware.Notification = args.Context;
                aware.FinishInteraction = window.Close;
            }

            window.Closed += (s, e) =>
            {
                window.Content = null;
                args.Callback?.Invoke();
            };

            if (IsModal) window.ShowDialog();
            else window.Show();
        }
    }
}
