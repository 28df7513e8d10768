/*
 * Backs the BlaKBox report entry in the tools navigation menu (the module puts its view in the
 * ToolsRegion). Navigation state events decide whether the entry is checked; its command places
 * BlakBoxReportView in the ContentRegion. Written after TorqueControllerNavigationMenuItemViewModel.
 */
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Modules.BlakBoxReport.Presentation.Views;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;

namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class BlakBoxNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private bool _isChecked;

        public BlakBoxNavigationMenuItemViewModel(ICommunicationService communicationService)
        {
            DisplayBlakBoxReportCommand = new Command(DisplayBlakBoxReport);
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(
                arg => { IsChecked = arg.ToolsMenu == ToolsMenu.BlakBoxReport && arg.IsActive; },
                ThreadOption.PublisherThread);
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        public ICommand DisplayBlakBoxReportCommand { get; private set; }

        private void DisplayBlakBoxReport()
        {
            var registrator = ServiceLocator.Current.GetInstance<INavigationService>();
            registrator.RegisterViewWithRegionOrActive("ContentRegion", typeof(BlakBoxReportView));
        }

        public float OrderIndex
        {
            get { return (float)ToolsMenu.BlakBoxReport + 1; }
        }
    }
}
