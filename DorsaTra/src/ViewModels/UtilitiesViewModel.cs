/*
 * Describes the utilities dock pane to the docking host: it sits on the left, has no inner dock
 * position, may float, is hidden rather than closed, and is stored under the tag Utilities. The
 * pane starts pinned. The constructor subscribes to the restore-panels-defaults event, so the pane
 * is pinned again whenever that event arrives, for instance when the shell's restore-defaults menu
 * command publishes it.
 */
using System;
using DorsaTra.Properties;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.ViewModels
{
    public class UtilitiesViewModel : DockablePaneViewModelBase
    {
        #region members

        /// <summary>
        /// Pinned state used both at construction and when defaults are restored, so the two paths
        /// always agree.
        /// </summary>
        private const bool DEFAULT_ISPINNED_STATE = true;

        #endregion

        #region ctor

        public UtilitiesViewModel(ICommunicationService communicationService)
        {
            // A null service is rejected before any state is set, because the subscription below
            // needs it.
            if (communicationService == null)
            {
                throw new ArgumentNullException("communicationService");
            }
            IsPinned = DEFAULT_ISPINNED_STATE;
            communicationService.SubscribeToEvent<RestoreApplicationPanelsDefaultsEvent>(HandleRestoreApplicationPanelsDefaultsEvent);
        }

        #endregion

        #region properties

        #region override properties

        /// <summary>
        /// view port position
        /// </summary>
        public override DockingState Position
        {
            get { return DockingState.Left; }
        }

        /// <summary>
        /// view inner port position, that will be placed inside the container
        /// </summary>
        public override DockingInnerState? InnerDockPosition
        {
            get { return null; }
        }

        /// <summary>
        /// name that will be shown in the toolbox
        /// </summary>
        public override string Header
        {
            get { return Resources.UtilitiesPanelTitle; }
        }

        /// <summary>
        /// Gets the serialization tag.
        /// </summary>
        public override string SerializationTag
        {
            get { return @"Utilities"; }
        }

        /// <summary>
        /// Determines if the user can float the DockableContent instance.
        /// </summary>
        public override bool CanFloat
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the view port will be hidden when user close it
        /// true -- allow application to hide view
        /// false -- close view
        /// </summary>
        public override bool HideOnClose
        {
            get { return true; }
        }

        public override float OrderIndex
        {
            get
            {
                return 30F;
            }
        }

        #endregion override properties

        #endregion

        #region Methods

        #region Handlers

        /// <summary>
        /// Ignores the event payload and only re-pins, so a pane the user unpinned becomes pinned
        /// again.
        /// </summary>
        private void HandleRestoreApplicationPanelsDefaultsEvent(object param)
        {
            IsPinned = DEFAULT_ISPINNED_STATE;
        }

        #endregion

        #endregion
    }
}
