/*
 * Carries one queued command for the development-unit processor, along with the descriptor whose
 * values and events that command uses.
 */
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.DevUnit
{
    internal class DevUnitMessage
    {
        #region Constructors

        /// <summary>
        /// For one-shot commands: the processor sleeps processingDelay ms after running the
        /// command, and MessageFrequency stays 0.
        /// </summary>
        public DevUnitMessage(PDIMCommands cmdId, int processingDelay, IDevUnitDescriptor descriptor)
        {
            CmdId = cmdId;
            PostCommandDelay = processingDelay;
            Descriptor = descriptor;
        }

        /// <summary>
        /// For commands that start a periodic read: msgFrequency becomes the timer interval in ms,
        /// and there is no post-command delay.
        /// </summary>
        public DevUnitMessage(PDIMCommands cmdId, IDevUnitDescriptor descriptor, int msgFrequency)
        {
            CmdId = cmdId;
            MessageFrequency = msgFrequency;
            Descriptor = descriptor;
        }

        public DevUnitMessage(PDIMCommands cmdId)
        {
            CmdId = cmdId;
        }
        #endregion

        #region Public Properties

        public PDIMCommands CmdId { get; set; }

        public int PostCommandDelay { get; set; }

        public int MessageFrequency { get; set; }

        public IDevUnitDescriptor Descriptor { get; set; }
        #endregion
    }
}
