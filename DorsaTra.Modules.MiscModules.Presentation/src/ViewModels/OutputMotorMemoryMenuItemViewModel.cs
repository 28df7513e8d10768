/*
 * Drives the motor memory output button. A click picks a strategy from the communication interface
 * chosen in the application settings and runs it through OutputMemoryContext, which refuses to
 * start while the motor is busy. The serial-box strategy is used only when that interface is
 * explicitly SerialBox. Every other case, including a missing interface setting, goes to the NFC
 * strategy. IsChecked mirrors UtilitiesNavigationStateEvent for the OutputMotorMemory entry.
 */
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;
using DorsaTra.Modules.MiscModules.Presentation.OutputMemory;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MiscModules.Presentation.ViewModels
{
    public class OutputMotorMemoryMenuItemViewModel : ViewModelBase, IOrder
    {
        private bool _isChecked;

        public OutputMotorMemoryMenuItemViewModel(ICommunicationService communicationService)
        {
            OutputMotorMemoryCommand = new Command(OutputMotorMemory);

            // Set on every navigation event: true only for OutputMotorMemory while it is active,
            // so an event for another utility clears it.
            communicationService.SubscribeToEvent<UtilitiesNavigationStateEvent, UtilitiesNavigationStateEventArgs>(
                arg => { IsChecked = (arg.UtilitiesMenu == UtilitiesMenu.OutputMemory) && arg.IsActive; });
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is check.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is check; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        /// <summary>
        ///     Gets the OutputMotorMemory command.
        /// </summary>
        public ICommand OutputMotorMemoryCommand { get; private set; }

        /// <summary>
        ///     Gets the Order Index.
        /// </summary>
        public float OrderIndex
        {
            get { return ButtonsOrder.Utilities.MemoryOutput; }
        }

        /// <summary>
        ///     Creates a text output with current data from the motor.
        /// </summary>
        private void OutputMotorMemory()
        {
            // The settings service is resolved on each click rather than injected, so a changed
            // interface selection applies to the next click.
            var communicationType = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>().CommInterface;
            // Example: CommInterface null gives NFC; SelectedCommInterfaceType SerialBox gives the
            // serial box; any other type gives NFC.
            if (communicationType == null || communicationType.SelectedCommInterfaceType != CommInterfaceEnum.SerialBox)
            {
                // A new context and strategy are created per click, so nothing carries over
                // between runs.
                var context = new OutputMemoryContext(new OutputMotorMemoryNfc());
                context.Run();
            }
            else
            {
                var context = new OutputMemoryContext(new OutputMotorMemorySerialBox());
                context.Run();
            }
        }
    }
}
