/*
 * Closing a pane of ShellDockingPanesFactoryBase (its RadDocking PreviewClose handler). A pane
 * whose model hides on close (the Tools, Utilities, Applications and My Devices panels) is not
 * closed by the docking; its panel is reported closed, so the owner of the panel takes it out of
 * the region and clears its view-menu item. Any other pane's view is removed from the content
 * region after its model's OnRemoving; the document that became active during the removal is then
 * the selected one.
 */
using System.Linq;
using System.Windows;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using DorsaTra.Shared.Navigation;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MELVAVEL.Shared.Shell.Docking
{
    public partial class ShellDockingPanesFactoryBase
    {
        private void RadDockingOnPreviewClose(object sender, StateChangeEventArgs e)
        {
            foreach (RadPane pane in e.Panes.ToList())
            {
                // A pane that is itself the view (RadPaneViewBase) stands for itself; others wrap their view.
                var view = pane is IView ? pane : pane.Content as FrameworkElement ?? pane;
                var model = view.DataContext as RegionContentViewModelBase;
                if (model == null)
                {
                    continue;
                }

                // The region, not the docking, owns the pane: the docking's own close is cancelled.
                e.Handled = true;

                if (model.HideOnClose)
                {
                    ServiceLocator.Current.GetInstance<ICommunicationService>().PublishEvent<ApplicationPanelViewStateChangedEvent, ApplicationPanelViewStateChangedEventArgs>(
                        new ApplicationPanelViewStateChangedEventArgs(true, view.GetType()));
                    continue;
                }

                isRemoving = true;
                model.OnRemoving();
                _navigationService.RemoveViewFromRegion(RegionNames.CONTENT_REGION, view);
                isRemoving = false;

                if (_newDocument != null && _radDocking != null)
                {
                    UnselectPanesInDocumentHost(_radDocking, _newDocument);
                    _newDocument.IsSelected = true;
                    _newDocument = null;
                }
            }
        }
    }
}
