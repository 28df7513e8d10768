/*
 * Defines the tools dock pane, which reports fixed placement and behaviour values to its
 * dockable-pane base and starts out pinned. The constructor subscribes to two communication
 * events. Restoring the panel defaults pins the pane again, while the navigation-state handler
 * takes no action.
 */
using DorsaTra.Properties;
using DorsaTra.Shared.MVVM.ViewModels;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using System;

namespace DorsaTra.ViewModels
{
    public class ToolsViewModel : DockablePaneViewModelBase
    {
        /// <summary>
        /// The same pinned value is used at construction and when panel defaults are restored, so
        /// the two states always match.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;

        /// <summary>
        /// Throws ArgumentNullException before any state is set. The service is used only to
        /// subscribe and is not kept.
        /// </summary>
        public ToolsViewModel(ICommunicationService communicationService)
        {
            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }

            IsPinned = DEFAULT_ISPINNED_STATE;

            HandleCommunications(communicationService);
        }

        public override Shared.MVVM.ViewModels.DockingState Position
        {
            get { return DockingState.Left; }
        }

        public override string Header
        {
            get { return Resources.ToolsPanelTitle; }
        }

        public override Shared.MVVM.ViewModels.DockingInnerState? InnerDockPosition
        {
            get { return null; }
        }

        public override string SerializationTag
        {
            get { return "Tools"; }
        }

        public override bool CanFloat
        {
            get { return true; }
        }

        public override bool HideOnClose
        {
            get { return true; }
        }

        public override float OrderIndex
        {
            get { return 20; }
        }

        private void HandleCommunications(ICommunicationService communicationService)
        {
            // The navigation-state subscription uses typed args, while the restore-defaults
            // subscription passes a plain object.
            communicationService.SubscribeToEvent<ToolsNavigationStateEvent, ToolsNavigationStateEventArgs>(OnToolsNavigationStateEvent);
            communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        private void OnToolsNavigationStateEvent(CommunicationEventArgsBase args)
        {
        }

        /// <summary>
        /// Resets only the pinned state; the other pane properties are fixed by the overrides and
        /// never change.
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsPinned = DEFAULT_ISPINNED_STATE;
        }
    }
}
