/*
 * Connects a Prism region to a StackPanel so that the panel's children follow the region's view
 * collection. Adapt subscribes to the region's Views change notifications. Added views go through
 * ContainerItemsOrderHelper, which places them by their IOrder index, and removed views are taken
 * out of Children. CreateRegion makes the region single-active, so activating one view deactivates
 * the others.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using MELVAVEL.Shared.Shell.Helpers;
using Prism.Regions;

namespace MELVAVEL.Shared.Shell.Regions
{
    public class StackPanelRegionAdapter : RegionAdapterBase<StackPanel>
    {
        public StackPanelRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, StackPanel regionTarget)
        {
            if (regionTarget == null)
            {
                throw new ArgumentNullException(nameof(regionTarget));
            }

            region.Views.CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Each added view must be a FrameworkElement, because the foreach casts
                        // every item and throws InvalidCastException for anything else.
                        foreach (FrameworkElement item in args.NewItems)
                        {
                            ContainerItemsOrderHelper.AddElementToContainer(item, regionTarget);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (FrameworkElement item in args.OldItems)
                        {
                            // The Contains check lets a removal for a view that is not among the
                            // children pass without effect.
                            if (regionTarget.Children.Contains(item))
                            {
                                regionTarget.Children.Remove(item);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        break;
                    default:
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
