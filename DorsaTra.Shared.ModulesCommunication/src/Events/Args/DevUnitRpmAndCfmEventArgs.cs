/*
 * Carries one RPM and CFM reading pair, both unsigned and read-only after construction.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using System;

    public class DevUnitRpmAndCfmEventArgs : CommunicationEventArgsBase
    {
        public DevUnitRpmAndCfmEventArgs(uint rpmValue, uint cfmValue)
        {
            RPMValue = rpmValue;
            CFMValue = cfmValue;

            // Stamped with local time when the object is built, not when the hardware was read.
            ReadTime = DateTime.Now;
        }

        public uint RPMValue { get; private set; }

        public uint CFMValue { get; private set; }

        public DateTime ReadTime { get; private set; }
    }
}
