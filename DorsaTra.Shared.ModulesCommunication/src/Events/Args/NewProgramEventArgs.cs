/*
 * Request payload for creating a program, built from either a motor type or an existing motor
 * application, both of which are passed to the base class.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class NewProgramEventArgs : NewApplicationOrProgramBaseEventArgs
    {
        #region Construction

        public NewProgramEventArgs()
        {
        }

        public NewProgramEventArgs(MotorType motorType, int maxDescritSpeedCount)
            : base(motorType)
        {
            MaxDescritSpeedCount = maxDescritSpeedCount;
        }

        public NewProgramEventArgs(MotorApplicationInformation motorApplication, int maxDescritSpeedCount)
            : base(motorApplication)
        {
            MaxDescritSpeedCount = maxDescritSpeedCount;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Zero when the parameterless constructor is used; the other two constructors copy the
        /// given count.
        /// </summary>
        public int MaxDescritSpeedCount { get; set; }

        #endregion
    }
}
