/*
 * Reports a torque emulation change with the prior operation time, the integer motor type, and the
 * requested and actual emulation states.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class TorqueEmulationChangeEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public DateTime PriorOperationTime { get; set; }

        public int MotorType { get; set; }

        public bool Requested { get; set; }

        public bool Actual { get; set; }
        #endregion
    }
}
