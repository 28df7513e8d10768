/*
 * Drives the development unit document pane. It resolves the content view model from the service
 * locator by the selected motor's name and caches it until the motor changes, so the bound content
 * follows the motor type. Selecting or deselecting the pane publishes its active state and adds or
 * removes the analyzer side pane. Loading the pane takes the motor from the analyzer's view model
 * and runs program analysis. Removing the pane powers the unit off, publishes the closed and
 * inactive events, unhooks handlers and drops the analyzer pane. Choosing a non-serial-box
 * interface asks navigation to remove the pane.
 */
using DorsaTra.Common;
using DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.Views;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.MVVM.Views.Interfaces;
using DorsaTra.Shared.Navigation.Interfaces;
using DorsaTra.Shared.ModulesCommunication;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Shared.ApplicationSettings;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Microsoft.Practices.ServiceLocation;
using System.Collections.ObjectModel;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.Windows.Input;
using Prism.Events;

// ReSharper disable once CheckNamespace
namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Presentation.ViewModels
{
    public class DevelopmentUnitAndAnalyzerViewModel : DockableContentPaneViewModelBase
    {
        private readonly ICommunicationService _communicationService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Key used to resolve the content view model. Null or empty means there is no content.
        /// </summary>
        public string SelectedMotor { get; set; }

        /// <summary>
        /// Cache behind DevUnitContentViewModelBase. Null forces a fresh lookup on the next read.
        /// </summary>
        private DevUnitContentViewModelBase _devUnitContentViewModelBase;
        private ICommand _unloadedCommand;
        private ICommand _loadedCommand;

        public DevelopmentUnitAndAnalyzerViewModel(ICommunicationService communicationService, INavigationService navigationService)
        {
            _communicationService = communicationService;
            _navigationService = navigationService;
            
            Header = Properties.Resources.DevelopmentUnitAndAnalyzerPanelHeader;
            // Unhooked in HandleClosing. The handler also unhooks and rehooks itself around its
            // own work.
            IsSelectedChanged += DevelopmentUnitAndAnalyzerViewModel_IsSelectedChanged;
            // Ties CloseCommand to the application-wide close command. HandleClosing unregisters
            // it when the pane is removed.
            GlobalCommands.CloseApplicationCommand.RegisterCommand(CloseCommand);
            communicationService.SubscribeToEvent<DevUnitAnalyzerSelectedMotorChangedEvent, SelectedMotorChangedEventArgs>(SelectedMotorChanged);
            communicationService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(HandleCommInterfaceChangedEvent, ThreadOption.PublisherThread, true);
        }

        private void SelectedMotorChanged(SelectedMotorChangedEventArgs args)
        {
            // Clearing the cache and raising the change makes bindings read the getter again. For
            // example, switching from one motor name to another returns an instance registered
            // under the new name instead of the cached one.
            SelectedMotor = args.Motor;
            _devUnitContentViewModelBase = null;
            OnPropertyChanged(() => DevUnitContentViewModelBase);
        }

        private void HandleCommInterfaceChangedEvent(CommunicationEventArgsBase args)
        {
            var settings = ServiceLocator.Current.GetInstance<IApplicationSettingsService>();
            // With no interface configured the pane stays open, which matches the menu entry's
            // visibility rule.
            if (settings.CommInterface == null) return;
            // Close this view if another communication interface is selected
            if (settings.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.SerialBox)
            {
                _navigationService.RemoveViewFromRegion("ContentRegion", typeof(DevelopmentUnitAndAnalyzerView), true);
            }
        }
        
        public override string Header { get; set; }

        public override string SerializationTag => "DevelopmentUnitAndAnalyzer";

        public ObservableCollection<LogEntity> LogEntities { get; set; }

        public MetadataConfiguration MetadataConfigurations { get; set; }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                // Only activation is published here. The inactive message is sent from OnRemoving,
                // so the menu entry stays checked while the pane is open, even when it is not
                // active.
                base.IsActive = value;
                if (value)
                {
                    _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs
                    {
                        ToolsMenu = ToolsMenu.DevelopmentUnitAndAnalyzer,
                        IsActive = true
                    });
                }
            }
        }

        public DevUnitContentViewModelBase DevUnitContentViewModelBase
        {
            get
            {
                // Returns null while no motor is selected, which is why callers use
                // null-conditional access. Otherwise the first read resolves the named instance
                // and stores it, and later reads reuse it until SelectedMotorChanged clears the
                // field.
                if (!string.IsNullOrEmpty(SelectedMotor))
                    return _devUnitContentViewModelBase = _devUnitContentViewModelBase ?? ServiceLocator.Current.GetInstance<DevUnitContentViewModelBase>(SelectedMotor);
                else
                    return null;
            }
        }

        public override void OnRemoving()
        {
            // Power-off runs first, before any cleanup, and is skipped when no motor is selected.
            DevUnitContentViewModelBase?.PowerOffCommand.Execute();
            // Cleanup and the closed event come before the inactive message that unchecks the menu
            // entry, and before the base removal.
            HandleClosing();
            _communicationService.PublishEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(new ToolsNavigationStateEventArgs
            {
                ToolsMenu = ToolsMenu.DevelopmentUnitAndAnalyzer,
                IsActive = false
            });
            base.OnRemoving();
        }

        private void HandleClosing()
        {
            _communicationService.PublishEvent<DevelopmentUnitAndAnalyzerClosedEvent>();
            // Detaches the selection handler so the removed pane no longer adds or removes the
            // analyzer pane.
            IsSelectedChanged -= DevelopmentUnitAndAnalyzerViewModel_IsSelectedChanged;
            GlobalCommands.CloseApplicationCommand.UnregisterCommand(CloseCommand);
            // Both lines fetch the analyzer view from the locator. The view is detached from its
            // visual parent first and then removed from ContentRegion.
            ServiceLocator.Current.GetInstance<AnalyzerView>().RemoveFromParent();
            _navigationService.RemoveViewFromRegion("ContentRegion", ServiceLocator.Current.GetInstance<AnalyzerView>());
        }

        private void DevelopmentUnitAndAnalyzerViewModel_IsSelectedChanged(object sender, EventArgs e)
        {
            // Unhooked while the work runs, so an IsSelectedChanged raised while panes are added
            // or removed does not re-enter this handler. It is rehooked at the end even after a
            // swallowed exception.
            IsSelectedChanged -= DevelopmentUnitAndAnalyzerViewModel_IsSelectedChanged;
            try
            {
                // Other modules learn the new selection state before the analyzer pane is added or
                // removed.
                _communicationService.PublishEvent<DevUnitAnalyzerIsActiveChangedEvent>(new DevUnitAnalyzerIsActiveChangedEventArgs { IsActive = IsSelected });
                if (!IsSelected)
                {
                    ServiceLocator.Current.GetInstance<AnalyzerView>().RemoveFromParent();
                    _navigationService.RemoveViewFromRegion("ContentRegion", ServiceLocator.Current.GetInstance<AnalyzerView>());
                }
                else
                {
                    // On selection the analyzer pane is registered again, or brought forward if it
                    // is already there.
                    _navigationService.RegisterViewWithRegionOrActive("ContentRegion", typeof(AnalyzerView));
                }
            }
            catch (Exception)
            {
                // ignored
            }
            IsSelectedChanged += DevelopmentUnitAndAnalyzerViewModel_IsSelectedChanged;
        }

        public ICommand UnloadedCommand
        {
            get
            {
                // Unloading the pane's view removes the analyzer pane in the same way that
                // deselection does.
                return _unloadedCommand = _unloadedCommand ?? new Command(() =>
                {
                    ServiceLocator.Current.GetInstance<AnalyzerView>().RemoveFromParent();
                    _navigationService.RemoveViewFromRegion("ContentRegion", ServiceLocator.Current.GetInstance<AnalyzerView>());
                });
            }
        }

        public ICommand LoadedCommand
        {
            get
            {
                return _loadedCommand = _loadedCommand ?? new Command(() =>
                {
                    // Only a selected pane opens the analyzer pane. It then uses the MotorTypeEnum
                    // name from that view model's selected motor as the resolution key, which also
                    // resets the cached content.
                    if (IsSelected)
                    {
                        var view = _navigationService.RegisterViewByTypeWithRegionOrActive("ContentRegion", typeof(AnalyzerView));
                        SelectedMotorChanged(new SelectedMotorChangedEventArgs { Motor = ((view as IView).ViewModel as IMotorSelection).SelectedMotor.MotorTypeEnum.ToString() });
                    }
                    // Runs analysis on the content for the current motor, and does nothing when no
                    // motor is selected.
                    DevUnitContentViewModelBase?.PerformProgramAnalysis();
                });
            }
        }
  }
}
