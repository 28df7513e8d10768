/*
 * Adds raw motor data, byte arrays keyed by uint, to the inherited MotorType that starts at
 * int.MaxValue.
 */
using System.Collections.Generic;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DiveInDetermineConnectedMotorTypeEventArgs : DetermineConnectedMotorTypeEventArgs
    {
        public IDictionary<uint, byte[]> MotorData { get; set; }
    }
}
