/*
 * Enumerates two protocol IDs with explicit values 0 and 1.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols
{
    public enum ProtocolID
    {
        PROTOCOL_TEST = 0,
        PROTOCOL_EASY_LINK = 1
    }
}
