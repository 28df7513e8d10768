/*
 * Contract for view models shown as region content (RegionContentViewModelBase implements it).
 */
namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IRegionContentViewModel : IViewModel
	{
	}
}
