/*
 * Announces that a motor type was registered, carrying that type; the parameterless constructor
 * leaves MotorType at its default value until assigned.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Common;

    public class MotorTypeRegisteredEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public MotorTypeRegisteredEventArgs()
        {
        }

        public MotorTypeRegisteredEventArgs(MotorType motorType)
        {
            MotorType = motorType;
        }
        #endregion

        #region Properties
        public MotorType MotorType { get; set; }
        #endregion
    }
}
