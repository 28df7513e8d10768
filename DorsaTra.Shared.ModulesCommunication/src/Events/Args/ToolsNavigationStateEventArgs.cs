/*
 * Reports whether a tools menu entry is active, as a ToolsMenu value and a flag.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ToolsNavigationStateEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public ToolsMenu ToolsMenu { get; set; }
        public bool IsActive { get; set; }
        #endregion
    }
}
