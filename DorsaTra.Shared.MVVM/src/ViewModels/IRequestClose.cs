/*
 * Lets a view model decide whether its window may close. DockableContentPaneViewModelBase
 * implements it and returns true by default.
 */
namespace DorsaTra.Shared.MVVM.ViewModels
{
    public interface IRequestClose {

        /// <summary>Called when window is closing. Called when window closes, not when renavigated to a new region</summary>
        /// <returns>bool indicating whether a window may close</returns>
        bool OnClosing();
    }
}
