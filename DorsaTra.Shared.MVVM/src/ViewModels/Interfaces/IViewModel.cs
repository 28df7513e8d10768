/*
 * Marker contract for view models: every view base takes one and sets it as its DataContext.
 */
using System.ComponentModel;

namespace DorsaTra.Shared.MVVM.ViewModels.Interfaces
{
	public interface IViewModel : INotifyPropertyChanged
	{
	}
}
