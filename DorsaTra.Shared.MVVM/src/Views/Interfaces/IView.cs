/*
 * Contract for views that expose their view model through a read-only property.
 */
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;

namespace DorsaTra.Shared.MVVM.Views.Interfaces
{
    public interface IView
    {
        IViewModel ViewModel { get; }
    }
}
