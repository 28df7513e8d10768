/*
 * Shows the content of an interaction request in a styled RadWindow when a trigger fires. Invoke
 * takes the event arguments and builds the window through GetWindow, which calls
 * PrepareContentForWindow. It then applies the window options from the dependency properties and
 * hooks the Closed event. The Closed handler runs the request's callback and detaches the content
 * so that the same WindowContent can be shown again. WindowContent is shared across invocations,
 * so only one popup can hold it at a time.
 */
using Prism.Interactivity.InteractionRequest;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace DorsaTra.Shared.MVVM.Views
{
    /// <summary>
    /// Each bool option is a dependency property so XAML can set it or bind it on the trigger.
    /// </summary>
    public class CustomDialogPopupWindowAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty WindowContentProperty =
            DependencyProperty.Register(
                "WindowContent", typeof(FrameworkElement), 
                typeof(CustomDialogPopupWindowAction), new PropertyMetadata(null)
            );
        public static readonly DependencyProperty IsModalProperty =
            DependencyProperty.Register(
                "IsModal", typeof(bool), typeof(CustomDialogPopupWindowAction),
                new PropertyMetadata(false)
            );
        public static readonly DependencyProperty CenterOverAssociatedObjectProperty =
            DependencyProperty.Register(
                "CenterOverAssociatedObject", typeof(bool), 
                typeof(CustomDialogPopupWindowAction), new PropertyMetadata(false)
            );
        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register(
                "CanClose", 
                typeof(bool), 
                typeof(CustomDialogPopupWindowAction), 
                new PropertyMetadata(false)
            );

        public static readonly DependencyProperty CanResizeProperty = 
            DependencyProperty.Register(
                "CanResize", 
                typeof(bool), 
                typeof(CustomDialogPopupWindowAction),
                new PropertyMetadata(false)
            );

        public static readonly DependencyProperty CanMinimizeProperty =
            DependencyProperty.Register(
                "CanMinimize", 
                typeof(bool), 
                typeof(CustomDialogPopupWindowAction), 
                new PropertyMetadata(false)
            );

        public static readonly DependencyProperty CanMaximizeProperty =
            DependencyProperty.Register(
                "CanMaximize",
                typeof(bool),
                typeof(CustomDialogPopupWindowAction), 
                new PropertyMetadata(false)
            );

        /// <summary>
        /// The element shown inside the popup. The same instance is reused on every invocation.
        /// </summary>
        public FrameworkElement WindowContent
		{
			get { return (FrameworkElement)GetValue(WindowContentProperty); }
			set { SetValue(WindowContentProperty, value); }
		}
		public bool IsModal
		{
			get { return (bool)GetValue(IsModalProperty); }
			set { SetValue(IsModalProperty, value); }
		}
		public bool CenterOverAssociatedObject
		{
			get { return (bool)GetValue(CenterOverAssociatedObjectProperty); }
			set { SetValue(CenterOverAssociatedObjectProperty, value); }
		}

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        public bool CanMinimize
        {
            get { return (bool)GetValue(CanMinimizeProperty); }
            set { SetValue(CanMinimizeProperty, value); }
        }

        public bool CanMaximize
        {
            get { return (bool)GetValue(CanMaximizeProperty); }
            set { SetValue(CanMaximizeProperty, value); }
        }

        /// <summary>
        /// Arguments that are not InteractionRequestedEventArgs are ignored.
        /// </summary>
        protected override void Invoke(object parameter)
		{
			var args = parameter as InteractionRequestedEventArgs;
			if (args == null)
			{
				return;
			}

			// If the WindowContent already has a parent, don't reuse it.
			if (this.WindowContent != null && this.WindowContent.Parent != null)
			{
				return;
			}

			// A null WindowContent passes the parent check above and throws inside GetWindow.
			var wrapperWindow = this.GetWindow(args.Context);
            wrapperWindow.CanClose = CanClose;
            // The style is taken from the application resources by key. The "as" cast gives null
            // when the key is missing or does not hold a Style.
            wrapperWindow.Style = Application.Current.Resources["CustomRadWindowStyle"] as Style;
            wrapperWindow.ResizeMode = CanResize ? ResizeMode.CanResize : ResizeMode.NoResize;
            wrapperWindow.HideMaximizeButton = !CanMaximize;
            wrapperWindow.HideMinimizeButton = !CanMinimize;
            // The window sizes itself to its content and does not use a fixed size.
            wrapperWindow.SizeToContent = true;

            // The callback is read once here, so the closure calls the callback that was current
            // at the time of Invoke.
            var callback = args.Callback;
            // The handler is declared first and assigned later so that the lambda can refer to
            // itself and unsubscribe. It then runs only once per window.
            EventHandler<WindowClosedEventArgs> handler = null;
			handler = (o, e) =>
			{
				wrapperWindow.Closed -= handler;
				// Clearing Content also clears WindowContent.Parent, so the next Invoke passes the
				// parent check and can show the same content again.
				wrapperWindow.Content = null; // avoid memory leaks
				if (callback != null)
					callback();
			};
			wrapperWindow.Closed += handler;

            // The popup is centred over the application's first window, not over the associated
            // element; AssociatedObject being non-null only allows this. The cast fails if that
            // entry is not a ContentControl.
            if (this.CenterOverAssociatedObject && this.AssociatedObject != null)
            {
                wrapperWindow.Owner = (ContentControl)Application.Current.Windows[0];
                wrapperWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // The callback runs from the Closed handler in both branches, so it fires only after
            // the window closes.
            if (this.IsModal)
			{
				wrapperWindow.ShowDialog();
			}
			else
			{
				wrapperWindow.Show();
			}
		}

		/// <summary>
		/// Creates the RadWindow instance to use as window popup.
		/// </summary>
		/// <param name="notification">The notification to set as context.</param>
		/// <returns>A new RadWindow instance.</returns>
		protected virtual RadWindow GetWindow(INotification notification)
		{
			// Only the element matters here; a null notification would fail on reading Title
			// below.
			if (this.WindowContent == null)
			{
				throw new System.NullReferenceException("WindowContent has to be set");
			}

			// The notification becomes the window's DataContext and its Title becomes the header.
			var window = new RadWindow
			{
				DataContext = notification,
				Header = notification.Title
			};

			this.PrepareContentForWindow(notification, window);

			return window;
		}

		/// <summary>
		/// Helper method to initialize notification and action of the WindowContent.
		/// </summary>
		/// <param name="notification">The notification.</param>
		/// <param name="wrapperWindow">The wrapper window.</param>
		protected virtual void PrepareContentForWindow(INotification notification, RadWindow wrapperWindow)
		{
			if (this.WindowContent == null) 
				return;

			// Setting Content gives WindowContent a parent, and Invoke checks for that parent.
			wrapperWindow.Content = this.WindowContent;

			// When the content itself is request-aware, it gets the notification and a
			// FinishInteraction that closes the window. Closing the window in turn runs the Closed
			// handler and the callback.
			var interactionAware = this.WindowContent as IInteractionRequestAware;
			if (interactionAware != null)
			{
				interactionAware.Notification = notification;
				interactionAware.FinishInteraction = () =>
				{
					wrapperWindow.Close();
				};
			}

			// Check the datacontext of the custom content
			interactionAware = this.WindowContent.DataContext as IInteractionRequestAware;
			if (interactionAware != null)
			{
				interactionAware.Notification = notification;
				interactionAware.FinishInteraction = () =>
				{
					wrapperWindow.Close();
				};
			}
		}
	}
}
