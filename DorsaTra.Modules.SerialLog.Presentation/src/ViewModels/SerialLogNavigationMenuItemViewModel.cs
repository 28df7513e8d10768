/*
 * Backs the menu button that opens the serial log panel. Clicking runs DisplaySerialLogCommand,
 * which adds SerialLogView to the content region or activates it. The checked state follows
 * utilities-navigation events, not the click itself.
 */
using System.Windows.Input;
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Modules.SerialLog.Presentation.Views;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.SerialLog.Presentation.ViewModels
{
    public class SerialLogNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        public SerialLogNavigationMenuItemViewModel(ICommunicationService communicationService)
        {
            DisplaySerialLogCommand = new Command(DisplaySerialLog);

            //Subscribe to events
            communicationService.SubscribeToEvent<UtilitiesNavigationStateEvent, UtilitiesNavigationStateEventArgs>(arg => 
            {
                // A navigation event for any other menu, or a SerialLog event with IsActive false,
                // sets this to false. It is true only for an active SerialLog.
                IsChecked = arg.UtilitiesMenu == UtilitiesMenu.SerialLog && arg.IsActive;
            });
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
        public ICommand DisplaySerialLogCommand { get; private set; }

        public float OrderIndex { get { return ButtonsOrder.Utilities.SerialLog; } }

        private void DisplaySerialLog()
        {
            // The navigation service is looked up through the service locator on each click rather
            // than taken in the constructor.
            ServiceLocator.Current.GetInstance<INavigationService>().AddViewToRegionOrActive("ContentRegion", typeof(SerialLogView));
        }
    }
}
