/*
 * Holds three byte readings from a dev unit's current inputs, fixed at construction because the
 * setters are private.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevUnitCurrentInputsReadEventArgs : CommunicationEventArgsBase
    {
        public DevUnitCurrentInputsReadEventArgs(byte line0, byte line1, byte line2)
        {
            Line0 = line0;
            Line1 = line1;
            Line2 = line2;
        }

        public byte Line0 { get; private set; }

        public byte Line1 { get; private set; }

        public byte Line2 { get; private set; }
    }
}
