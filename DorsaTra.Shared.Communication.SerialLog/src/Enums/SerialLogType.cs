/*
 * Names three entry kinds; an unassigned value defaults to Sent, which is 0.
 */
namespace DorsaTra.Shared.Communication.SerialLog.Enums
{
    /// <summary>
    /// The serial log type
    /// </summary>
    public enum SerialLogType
    {
        Sent,
        Received,
        Info,

        // Other names the callers log under.
        DataTransmitted = Sent,
        Send = Sent,
        DataReceived = Received,
        Transmit = Info,
        Command = Info,
        ResultSuccess = Info,
        False = Info
    }
}
