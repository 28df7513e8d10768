/*
 * Starts or stops the motor over a given serial port and reports success as a bool.
 */
using MELVAVEL.Shared.Communication.Base;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces
{
    public interface IAirKomComm
    {
        bool StartMotor(ICommSerialPort _serialPort);
        bool StopMotor(ICommSerialPort _serialPort);
    }
}
