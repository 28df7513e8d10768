/*
 * Motor helper for the DSI (AirKom V2) protocol, which CommManager puts in place of CommMotor for
 * RunMotorDSI and StopMotorFromRunning. Every other motor operation stays the test-mode one of
 * CommMotor. StartMotor and StopMotor (IAirKomComm) send one DSI frame through
 * CommHelper.SendDSIRequest: four header bytes (STX, address, frame length, 0), the command byte at
 * index 4, the data, the two check bytes over everything before them and a trailing ETX. The reply
 * has the same shape, so its length comes from AirKomProtocolV2 (START 8, STOP 8).
 */
using DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols;
using DorsaTra.Utilities.IntegrityVerification;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using Microsoft.Practices.ServiceLocation;
using System;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    internal class AirKomMotorV2 : CommMotor, IAirKomComm
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte DSI_ADDRESS = 0x01;

        private readonly IAppLogger _dsiLogger;

        public AirKomMotorV2(IAppLogger logger) : base(logger)
        {
            _dsiLogger = logger;
        }

        public bool StartMotor(ICommSerialPort serialPort)
        {
            return SendCommand(serialPort, AirKomProtocolV2.AirKomV2Command.START_MOTOR);
        }

        bool IAirKomComm.StopMotor(ICommSerialPort serialPort)
        {
            return SendCommand(serialPort, AirKomProtocolV2.AirKomV2Command.STOP_MOTOR);
        }

        private bool SendCommand(ICommSerialPort serialPort, AirKomProtocolV2.AirKomV2Command command, params byte[] data)
        {
            if (!serialPort.IsOpen)
            {
                throw new CommMotorException("Serial port is not open.");
            }

            try
            {
                serialPort.Purge(PurgeScope.ReadWrite);
                var reply = CommHelper.SendDSIRequest(_dsiLogger, serialPort, BuildFrame(command, data));
                return reply != null && reply[4] == (byte)command;
            }
            catch (Exception ex)
            {
                _dsiLogger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME, "DSI " + command + " failed.", ex);
                return false;
            }
        }

        private static byte[] BuildFrame(AirKomProtocolV2.AirKomV2Command command, byte[] data)
        {
            var frame = new byte[data.Length + 8];
            frame[0] = STX;
            frame[1] = DSI_ADDRESS;
            frame[2] = (byte)frame.Length;
            frame[4] = (byte)command;
            Array.Copy(data, 0, frame, 5, data.Length);
            ServiceLocator.Current.GetInstance<IIntegrityVerification>()
                .ComputeChecksum(frame, frame.Length - 4, out frame[frame.Length - 3], out frame[frame.Length - 2]);
            frame[frame.Length - 1] = ETX;
            return frame;
        }
    }
}
