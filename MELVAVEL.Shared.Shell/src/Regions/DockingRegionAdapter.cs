/*
 * Binds RadDocking's PanesSource directly to the region's Views collection and gives each new
 * region a DockingRegionBehavior resolved from the service locator.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;
using Prism.Regions;
using Telerik.Windows.Controls;

namespace MELVAVEL.Shared.Shell.Regions
{
  public class DockingRegionAdapter : RegionAdapterBase<RadDocking>
  {
    private readonly IServiceLocator _serviceLocator;

    public DockingRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory, IServiceLocator serviceLocator) : base(regionBehaviorFactory)
    {
      _serviceLocator = serviceLocator;
    }

    protected override void Adapt(IRegion region, RadDocking regionTarget)
    {
      // Views added to or removed from the region therefore appear as, or disappear from, panes
      // without further code here.
      regionTarget.PanesSource = region.Views;
    }

    protected override IRegion CreateRegion()
    {
      var region = new Region();
      region.Behaviors.Add("DockingRegionBehavior", _serviceLocator.GetInstance<DockingRegionBehavior>());
      return region;
    }
  }
}
