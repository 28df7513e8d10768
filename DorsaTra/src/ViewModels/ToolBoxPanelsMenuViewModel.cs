/*
 * Menu view model with no state or behaviour beyond what ViewModelBase supplies.
 */
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.ViewModels
{
    public class ToolBoxPanelsMenuViewModel : ViewModelBase
    {
        #region CTOR

        public ToolBoxPanelsMenuViewModel()
        {
        }

        #endregion

    }
}
