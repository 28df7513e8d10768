/*
 * Lets a WPF Grid serve as a Prism region. Added views are passed to ContainerItemsOrderHelper
 * with the grid as the target, and removed views are taken out of its Children. The region is a
 * SingleActiveRegion, so only one view is active at a time, though added views stay in the grid
 * until removed from the region.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using MELVAVEL.Shared.Shell.Helpers;

namespace MELVAVEL.Shared.Shell.Regions
{
    public class GridRegionAdapter : RegionAdapterBase<Grid>
    {
        public GridRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, Grid regionTarget)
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
                        // Each added view must be a FrameworkElement, or the loop's cast throws;
                        // changes other than Add and Remove are ignored.
                        foreach (FrameworkElement menuItem in args.NewItems)
                        {
                            ContainerItemsOrderHelper.AddElementToContainer(menuItem, regionTarget);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (FrameworkElement viewToRemove in args.OldItems)
                        {
                            // Only views still in Children are removed, so removing an absent view
                            // does nothing.
                            if (regionTarget.Children.Contains(viewToRemove))
                            {
                                regionTarget.Children.Remove(viewToRemove);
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
