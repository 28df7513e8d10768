/*
 * Announces that a program is loading, identified by motor type id, application path and program
 * name, with a Cancel flag for subscribers.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class MotorProgramLoadingEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public MotorProgramLoadingEventArgs()
        {
        }

        public MotorProgramLoadingEventArgs(int motorTypeId, string applicationPath, string programName)
        {
            MotorTypeId = motorTypeId;
            ApplicationPath = applicationPath;
            ProgramName = programName;
        }
        #endregion

        #region Properties
        public int MotorTypeId { get; set; }
        public string ApplicationPath { get; set; }
        public string ProgramName { get; set; }
        /// <summary>
        /// Starts false; a subscriber that sets it changes the shared payload that the publisher
        /// holds, which the publisher sees after a synchronous Publish.
        /// </summary>
        public bool Cancel { get; set; }
        #endregion
    }
}
