/*
 * Announces that an application is loading for a motor type id and gives subscribers a Cancel flag
 * to set.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class MotorApplicationLoadingEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public MotorApplicationLoadingEventArgs()
        {
        }

        public MotorApplicationLoadingEventArgs(int motorTypeId, MotorApplicationInformation application)
        {
            MotorTypeId = motorTypeId;
            Application = application;
        }
        #endregion

        #region Properties
        public int MotorTypeId { get; set; }
        public MotorApplicationInformation Application { get; set; }
        /// <summary>
        /// Starts false; all subscribers share this object, so the publisher can read the flag
        /// after Publish returns when subscribers run on its thread.
        /// </summary>
        public bool Cancel { get; set; }
        #endregion
    }
}
