/*
 * Binds a Prism region to a Telerik RadToolBar, mirroring additions to and removals from the
 * region's view collection onto the toolbar's Items. Added views are placed by
 * ContainerItemsOrderHelper. A view whose DataContext implements IOrder lands before the first
 * item with an equal or higher OrderIndex, while other views are appended. The region is created
 * as a SingleActiveRegion, which allows only one active view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using MELVAVEL.Shared.Shell.Helpers;
using Prism.Regions;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell.Regions
{
    public class ToolBarRegionAdapter : RegionAdapterBase<RadToolBar>
    {
        public ToolBarRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, RadToolBar regionTarget)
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
                        foreach (FrameworkElement item in args.NewItems)
                        {
                            // The toolbar is passed as an ItemsControl, so ordering follows the
                            // ItemsControl overload. For example, with items ordered 1 and 5, a
                            // view ordered 3 is inserted at index 1.
                            ContainerItemsOrderHelper.AddElementToContainer(item, regionTarget);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (FrameworkElement item in args.OldItems)
                        {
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
