/*
 * Reports a click on an item of the application list context menu. It carries the menu item id and
 * either a motor type or a whole application, from which the motor type is taken. All three
 * properties are get-only, so they keep the values set by the chosen constructor.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class ApplicationListContextMenuItemClickedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        /// <summary>
        /// Leaves all three properties null, and with no setters they stay null.
        /// </summary>
        public ApplicationListContextMenuItemClickedEventArgs()
        {
        }

        public ApplicationListContextMenuItemClickedEventArgs(string contextMenuItemId, MotorType motorType)
        {
            ContextMenuItemId = contextMenuItemId;
            MotorType = motorType;
        }

        public ApplicationListContextMenuItemClickedEventArgs(string contextMenuItemId,
            MotorApplicationInformation motorApplication)
        {
            ContextMenuItemId = contextMenuItemId;
            // The null-conditional lets a null application through: MotorType and MotorApplication
            // both end up null instead of throwing.
            MotorType = motorApplication?.MotorType;
            MotorApplication = motorApplication;
        }
        #endregion

        #region Properties
        public string ContextMenuItemId { get; }
        public MotorType MotorType { get; }
        public MotorApplicationInformation MotorApplication { get; }
        #endregion
    }
}
