/*
 * Wraps a view in a non-floating Telerik document pane whose header and active state follow the
 * view's model. The content constructor takes the model from the view's DataContext and builds a
 * header TextBlock bound to its Header. It links IsActive both ways: the model's IsActiveChanged
 * sets the pane, and OnIsActiveChanged writes the pane's state back to the model. The
 * serialization tag lets saved docking layouts match the pane.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.MVVM.Views;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MELVAVEL.Shared.Shell.Docking
{
    public class CustomRadDocumentPane : RadDocumentPaneViewBase
    {
        public CustomRadDocumentPane()
        {
            CanFloat = false;
        }

        public CustomRadDocumentPane(FrameworkElement content) : this()
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            ViewModel = content.DataContext as IViewModel;
            // When the model is not an IDockableContentPaneViewModel, construction stops here with
            // only ViewModel set, and the pane gets no content or header.
            if (!(content.DataContext is IDockableContentPaneViewModel viewModel))
            {
                return;
            }

            var headerTemplate = new DataTemplate(typeof(string));
            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(TextBlock.TextProperty, viewModel.Header);
            textBlock.SetValue(DataContextProperty, ViewModel);
            textBlock.SetBinding(TextBlock.TextProperty, new Binding { Path = new PropertyPath(nameof(viewModel.Header)), Mode = BindingMode.TwoWay });
            headerTemplate.VisualTree = textBlock;
            HeaderTemplate = headerTemplate;

            Content = content;
            DataContext = viewModel;

            var regionContent = content.DataContext as IRegionContent;
            if (regionContent != null)
            {
                regionContent.IsActiveChanged += (sender, args) =>
                {
                    // Comparing first stops the echo, because setting IsActive runs
                    // OnIsActiveChanged, which writes the same value back to the model.
                    if (IsActive == regionContent.IsActive)
                    {
                        return;
                    }

                    IsActive = regionContent.IsActive;
                };
            }

            RadDocking.SetSerializationTag(this, viewModel.SerializationTag);
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();

            if (DataContext is IRegionContent regionContent)
            {
                regionContent.IsActive = IsActive;
            }
        }        
    }
}
