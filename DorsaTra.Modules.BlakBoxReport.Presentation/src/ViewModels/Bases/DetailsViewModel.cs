/*
 * Base for details panes. The master sets CurrentMasterItem, which stores the item, raises the
 * property change and then fires CurrentMasterItemChanged. The event fires on every set, even with
 * the same item, so subclasses rebuild their content each time.
 */
using System;
using DorsaTra.Shared.MVVM.ViewModels;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases
{
    public class DetailsViewModel<T> : ViewModelBase
    {
        private T _currentMasterItem;
        public event Action<T> CurrentMasterItemChanged;
        public T CurrentMasterItem
        {
            get { return _currentMasterItem; }
            set
            {
                SetProperty(ref _currentMasterItem, value); 
                CurrentMasterItemChanged?.Invoke(value);
            }
        }
    }
}
