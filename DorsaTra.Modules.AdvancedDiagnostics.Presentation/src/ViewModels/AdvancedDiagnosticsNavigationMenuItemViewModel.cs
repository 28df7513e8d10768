/*
 * Backs the advanced diagnostics entry in the tools navigation menu (the module puts its view in
 * the ToolsRegion). Navigation state events decide whether the entry is checked; its command places
 * AdvancedDiagnosticsView in the ContentRegion. Like the torque controller entry, it is shown only
 * for the serial box (or no interface chosen yet): the wizard talks to the motor through the box,
 * and the view model closes itself when another interface is selected.
 */
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Modules.AdvancedDiagnostics.Presentation.Views;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;

namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation.ViewModels
{
    public class AdvancedDiagnosticsNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private bool _isChecked;
        private bool _isAdvancedDiagnosticsVisible;

        public AdvancedDiagnosticsNavigationMenuItemViewModel(ICommunicationService communicationService, IApplicationSettingsService appService)
        {
            IsAdvancedDiagnosticsVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox;
            DisplayAdvancedDiagnosticsCommand = new Command(DisplayAdvancedDiagnostics);
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                arg => { IsChecked = arg.ToolsMenu == ToolsMenu.AdvancedDiagnostics && arg.IsActive; },
                ThreadOption.PublisherThread);
            communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(
                arg => { IsAdvancedDiagnosticsVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox; },
                ThreadOption.PublisherThread, true);
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public bool IsAdvancedDiagnosticsVisible
        {
            get { return _isAdvancedDiagnosticsVisible; }
            set { SetProperty(ref _isAdvancedDiagnosticsVisible, value); }
        }

        public ICommand DisplayAdvancedDiagnosticsCommand { get; private set; }

        private void DisplayAdvancedDiagnostics()
        {
            var registrator = ServiceLocator.Current.GetInstance<INavigationService>();
            registrator.RegisterViewWithRegionOrActive("ContentRegion", typeof(AdvancedDiagnosticsView));
        }

        public float OrderIndex
        {
            get { return (float)ToolsMenu.AdvancedDiagnostics + 1; }
        }
    }
}
