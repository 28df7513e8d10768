/*
 * Carries a torque controller start request: when it was made, the integer motor type, whether
 * emulation is supported and on, the emulation name, and whether the emulation state was
 * determined.
 */
using System;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class TorqueControllerStartEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public DateTime RequestTime { get; set; }

        public int MotorType { get; set; }

        public bool IsEmulationSupported { get; set; }

        public bool IsEmulationOn { get; set; }

        public string EmulationName { get; set; }

        public bool WasEmulationDetermined { get; set; }

        #endregion

    }
}
