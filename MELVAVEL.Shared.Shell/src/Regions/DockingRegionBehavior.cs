/*
 * Keeps a region's activation state in step with view models that implement IRegionContent. When a
 * view is registered or becomes active, the behavior subscribes to its view model's
 * IsActiveChanged event. That handler then activates or deactivates the view in the region
 * according to IsActive. When a view leaves the active views, the subscription is removed.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using DorsaTra.Shared.Navigation.Interfaces;
using Prism.Regions;

namespace MELVAVEL.Shared.Shell.Regions
{
  public class DockingRegionBehavior : RegionBehavior
  {
    private readonly IRegionViewRegistry _regionViewRegistry;

    public DockingRegionBehavior(IRegionViewRegistry regionViewRegistry)
    {
      _regionViewRegistry = regionViewRegistry;
    }

    protected override void OnAttach()
    {
      Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;

      // Without a view registry, only views that become active are tracked, not registered
      // content.
      if (_regionViewRegistry != null)
      {
        _regionViewRegistry.ContentRegistered += OnViewRegistered;
      }
    }

    public void OnViewRegistered(object sender, ViewRegisteredEventArgs e)
    {
      if (e.RegionName != Region.Name) return;

      foreach (object view in Region.Views)
      {
        HandleViewRemoval(view);
        HandleViewActivation(view);
      }
    }

    public void OnViewIsActiveChanged(object sender, EventArgs e)
    {
      // The sender is the IRegionContent view model; the view in this region whose DataContext
      // it is gets activated or deactivated. Any other sender is ignored.
      var content = sender as IRegionContent;

      if (content == null) return;

      object target = null;
      foreach (object view in Region.Views)
      {
        if ((view as FrameworkElement)?.DataContext == sender)
        {
          target = view;
          break;
        }
      }

      if (target == null) return;

      if (content.IsActive)
      {
        Region.Activate(target);
      }
      else
      {
        Region.Deactivate(target);
      }
    }

    private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (object newItem in e.NewItems)
          {
            HandleViewActivation(newItem);
          }
          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (object oldItem in e.OldItems)
          {
            HandleViewRemoval(oldItem);
          }
          break;

        case NotifyCollectionChangedAction.Replace:
        case NotifyCollectionChangedAction.Move:
        case NotifyCollectionChangedAction.Reset:
          break;

        // Unreachable for the five defined collection actions; only an undefined enum value lands
        // here.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void HandleViewActivation(object view)
    {
      // Views that are not FrameworkElements, or whose DataContext does not implement
      // IRegionContent, are not tracked.
      var regionContent = (view as FrameworkElement)?.DataContext as IRegionContent;

      if (regionContent == null) return;

      regionContent.IsActiveChanged += OnViewIsActiveChanged;
    }

    private void HandleViewRemoval(object view)
    {
      var regionContent = (view as FrameworkElement)?.DataContext as IRegionContent;

      if (regionContent == null) return;

      regionContent.IsActiveChanged -= OnViewIsActiveChanged;
    }
  }
}
