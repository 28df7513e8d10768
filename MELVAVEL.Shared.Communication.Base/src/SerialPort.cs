/*
 * The serial port type of this namespace, as AldazaCommManager names it
 * (Communication.Base.SerialPort). It is the System.IO.Ports port unchanged, so CommSerialPort,
 * which names SerialPort inside this namespace, gets the same port and static GetPortNames.
 */
namespace MELVAVEL.Shared.Communication.Base
{
    public class SerialPort : System.IO.Ports.SerialPort
    {
    }
}
