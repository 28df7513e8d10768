/*
 * Describes a new application or program by its motor type and, when one is given, by the
 * application it belongs to.
 */
using DorsaTra.Common;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class NewApplicationOrProgramBaseEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public NewApplicationOrProgramBaseEventArgs()
        {
        }

        public NewApplicationOrProgramBaseEventArgs(MotorType motorType)
        {
            MotorType = motorType;
        }

        /// <summary>
        /// Takes the motor type from the application, so the argument must not be null: a null
        /// application throws NullReferenceException here.
        /// </summary>
        public NewApplicationOrProgramBaseEventArgs(MotorApplicationInformation motorApplication)
        {
            MotorApplication = motorApplication;
            MotorType = motorApplication.MotorType;
        }
        #endregion

        #region Properties
        public MotorType MotorType { get; set; }

        public MotorApplicationInformation MotorApplication { get; set; }
        #endregion

    }
}
