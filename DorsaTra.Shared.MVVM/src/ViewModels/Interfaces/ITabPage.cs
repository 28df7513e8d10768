/*
 * Contract for tab pages that exposes only a read-write IsSelected flag.
 */
using DorsaTra.Shared.Navigation;

namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface ITabPage
	{
		bool IsSelected { get; set; }
	}
}
