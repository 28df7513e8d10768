/*
 * Builds a Telerik tool pane with no pane context menu around a view whose data context is an
 * IDockablePaneViewModel. The content constructor copies the model's pinned state and header and
 * sets the view as content and the model as data context. It mirrors IsActive between the pane and
 * an IRegionContent model in both directions. The serialization tag identifies the pane in saved
 * layouts.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MELVAVEL.Shared.Shell.Docking
{
    public class CustomRadPane : RadPane
    {
        public CustomRadPane()
        {
            ContextMenuTemplate = null;
        }

        public CustomRadPane(FrameworkElement content) : this()
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            if (!(content.DataContext is IDockablePaneViewModel viewModel))
            {
                return;
            }

            IsPinned = content.DataContext is IDockablePaneViewModel pinnable ? pinnable.IsPinned : false;
            var header = viewModel.Header;
            // Header and Title receive the header text once at construction and are not bound to
            // the model.
            Header = header;
            Title = header;
            Content = content;
            DataContext = viewModel;

            var regionContent = content.DataContext as IRegionContent;
            if (regionContent != null)
            {
                regionContent.IsActiveChanged += (sender, args) =>
                {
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
