/*
 * Declares the operations of the interface box itself. These check the connection and version,
 * switch into passthrough or RS485 modes, reset the box, and read RPM, CFM and current inputs.
 * They also drive power, polarity, PWM, frequency, opto outputs and cable tests. As in the motor
 * contract, each call takes the caller's ICommSerialPort, and most report success as a bool.
 */
using System.Collections.Generic;
using MELVAVEL.Shared.Communication.Base;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces
{
    internal interface ICommSerialBox
    {
        bool IsConnected(ICommSerialPort serialPort);

        /// <summary>
        /// The version comes back as a plain int with no separate success flag.
        /// </summary>
        int GetVersion(ICommSerialPort serialPort);

        bool EnterPassthruMode(ICommSerialPort serialPort, bool invertComm);

        bool EnterRS485Mode(ICommSerialPort serialPort);

        bool JustEnterPassthruMode(ICommSerialPort serialPort, bool invertComm);

        bool ResetBox(ICommSerialPort serialPort);
        bool ReadRPMAndCFM(ICommSerialPort serialPort, out uint rpm, out uint cfm);
        /// <summary>
        /// The caller supplies the list that holds the current readings.
        /// </summary>
        bool ReadCurrentInputs(ICommSerialPort serialPort, IList<byte> currents);

        bool SetFrequencyAndDutyCycle(ICommSerialPort serialPort, byte freq, byte line1, byte line2, byte line3);

        bool Set24VOn(ICommSerialPort serialPort);

        bool Set24VOff(ICommSerialPort serialPort);

        bool SetPositivePolarityAndMaxVolts(ICommSerialPort serialPort);

        bool SetNegativePolarityAndMaxVolts(ICommSerialPort serialPort);

        /// <summary>
        /// SendRaw takes the data before the port, the reverse of the order every other member
        /// uses.
        /// </summary>
        bool SendRaw(byte[] data, ICommSerialPort serialPort);
        bool SetAutoPWM(ICommSerialPort serialPort, short signal);
        bool SetAutoPWMX(ICommSerialPort serialPort, byte dutyCycle);
        bool SetFrequencyAndAmplitude(ICommSerialPort serialPort, byte mode, byte amplitude = 0xFF);
        bool SetOptoGroups(ICommSerialPort serialPort, byte group1, byte group2);

        /// <summary>
        /// When no cable test value is given, it is 0x40.
        /// </summary>
        bool TestCableConnections(ICommSerialPort serialPort, byte cableTestValue = 0x40);

        bool TestPositiveDirectionConnections(ICommSerialPort serialPort, out byte testData);

        bool TestNegativeDirectionConnections(ICommSerialPort serialPort, out byte testData);

        bool Starterkit(ICommSerialPort serialPort);

        bool ApplyFrequencySignal(ICommSerialPort serialPort);

        bool SetBaud4800(ICommSerialPort serialPort);

        bool PerformOptoTest(ICommSerialPort serialPort);

        /// <summary>
        /// This overload also hands back a result byte through an out parameter.
        /// </summary>
        bool PerformOptoTest(ICommSerialPort serialPort, out byte result);

        bool QuickResetBox(ICommSerialPort serialPort);
    }
}
