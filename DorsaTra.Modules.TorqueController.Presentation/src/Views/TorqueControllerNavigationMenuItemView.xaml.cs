/*
 * Code-behind for the menu entry view, whose markup is an empty grid.
 */
using DorsaTra.Modules.TorqueController.Presentation.ViewModels;
using System.Windows;

namespace DorsaTra.Modules.TorqueController.Presentation.Views
{
    using Shared.MVVM.Views;

    public partial class TorqueControllerNavigationMenuItemView
    {
        #region Constructors

        public TorqueControllerNavigationMenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model goes to the base constructor, which runs before the markup is loaded
        /// here.
        /// </summary>
        public TorqueControllerNavigationMenuItemView(TorqueControllerNavigationMenuItemViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion
    }
}
