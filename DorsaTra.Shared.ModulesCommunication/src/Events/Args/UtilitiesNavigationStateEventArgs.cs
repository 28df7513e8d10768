/*
 * Reports whether a utilities menu entry is active, as a UtilitiesMenu value and a flag.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class UtilitiesNavigationStateEventArgs : CommunicationEventArgsBase
    {
        #region Properties
        public UtilitiesMenu UtilitiesMenu { get; set; }
        public bool IsActive { get; set; }
        #endregion
    }
}
