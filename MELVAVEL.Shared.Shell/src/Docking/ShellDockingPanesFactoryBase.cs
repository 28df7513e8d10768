/*
 * Creates the docking panes the shell generates for region views, places them, and keeps document
 * selection in step with the active pane. CreatePaneForItem chooses a tool pane or a document pane
 * from the view's data context. AddPane puts the pane in a named RadPaneGroup or in a new floating
 * group, according to the model's Position. The first AddPane call also stores the RadDocking and
 * subscribes to its PreviewClose and ActivePaneChanged events; the ActivePaneChanged handler marks
 * the new active document as selected and clears the others.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using MELVAVEL.Shared.Shell.Helpers;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.UIControls.Helpers;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MELVAVEL.Shared.Shell.Docking
{
    public partial class ShellDockingPanesFactoryBase : DockingPanesFactory
    {
        protected readonly INavigationService _navigationService;
        protected bool _subscribedToRadDocking = false;

        /// <summary>
        /// AddPane matches these names against the Control.Name of the docking's split items to
        /// find the document host and the left, bottom and right pane groups.
        /// </summary>
        protected string DocumentHostGroupName;
        protected string LeftPaneGroupName;
        protected string BottomPaneGroupName;
        protected string RightPaneGroupName;

        private RadDocking _radDocking;
        private RegionContentViewModelBase _newDocument;
        private bool isRemoving = false;

        /// <summary>
        /// The navigation service is resolved from the CommonServiceLocator, so the locator must be
        /// configured before this factory is constructed.
        /// </summary>
        public ShellDockingPanesFactoryBase()
        {
            _navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
        }

        protected override RadPane CreatePaneForItem(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var paneContentUiElement = item as FrameworkElement;
            if (paneContentUiElement == null)
            {
                return null;
            }

            // The checks run in this order, so a model that implements both interfaces gets a tool
            // pane. A non-visual item, or a model that implements neither, yields null.
            if (paneContentUiElement.DataContext is IDockablePaneViewModel dockablePaneViewModel)
            {
                return new CustomRadPane(paneContentUiElement);
            }
            else if (paneContentUiElement.DataContext is IDockableContentPaneViewModel dockableContentPaneViewModel)
            {
                var doc = new CustomRadDocumentPane(paneContentUiElement);
                // Copies the view's automation id onto the pane so UI automation can locate the
                // document by the same id.
                doc.SetValue(AutomationProperties.AutomationIdProperty, paneContentUiElement.GetValue(AutomationProperties.AutomationIdProperty));
                doc.Header = dockableContentPaneViewModel.Header;

                return doc;
            }

            return null;
        }

        protected override void AddPane(RadDocking radDocking, RadPane pane)
        {
            _radDocking = radDocking;
            // Subscribes only once per factory. The removal that follows keeps ActivePaneChanged
            // detached while the pane is inserted, and every path re-adds it, so exactly one
            // subscription remains.
            if (!_subscribedToRadDocking)
            {
                radDocking.PreviewClose += RadDockingOnPreviewClose;
                radDocking.ActivePaneChanged += RadDocking_ActivePaneChanged;
                _subscribedToRadDocking = true;
            }
            radDocking.ActivePaneChanged -= RadDocking_ActivePaneChanged;

            RadPaneGroup documentHostGroup;

            var paneViewModel = (pane as FrameworkElement)?.DataContext as IDockablePaneViewModel;
            // Panes without a tool model, and any RadDocumentPane, go to the document host. If no
            // split item carries that name, the helper receives null and returns without adding
            // the pane.
            if (paneViewModel == null || pane is RadDocumentPane)
            {
                documentHostGroup = radDocking.SplitItems.ToList()
                    .FirstOrDefault(i => i.Control.Name == this.DocumentHostGroupName) as RadPaneGroup;
                ContainerItemsOrderHelper.AddElementToContainer(pane, documentHostGroup);
                // The pane is activated while the handler is detached, so this activation does not
                // run RadDocking_ActivePaneChanged.
                pane.IsActive = true;
                radDocking.ActivePaneChanged += RadDocking_ActivePaneChanged;

                return;
            }

            radDocking.ActivePaneChanged += RadDocking_ActivePaneChanged;

            switch (paneViewModel.Position)
            {
                case DockingState.Right:
                    {
                        documentHostGroup = radDocking.SplitItems.ToList()
                            .FirstOrDefault(i => i.Control.Name == this.RightPaneGroupName) as RadPaneGroup;
                        ContainerItemsOrderHelper.AddElementToContainer(pane, documentHostGroup);

                        break;
                    }
                case DockingState.Bottom:
                    {
                        documentHostGroup = radDocking.SplitItems.ToList()
                            .FirstOrDefault(i => i.Control.Name == this.BottomPaneGroupName) as RadPaneGroup;
                        ContainerItemsOrderHelper.AddElementToContainer(pane, documentHostGroup);

                        break;
                    }
                case DockingState.Left:
                    {
                        documentHostGroup = radDocking.SplitItems.ToList()
                            .FirstOrDefault(i => i.Control.Name == this.LeftPaneGroupName) as RadPaneGroup;
                        ContainerItemsOrderHelper.AddElementToContainer(pane, documentHostGroup);

                        break;
                    }

                case DockingState.FloatingOnly:
                    {
                        // A floating pane gets its own split container and pane group, which are
                        // added to the docking before MakeFloatingDockable floats the pane as a
                        // dockable window.
                        var newSplitGroup = radDocking.GeneratedItemsFactory.CreateSplitContainer();
                        var paneGroup = radDocking.GeneratedItemsFactory.CreatePaneGroup();

                        newSplitGroup.Items.Add(paneGroup);
                        paneGroup.Items.Add(pane);

                        radDocking.Items.Add(newSplitGroup);

                        pane.MakeFloatingDockable();

                        break;
                    }
                case DockingState.FloatingReadonly:
                    {
                        var newSplitGroup = radDocking.GeneratedItemsFactory.CreateSplitContainer();
                        var paneGroup = radDocking.GeneratedItemsFactory.CreatePaneGroup();

                        newSplitGroup.Items.Add(paneGroup);
                        paneGroup.Items.Add(pane);

                        radDocking.Items.Add(newSplitGroup);

                        // Same wrapping as above, but MakeFloatingOnly floats the pane without
                        // letting it dock.
                        pane.MakeFloatingOnly();

                        break;
                    }

                // With an Unspecified position the pane is not placed in any group.
                case DockingState.Unspecified:
                    break;
            }
        }

        private void RadDocking_ActivePaneChanged(object sender, ActivePangeChangedEventArgs e)
        {
            // When activation moves between two panes and the new pane's data context gives this
            // type name through ToString, the tools view is published as inactive.
            if (e.OldPane != null && e.NewPane != null)
            {
                if (e.NewPane.DataContext.ToString() == "DorsaTra.ViewModels.ToolsViewModel")
                {
                    ServiceLocator.Current.GetInstance<ICommunicationService>().PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs() { IsActive = false });
                }
            }

            #region Feature DM force load editor
            // Only panes in the document host take part in selection; tool panes and cleared
            // activations stop here.
            if (e.NewPane == null || !e.NewPane.IsInDocumentHost)
            {
                return;
            }

            var radDocking = (RadDocking)sender;
            var newDocument = e.NewPane.DataContext as RegionContentViewModelBase;
            if (newDocument == null)
            {
                return;
            }

            // Unselecting the other documents before setting IsSelected leaves the new document as
            // the only selected one in the last document group.
            UnselectPanesInDocumentHost(radDocking, newDocument);
            if (isRemoving)
            {
                _newDocument = newDocument;
            }
            else
            {
                _newDocument = null;
            }
            newDocument.IsSelected = true;
            #endregion
        }

        /// <summary>
        /// Only the last item of the document host is searched, taken as a RadPaneGroup. With two
        /// groups side by side, documents in the first group keep their IsSelected. newDocument is
        /// skipped.
        /// </summary>
        public void UnselectPanesInDocumentHost(RadDocking radDocking, RegionContentViewModelBase newDocument)
        {
            if (!(radDocking.DocumentHost is ItemsControl documentHost) || !(documentHost.Items?.Count > 0))
            {
                return;
            }

            var docsGroup = documentHost.Items[documentHost.Items.Count - 1] as RadPaneGroup;
            var ci = docsGroup?.Items;
            if (ci == null)
            {
                return;
            }

            RegionContentViewModelBase model = null;
            foreach (var item in ci)
            {
                var uie = item as FrameworkElement;

                if (uie != null)
                {
                    model = uie.DataContext as RegionContentViewModelBase;

                    if (model != null && model != null && model != newDocument)
                    {
                        model.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as the overload above, but it clears IsSelected on every document in the last
        /// group, with no document exempt.
        /// </summary>
        public void UnselectPanesInDocumentHost(RadDocking radDocking)
        {
            if (!(radDocking.DocumentHost is ItemsControl documentHost) || !(documentHost.Items?.Count > 0))
            {
                return;
            }

            var docsGroup = documentHost.Items[documentHost.Items.Count - 1] as RadPaneGroup;
            var ci = docsGroup?.Items;
            if (ci == null)
            {
                return;
            }

            foreach (var item in ci)
            {
                var uie = item as FrameworkElement;

                if (uie != null)
                {
                    var model = uie.DataContext as RegionContentViewModelBase;
                    if (model != null)
                    {
                        model.IsSelected = false;
                    }
                }
            }
        }

        protected override void RemovePane(RadPane pane)
        {
            // A null pane is ignored and never reaches the base implementation.
            if (pane == null)
            {
                return;
            }
            
            base.RemovePane(pane);
        }
    }
}
