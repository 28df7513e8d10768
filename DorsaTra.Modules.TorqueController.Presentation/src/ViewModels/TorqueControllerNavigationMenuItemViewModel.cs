/*
 * Backs the torque controller entry in the tools navigation menu. The entry is visible only when
 * no communication interface is configured or the selected one is SerialBox, and this is checked
 * again whenever the interface settings change. Navigation state events decide whether the entry
 * is checked. Its command places TorqueControllerView in the ContentRegion, and OrderIndex
 * positions the entry among the tool buttons.
 */
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;
using DorsaTra.Modules.TorqueController.Presentation.Views;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;

namespace DorsaTra.Modules.TorqueController.Presentation.ViewModels
{
    public class TorqueControllerNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private bool _isChecked;
        private bool _isTorqueControllerVisible;

        public TorqueControllerNavigationMenuItemViewModel(ICommunicationService communicationService, IApplicationSettingsService appService)
        {
            // Worked out once here and again on each settings change event, using the same rule.
            IsTorqueControllerVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox;
            DisplayTorqueControllerCommand = new Command(DisplayTorqueController);
            // Checked only when the active tools menu is the torque controller and it is active,
            // so any other menu's event unchecks it; the handler runs on the publishing thread.
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                arg => { IsChecked = arg.ToolsMenu == ToolsMenu.TorqueController && arg.IsActive; }, 
                ThreadOption.PublisherThread);
            communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(
                arg => { IsTorqueControllerVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox; },
                ThreadOption.PublisherThread, true);
        }

        #region view model properties

        /// <summary>
        /// IsChecked
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
        /// <summary>
        /// IsTorqueControllerVisible
        /// </summary>
        public bool IsTorqueControllerVisible
        {
            get { return _isTorqueControllerVisible; }
            set { SetProperty(ref _isTorqueControllerVisible, value); }
        }
        #endregion
        #region commands
        public ICommand DisplayTorqueControllerCommand { get; private set; }
        #endregion
        #region Methods
        private void DisplayTorqueController()
        {
            // The navigation service is resolved from the service locator at click time, not
            // passed to the constructor.
            var registrator = ServiceLocator.Current.GetInstance<INavigationService>();
            registrator.RegisterViewWithRegionOrActive("ContentRegion", typeof(TorqueControllerView));
        }
        #endregion
        #region IOrder Members

        public float OrderIndex
        {
            // Fixed position taken from the shared tools button order.
            get { return ButtonsOrder.Tools.TorqueController; }
        }
        #endregion
    }
}
