/*
 * Gives the shell's docking factory its pane group names, taking each from Constants so the names
 * live in one place.
 */
using MELVAVEL.Shared.Shell.Docking;

namespace DorsaTra.Docking
{
    /// <summary>
    /// This is the plant implementation of the Docking factory
    /// </summary>
    public class ShellDockingPanesFactory : ShellDockingPanesFactoryBase
    {
        /// <summary>
        /// Each of the four group properties is assigned its matching constant in the constructor.
        /// </summary>
        public ShellDockingPanesFactory()
        {
            this.BottomPaneGroupName = Constants.BOTTOM_RAD_PANE_GROUP_NAME;
            this.DocumentHostGroupName = Constants.DOCUMENT_HOST_GROUP;
            this.LeftPaneGroupName = Constants.LEFT_RAD_PANE_GROUP_NAME;
            this.RightPaneGroupName = Constants.RIGHT_RAD_PANE_GROUP_NAME;
        }
    }
}
