/*
 * Names the view whose dockable pane closed, typed as object so any view fits.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DockableContentPaneClosedEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public object ClosedView { get; set; }

        #endregion
    }
}
