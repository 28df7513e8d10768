/*
 * Contract exposing a single read-write flag that says whether edit mode is on.
 */
using DorsaTra.Shared.Navigation;

namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IDataForm
	{
		bool IsEditMode { get; set; }
	}
}
