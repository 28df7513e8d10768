/*
 * Lets a RadContextMenu serve as a Prism region. Views added to the region are passed to
 * ContainerItemsOrderHelper with the menu as the target, and removed views are taken out of its
 * Items. The region created is a SingleActiveRegion, so at most one of its views is active at a
 * time.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using Telerik.Windows.Controls;
using MELVAVEL.Shared.Shell.Helpers;

namespace MELVAVEL.Shared.Shell.Regions
{
    public class ContextMenuRegionAdapter : RegionAdapterBase<RadContextMenu>
    {
        public ContextMenuRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, RadContextMenu regionTarget)
        {
            if (regionTarget == null)
            {
                // A null menu fails here at once instead of when the first view arrives.
                throw new ArgumentNullException(nameof(regionTarget));
            }

            region.Views.CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Each added view must be a FrameworkElement, or the loop's cast throws;
                        // Replace, Move and Reset changes are ignored.
                        foreach (FrameworkElement menuItem in args.NewItems)
                        {
                            ContainerItemsOrderHelper.AddElementToContainer(menuItem, regionTarget);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (FrameworkElement viewToRemove in args.OldItems)
                        {
                            // Views not present in the menu's items are skipped, so their removal
                            // never throws.
                            if (regionTarget.Items.Contains(viewToRemove))
                            {
                                regionTarget.Items.Remove(viewToRemove);
                            }
                        }
                        break;
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }
}
