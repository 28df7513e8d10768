/*
 * Keeps a Telerik RadTabControl's items in step with a Prism region's views. Adapt hooks the
 * region's Views collection. New views are inserted through the ItemsControl overload of
 * ContainerItemsOrderHelper, which orders them by IOrder.OrderIndex, and removed views are dropped
 * from Items when present. Regions for this adapter are SingleActiveRegion instances, so at most
 * one tab view is active at a time.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using MELVAVEL.Shared.Shell.Helpers;
using Prism.Regions;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell.Regions
{
    public class TabControlRegionAdapter : RegionAdapterBase<RadTabControl>
    {
        public TabControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, RadTabControl regionTarget)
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
                        // The foreach cast requires every added view to be a FrameworkElement; any
                        // other object throws InvalidCastException here.
                        foreach (FrameworkElement item in args.NewItems)
                        {
                            ContainerItemsOrderHelper.AddElementToContainer(item, regionTarget);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (FrameworkElement item in args.OldItems)
                        {
                            // Guarding with Contains means that removing a view that is not among
                            // the items leaves the control untouched.
                            if (regionTarget.Items.Contains(item))
                            {
                                regionTarget.Items.Remove(item);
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
