/*
 * Backs the tools-menu entry for the development unit panel. The entry is visible only while no
 * comm interface is configured or the serial box is selected. This rule is checked at construction
 * and again on every CommInterfaceSettingsChangedEvent. The checked state follows
 * ToolsNavigationStateEvent messages, which the panel's view model publishes when it becomes
 * active and when it is removed. The command asks navigation to register or activate both the
 * panel and the analyzer pane in ContentRegion.
 */
using System;
using System.Windows.Input;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using DorsaTra.Common;
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.ViewModels.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using Prism.Events;

// ReSharper disable once CheckNamespace

namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.ViewModels
{
    public class DevelopmentUnitAndAnalyzerNavigationMenuItemViewModel : ViewModelBase, IOrder
    {
        private readonly INavigationService navigationService;
        private bool _isChecked;
        private ICommand _displayDevelopmentUnitAndAnalyzerCommand;
        private bool _isDevUnitVisible;

        public DevelopmentUnitAndAnalyzerNavigationMenuItemViewModel(
                    INavigationService navigationService, 
                    ICommunicationService communicationService,
                    IApplicationSettingsService appService)
        {
            // A null CommInterface counts as visible, so the entry appears before any interface
            // has been chosen.
            IsDevUnitVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox;
            
            this.navigationService = navigationService;

            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(arg =>
            {
                // An event for another tools menu unchecks this entry. An event for this menu with
                // IsActive false also unchecks it.
                IsChecked = arg.ToolsMenu == ToolsMenu.DevelopmentUnitAndAnalyzer && arg.IsActive;
            });
            // Applies the same visibility rule as the constructor. It reads the settings service
            // at the time of the event instead of reading the event argument, and it runs on the
            // publisher thread.
            communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(arg => { IsDevUnitVisible = appService.CommInterface == null || appService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.SerialBox; }, ThreadOption.PublisherThread, true);
        }

        #region IOrder Members

        /// <summary>
        /// Gets the index of the order.
        /// </summary>
        /// <value>
        /// The index of the order.
        /// </value>
        public float OrderIndex
        {
            // Position of this entry among the tools buttons, taken from a shared constant.
            get { return (ButtonsOrder.Tools.DevUnit); }
        }

        #endregion

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                SetProperty(ref _isChecked, value);
            }
        }

        /// <summary>
        /// Gets the display development unit.
        /// </summary>
        /// <value>The display development unit and analyzer command.</value>
        public ICommand DisplayDevelopmentUnitAndAnalyzerCommand => _displayDevelopmentUnitAndAnalyzerCommand ?? (_displayDevelopmentUnitAndAnalyzerCommand = new Command(() =>
        {
            // The command is built the first time it is read and then reused. Any navigation
            // exception is swallowed, so a click that cannot open the panes has no visible effect.
            try
            {
                // The panel is registered before the analyzer pane. The panel's own view model
                // also adds or removes the analyzer pane as its selection changes.
                navigationService.RegisterViewWithRegionOrActive("ContentRegion",
                                                  typeof(DevelopmentUnitAndAnalyzerView));
                navigationService.RegisterViewWithRegionOrActive("ContentRegion",
                    typeof(AnalyzerView));
            }
            catch (Exception)
            {
                // ignored
            }
        }));
        
        /// <summary>
        /// Bound to the entry's visibility. In this class it is set only by the constructor and by
        /// the settings-change handler.
        /// </summary>
        public bool IsDevUnitVisible { get { return _isDevUnitVisible; } set { SetProperty(ref _isDevUnitVisible, value); } }
    }
}
