using DorsaTra.Common;
using Prism.Interactivity.InteractionRequest;

namespace DorsaTra.Modules.MotorProgram.Notifications
{
    /// <summary>
    /// Notification carrying motor data recovery information
    /// </summary>
    public class MotorRecoveryNotification: Confirmation
    {
        /// <summary>
        /// Gets or sets the data recovery information
        /// </summary>
        /// <value>
        /// The data recovery information.
        /// </value>
        public DataRecoveryInfo DataRecoveryInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorRecoveryNotification" /> class.
        /// </summary>
        public MotorRecoveryNotification()
        {
        }
    }
}
