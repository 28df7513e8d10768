/*
 * Describes the Properties pane for the docking layout: fixed placement on the right with an inner
 * bottom position, pinned, floatable and pinnable, but not closable by the user. Only visibility
 * can change at run time.
 */
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.Modules.MotorProgram.ViewModels
{
    public class PropertiesViewModel : DockablePaneViewModelBase
    {
        private readonly ICommunicationService _communicationService;
        private bool _isVisible;

        #region constructor
        public PropertiesViewModel(ICommunicationService communicationService)
        {
            _communicationService = communicationService;

        }
        #endregion

        #region Property
     
        public override DockingState Position
        {
            get { return DockingState.Right; }
        }

        public override DockingInnerState? InnerDockPosition
        {
            get { return DockingInnerState.Bottom; }
        }

        public override string Header
        {
            get { return "Properties"; }
        }

        public override bool CanFloat
        {
            get { return true; }
        }

        public override bool IsPinned
        {
            get { return true; }
        }

        /// <summary>
        /// Fixed tag that identifies this pane when the docking layout is saved and restored.
        /// </summary>
        public override string SerializationTag
        {
            get { return "Properties"; }
        }

        public override bool CanUserClose
        {
            get { return false; }
        }

        public override bool CanUserPin
        {
            get { return true; }
        }

        public override bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // The only settable state, with change notification through SetProperty.
            set { SetProperty(ref _isVisible, value); }
        }
        #endregion
    }
}
