/*
 * Drives a motor through a serial request/response protocol. Public methods either pass a command
 * body to MotorRunner or build a frame themselves and send it through the shared SendRequest
 * wrapper. MotorRunner checks that the port is open, forces 4800 baud, purges the buffers and
 * turns exceptions into a default result. Replies are judged by length and first byte, usually
 * over up to three attempts, and frames are mirrored to the serial log under labels from
 * _commandText. A flash write runs in order: test mode, data-flash mode, optional block erase,
 * write plus completion check, then leaving data-flash mode and optionally test mode.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using MELVAVEL.Shared.Communication.Base;
    using DorsaTra.Common;
    using DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers;
    using DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces;
    using DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols;
    using DorsaTra.Shared.Communication.SerialBox.Interfaces;
    using DorsaTra.Shared.Communication.SerialLog.Enums;
    using DorsaTra.Utilities.IntegrityVerification;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using MotorTestCommand = DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols.TestModeProtocol.MotorTestCommand;

    /// <summary>
    /// Owns no port. Each operation receives the port it should use. The only per-instance state is
    /// the label table and two lazily resolved services.
    /// </summary>
    internal class CommMotor : ICommMotor
    {
        /// <summary>
        /// Static so that the static MotorRunner overloads and SendRequest can log. Each
        /// constructor call replaces it, so every instance logs through the most recently supplied
        /// logger. It is null until the first instance is built.
        /// </summary>
        private static IAppLogger _logger = null;
        /// <summary>
        /// Scale between raw speed counts and caller units. DoGetSpeed divides the 16-bit raw
        /// reading by it. DoSetCutbackSpeed multiplies by it and then divides by 256 to get a
        /// one-byte RAM value.
        /// </summary>
        private const int SPEED_FACTOR = 22;
        /// <summary>
        /// Cached by the IntegrityVerification property on first use; null means it has not been
        /// resolved yet.
        /// </summary>
        private IIntegrityVerification _integrityVerification = null;
        /// <summary>
        /// Cached by the AppSettingsService property on first use; null means it has not been
        /// resolved yet.
        /// </summary>
        private IApplicationSettingsServiceBase _appSettingsServiceBase = null;
        /// <summary>
        /// Labels for transmitted frames in the serial log. Callers read it with the indexer, so
        /// any command looked up as _commandText[...] must have an entry here or a
        /// KeyNotFoundException is thrown. Commands such as READ_FIRMWARE_VERSION, REFRESH_RAM and
        /// REQUEST_RAM_WORD are sent without a label lookup.
        /// </summary>
        private readonly Dictionary<MotorTestCommand, string> _commandText = new Dictionary<MotorTestCommand, string>
        {
            { MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE, "Enter VEE Erase Write Mode" },//69
            { MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK, "Erase Flash Memory Block" },//101
            { MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE, "Exit Data Flash Memory Mode" },//120
            { MotorTestCommand.WRITE_FLASH_MEMORY, "Write Flash Memory" },//119
            { MotorTestCommand.EXIT_TEST_MODE, "Exit Test Mode" },//88
            { MotorTestCommand.DISABLE_TEST_MODE_FLAG, "Disable Test Mode Flag" },//68
            { MotorTestCommand.ENTER_OPTO_TEST_MODE, "Enter Opto Test Mode" },//79
            { MotorTestCommand.REQUEST_OPTO_TEST_RESULTS, "Request Opto Test Results" },//80
            { MotorTestCommand.SET_ROTATION, "Set Rotation" },//82
            { MotorTestCommand.START_MOTOR, "Start Motor" },//71
            { MotorTestCommand.REQUEST_SPEED, "Get Speed" },//83
            { MotorTestCommand.STOP_MOTOR, "Stop Motor" },//81
            { MotorTestCommand.REQUEST_CONTROL_REV, "Request Control Rev" },//73
            { MotorTestCommand.REQUEST_BOOTLOADER_TYPE, "Get Bootloader Type" },//74
            { MotorTestCommand.READ_DATA_FLASH_MEMORY, "Read Data Flash Memory" },//87
            { MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION, "Request VEE Checksum Verification" },//75
            { MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, "Read Secondary Data Flash Memory" },//77
            { MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY, "Write Secondary Data Flash Memory" },//78
            { MotorTestCommand.COPY_TO_NFC, "Copy sEE NFC to vEE" },//105
            { MotorTestCommand.SET_RAM_BYTE, "Set RAM Byte" }//94
        };

        /// <summary>
        /// Assigns the shared static logger, which the static runners and SendRequest also use.
        /// </summary>
        public CommMotor(IAppLogger logger)
        {
            _logger = logger;
        }

        #region Public Methods

        /// <summary>
        /// Runs DoTestMode with up to three attempts and stops the motor once entry is confirmed. A
        /// closed port throws CommMotorException from MotorRunner instead of returning false.
        /// </summary>
        public bool EnterTestMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoEnterTestMode, serialPort);
        }

        /// <summary>
        /// DoEnterTransparentMode makes two attempts itself. An exception inside it becomes false
        /// through MotorRunner.
        /// </summary>
        public bool EnterTransparentMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoEnterTransparentMode, serialPort);
        }

        /// <summary>
        /// One entry attempt with no stop command afterwards, unlike EnterTestMode.
        /// </summary>
        public bool QuickTestMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoQuickTestMode, serialPort);
        }

        /// <summary>
        /// Asks for the speed and reports true whenever a genuine speed reply came back, whatever
        /// the speed value is.
        /// </summary>
        public bool MaintainTestMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoMaintainTestMode, serialPort);
        }

        /// <summary>
        /// Sends the exit request and waits 700 ms before returning. True only when the reply's
        /// first byte matches the request's.
        /// </summary>
        public bool ExitTestMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoExitTestMode, serialPort);
        }

        /// <summary>
        /// The outputs are preset to 0xff and 0xfe, so a false return from the failure paths leaves
        /// those values in place. This method checks the port itself instead of going through
        /// MotorRunner, so the baud rate is not forced here.
        /// </summary>
        public bool GetMotorProductType(ICommSerialPort serialPort, out byte rev, out byte mpt)
        {
            rev = 0xff;
            mpt = 0xfe;
            // The check throws before any traffic is sent, and the exception is not logged here
            // first.
            if (!serialPort.IsOpen)
            {
                throw new CommMotorException(string.Format(CultureInfo.InvariantCulture,
                                                           "{0}: Port '{1}' is not open.",
                                                           MethodInfo.GetCurrentMethod().Name,
                                                           serialPort.PortName));
            }

            try
            {
                byte[] readBytes = null;
                int retry = 0;
                // With retry starting at 0, the pre-increment test ++retry < 3 allows at most two
                // sends. The loop stops as soon as any reply arrives.
                while (((++retry) < 3) && (readBytes == null))
                {
                    byte[] requestBytes = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV);
                    // The application setting decides the reply length. With
                    // TransparentModeEnabled on, the PROTOCOL_EASY_LINK length for the command is
                    // used; otherwise the PROTOCOL_TEST length is used.
                    int responseLength =
                        AppSettingsService.MiscellaneousSettings.TransparentModeEnabled
                            ? TestModeProtocol.GetExpectedLength(
                                TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV,
                                ProtocolID.PROTOCOL_EASY_LINK)
                            : TestModeProtocol.GetExpectedLength(
                                TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV, ProtocolID.PROTOCOL_TEST);
                    // Calls CommHelper directly so it can pass the computed length. The request's
                    // own first byte is the expected first byte of the reply, and 200 ms are
                    // allowed.
                    readBytes = CommHelper.SendRequest(_logger, serialPort, requestBytes, requestBytes[0],
                                                       responseLength, null, 200);
                }

                if (readBytes == null)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                                string.Format(CultureInfo.InvariantCulture, "{0}-no rsp",
                                              MethodInfo.GetCurrentMethod().Name));
                    SerialLogHelper.LogFalse(Resources.SerialLog_RequestControlRevFailure);
                    return false;
                }

                // A first byte of 0x21 is not accepted as a control-rev answer. When the third
                // byte is also 0x2D, the product is logged as not supporting the request. Both
                // cases return false without the failure entry written to the serial log at the
                // end.
                if (readBytes[0] == 0x21)
                {
                    if ((readBytes.Length > 2) && (readBytes[2] == 0x2D))
                    {
                        _logger.Info(LogTypes.Exception, Resources.LOGGING_MODULE_NAME,
                                     "Cannot determine the type of connected motor.  The connected motor does not support requests for motor product type.");
                    }
                    return false;
                }

                // The reply length selects the layout. A 5-byte reply carries only the revision at
                // index 2, so the type comes from DetermineMptfromRev. An 8-byte reply carries the
                // type in bytes 4 and 5 (the byte cast keeps only its low eight bits); a 9-byte
                // reply carries it in byte 4, with the revision in bytes 5 and 6.
                switch (readBytes.Length)
                {
                    case 5:
                        rev = readBytes[2];
                        _logger.Info(LogTypes.Debug, Resources.LOGGING_MODULE_NAME,
                                     "Rcvd a 5 byte response to the get MPT request.");
                        // DetermineMptfromRev yields Invalid for an unknown revision, and this
                        // path still returns true.
                        mpt = (byte) DetermineMptfromRev(rev);
                        return true;

                    case 8:
                    case 9:
                        rev = readBytes[2];
                        mpt = (byte) ((readBytes[4]) + (readBytes.Length == 8 ? readBytes[5]*255 : 0));
                        // A zero type field falls back to the revision table when the table knows
                        // the revision (for example revision 20); otherwise 0 is the motor's own
                        // type (MELVAVEL_5_0, Eon) and stays.
                        if (mpt == 0 && DetermineMptfromRev(rev) != ProductTypes.Invalid)
                        {
                            mpt = (byte) DetermineMptfromRev(rev);
                        }
                        return true;

                    // Any other length is logged and falls through to the shared failure logging
                    // below.
                    default:
                        _logger.Warn(LogTypes.Debug, Resources.LOGGING_MODULE_NAME,
                                     string.Format(CultureInfo.InvariantCulture,
                                                   "{0}-unexpected rsp len: {1}",
                                                   MethodInfo.GetCurrentMethod().Name,
                                                   readBytes.Length));
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Exception: ", e);
            }

            // Reached after an unexpected length or a caught exception. In both cases the outputs
            // keep their preset or partly parsed values.
            SerialLogHelper.LogFalse(Resources.SerialLog_RequestControlRevFailure);
            return false;
        }

        /// <summary>
        /// Uses the same request as GetMotorProductType, sent only once, but decodes the control
        /// type and both revision bytes. Outputs start at 0xff, so a field the reply does not
        /// supply keeps 0xff; a 5-byte reply, for example, leaves controlType at 0xff.
        /// </summary>
        public bool GetControlTypeAndvEEMapRev(ICommSerialPort serialPort, out byte controlType, out byte revL, out byte revH)
        {
            controlType = 0xff;
            revL = 0xff;
            revH = 0xff;
            if (!serialPort.IsOpen)
            {
                throw new CommMotorException(string.Format(CultureInfo.InvariantCulture,
                                                           "{0}: Port '{1}' is not open.",
                                                           MethodInfo.GetCurrentMethod().Name,
                                                           serialPort.PortName));
            }

            try
            {
                byte[] requestBytes = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV);
                int responseLength =
                    AppSettingsService.MiscellaneousSettings.TransparentModeEnabled
                        ? TestModeProtocol.GetExpectedLength(
                            TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV, ProtocolID.PROTOCOL_EASY_LINK)
                        : TestModeProtocol.GetExpectedLength(
                            TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV, ProtocolID.PROTOCOL_TEST);
                byte[] readBytes = CommHelper.SendRequest(_logger, serialPort, requestBytes, requestBytes[0],
                                                   responseLength, null, 200);

                if (readBytes == null)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                                string.Format(CultureInfo.InvariantCulture, "{0}-no rsp",
                                              MethodInfo.GetCurrentMethod().Name));
                    SerialLogHelper.LogFalse(Resources.SerialLog_RequestControlRevFailure);
                    return false;
                }

                // A 9-byte reply gives control type at index 3 and revision low and high at 5 and
                // 6. An 8-byte reply gives the revision at 2 and control type at 3, with the high
                // revision forced to 0. A 5-byte reply gives only the revision at 2.
                switch (readBytes.Length)
                {
                    case 9:
                        controlType = readBytes[3];
                        revL = readBytes[5];
                        revH = readBytes[6];
                        return true;

                    case 8:
                        revL = readBytes[2];
                        revH = 0;
                        controlType = readBytes[3];
                        return true;

                    case 5:
                        revL = readBytes[2];
                        revH = 0;
                        return true;

                    default:
                        _logger.Warn(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, string.Format("Could not obtain the vEE Rev from this product. Rsp len: {0}", readBytes.Length));
                        break;
                }

            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Exception: ", e);
            }

            SerialLogHelper.LogFalse(Resources.SerialLog_RequestControlRevFailure);
            return false;
        }

        /// <summary>
        /// Purges once and then makes up to two attempts. Each attempt passes expected length 0 to
        /// the wrapper, so the length is judged here: any reply of at least 10 bytes is accepted.
        /// </summary>
        public bool GetMotorFirmwareVersion(ICommSerialPort serialPort, out string fwVersion)
        {
            fwVersion = string.Empty;
            if (!serialPort.IsOpen)
            {
                throw new CommMotorException(string.Format(CultureInfo.CurrentCulture,
                                                           "{0}: Port '{1}' is not open.",
                                                           MethodInfo.GetCurrentMethod().Name,
                                                           serialPort.PortName));
            }

            try
            {
                serialPort.Purge(PurgeScope.ReadWrite);

                // retry-- > 0, starting from 2, gives two passes. A missing reply skips straight
                // to the next pass. A short reply is logged and then also moves on.
                int retry = 2;
                while (retry-- > 0)
                {
                    byte[] requestBuffer = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.READ_FIRMWARE_VERSION);
                    byte[] readBytes = SendRequest(serialPort, requestBuffer, requestBuffer[0], 0);
                    if (readBytes == null)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                                    string.Format(CultureInfo.InvariantCulture, "{0}-no rsp",
                                                  MethodInfo.GetCurrentMethod().Name));
                        continue;
                    }

                    if (readBytes.Length >= 10)
                    {
                        // Six ASCII characters from index 2 become the version, with a dot after
                        // the second and the fourth character. "010203" becomes "01.0203" and then
                        // "01.02.03". The second insert position, 5, already counts the first dot.
                        string tmp = System.Text.Encoding.ASCII.GetString(readBytes, 2, 6);
                        fwVersion = tmp.Insert(2, ".");
                        fwVersion = fwVersion.Insert(5, ".");
                        return true;
                    }

                    _logger.Warn(LogTypes.Debug, Resources.LOGGING_MODULE_NAME,
                                        string.Format(CultureInfo.InvariantCulture,
                                                      "{0}-unexpected rsp len: {1}",
                                                      MethodInfo.GetCurrentMethod().Name,
                                                      readBytes.Length));
                }
            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, e.Message, e);
            }

            // Reached after both passes fail or an exception is caught; fwVersion stays empty.
            SerialLogHelper.LogFalse(Resources.SerialLog_ReadFirmwareVersionFailure);
            return false;
        }

         /// <summary>
         /// Enters data-flash mode here but not test mode; MarkFactoryProgrammerInitialRead, by
         /// contrast, enters test mode first. Block B is erased inside WriteUserMemory before every
         /// write attempt. Data-flash mode is left afterwards whatever the write's outcome, while
         /// test mode stays active.
         /// </summary>
         public bool WriteMotorFlash(
            ICommManager commManager,
            ICommSerialPort serialPort,
            byte[] bytesToWrite,
            byte offsetLow,
            byte offsetHigh,
            short numBytesToWrite,
            ref string writeErrMessage,
             out WriteUserMemoryErrorCode writeUserMemoryErrorCode)
        {
            bool retValue = false;

            // If data-flash mode cannot be entered, the method returns WriteFail without sending
            // the exit command.
            if (!EnterDataFlashMode(ref serialPort))
            {
                writeUserMemoryErrorCode = WriteUserMemoryErrorCode.WriteFail;
                return false;
            }

            // The payload is a four-byte header (offset low, offset high, count low, count high)
            // followed by the data. For example, 300 bytes at offset 0x2800 gives 00 28 2C 01 and
            // then the 300 data bytes. bytesToWrite needs at least numBytesToWrite elements, or
            // the copy throws IndexOutOfRangeException outside any catch.
            byte[] commandData = new byte[numBytesToWrite + 4];
            commandData[0] = offsetLow;
            commandData[1] = offsetHigh;
            commandData[2] = Convert.ToByte(numBytesToWrite & 0xFF);
            commandData[3] = Convert.ToByte((numBytesToWrite >> 8) & 0xFF);

            // With a count of 0 the loop bound is -1 and nothing is copied, so only the header is
            // sent.
            for (short i = 0; i <= Convert.ToInt16(numBytesToWrite - 1); i++)
            {
                commandData[i + 4] = bytesToWrite[i];
            }

            // The reply window grows with frame size: 3 ms per payload byte plus 150. A 64-byte
            // write has a 68-byte payload and waits 68 × 3 + 150 = 354 ms.
            short rxDelay = Convert.ToInt16((commandData.Length * 3) + 150);
            if (WriteUserMemory(ref serialPort, commandData, true, rxDelay, out writeUserMemoryErrorCode))
            {
                retValue = true;
            }

            // Runs on both outcomes, so a failed write still ends with the exit command sent.
            // Passing false keeps test mode active.
            ExitDataFlashMode(false, ref serialPort);

            return retValue;
        }

        /// <summary>
        /// Writes exactly two bytes, passmarksData[0] and [1], at offSetHigh:offSetLow, with the
        /// high byte defaulting to 0x28, and does not erase first. The order is: test mode,
        /// data-flash mode (one retry after 500 ms), the write with a 400 ms reply window, then
        /// optionally leaving data-flash mode and test mode in that order.
        /// </summary>
        public bool MarkFactoryProgrammerInitialRead(
            ICommManager commManager,
            ICommSerialPort serialPort,
            byte[] passmarksData,
            ref string message,
            out WriteUserMemoryErrorCode writeUserMemoryErrorCode,
            byte offSetLow,
            bool exitFlashMode,
            bool exitTestMode,
            byte offSetHigh = 0x28)
        {
            // Starts as NoError, so a failed test-mode entry returns false with NoError.
            // EnterTestMode throws instead of returning when the port is closed.
            writeUserMemoryErrorCode = WriteUserMemoryErrorCode.NoError;

            if (!EnterTestMode(serialPort))
            {
                return false;
            }

            // After a first failed entry, message is set and a second entry is tried after 500 ms.
            // The method returns false either way. The code becomes WriteFail only when the second
            // try also fails; a successful second try leaves the motor in data-flash mode.
            if (!EnterDataFlashMode(ref serialPort))
            {
                message = "Flash Erase/Write Mode Not Active. Unable to Execute Write Command";
                Thread.Sleep(500);
                if (!EnterDataFlashMode(ref serialPort))
                {
                    writeUserMemoryErrorCode = WriteUserMemoryErrorCode.WriteFail;
                }
        
                return false;
            }

            // The header's count field is fixed at 2 (low 2, high 0), matching the two data bytes.
            // passmarksData therefore needs at least two elements.
            byte[] commandData = new byte[6];
            commandData[0] = Convert.ToByte(offSetLow);
            commandData[1] = offSetHigh;  
            commandData[2] = Convert.ToByte(2);  
            commandData[3] = Convert.ToByte(0);
            commandData[4] = passmarksData[0];  
            commandData[5] = passmarksData[1];

            // false for eraseDataFlashMemory means no block is erased before the write, unlike
            // WriteMotorFlash.
            if (WriteUserMemory(ref serialPort, commandData, false, Convert.ToInt16(400), out writeUserMemoryErrorCode))
            {
                if (exitFlashMode)
                {
                    ExitDataFlashMode(false, ref serialPort);
                }
                if (exitTestMode)
                {
                    ExitTestMode(serialPort);
                }
                return true;
            }

            // After a failed write, waits 500 ms and re-enters data-flash mode. The out code
            // becomes Success if that entry works and WriteFail if not, replacing what
            // WriteUserMemory reported. The method still returns false.
            Thread.Sleep(500);
            writeUserMemoryErrorCode = EnterDataFlashMode(ref serialPort) 
                ? WriteUserMemoryErrorCode.Success 
                : WriteUserMemoryErrorCode.WriteFail;

            // On this path message holds whatever the caller passed in, because only the early
            // entry-failure branch assigns it. It is logged only when non-empty.
            if (!String.IsNullOrEmpty(message))
            {
                SerialLogHelper.LogFalse(message);
                _logger.Log(LogTypes.Debug, LogLevels.Error, Resources.LOGGING_MODULE_NAME, message);
            }

            return false;
        }

        /// <summary>
        /// Up to three attempts. Success needs a reply of the PROTOCOL_TEST expected length whose
        /// first byte is 0x45. Each failed attempt waits 1200 ms and sends a stop command before
        /// the next one. The port is taken by ref but never reassigned here.
        /// </summary>
        public bool EnterDataFlashMode(ref ICommSerialPort serialPort)
        {
            int retry = 0;
            string errMessage = string.Empty;
            var requestBuffer = new byte[2];
            while (retry < 3)
            {
                requestBuffer[0] = 0xb9;
                requestBuffer[1] = 0x0a;

                byte[] enterWriteMode = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE, requestBuffer);
                var expectedLength = TestModeProtocol.GetExpectedLength(
                    TestModeProtocol.MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE, ProtocolID.PROTOCOL_TEST);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE], enterWriteMode, expectedLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE));
                var readBytes = SendRequest(serialPort, enterWriteMode, enterWriteMode[0], expectedLength);
                if (readBytes == null)
                {
                    // The debug-log warning is written only on the third attempt (retry 2).
                    // errMessage is set on every failure and logged once after the loop.
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EnterDataFlashModeFailure);
                    }
                    errMessage = Resources.Msg_EnterDataFlashModeFailure;
                }
                else if (expectedLength != readBytes.Length || readBytes[0] != 0x45)
                {
                    // A reply with the wrong length or first byte is written to the serial log on
                    // every attempt; a missing reply is not.
                    SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_ResponseError, readBytes, readBytes.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE));
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EnterDataFlashModeFailure);
                    }
                    errMessage = Resources.Msg_EnterDataFlashModeFailure;
                }
                else
                {
                    SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.ENTER_VEE_ERASE_WRITE_MODE));
                    return true;
                }

                // DoStopMotor is called directly, not through MotorRunner, so no baud change or
                // exception capture happens for this stop.
                Thread.Sleep(1200);
                DoStopMotor(serialPort);
                retry++;
            }

            // Every exit from the loop without success has set errMessage, so this runs whenever
            // all three attempts fail.
            if (!String.IsNullOrEmpty(errMessage))
            {
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, errMessage);
                SerialLogHelper.LogFalse(errMessage);
            }
            return false;
        }

        /// <summary>
        /// Erasing takes two stages. First comes an immediate reply of the expected length starting
        /// 0x65. Then a separate acknowledgement of up to five bytes is read straight from the port
        /// and checked by checksum and length. Any block value other than B erases block A. Up to
        /// three attempts.
        /// </summary>
        public bool EraseDataFlashMemory(DataMemoryBlock block, bool exitFlashMode, bool exitTestMode, ICommSerialPort serialPort)
        {
            int retry = 0;
            string errMessage = string.Empty;
            var requestBuffer = new byte[1];
            while (retry < 3)
            {
                if (block == DataMemoryBlock.B)
                {
                    // The block letter is sent as its ASCII code: 'A' is 65 and 'B' is 66.
                    requestBuffer[0] = Convert.ToByte('B');
                }
                else
                {
                    requestBuffer[0] = Convert.ToByte('A');
                }

                byte[] erase = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK, requestBuffer);
                var expectedLength = TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK, ProtocolID.PROTOCOL_TEST);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK], erase, expectedLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK));
                byte[] readBytes = SendRequest(serialPort, erase, erase[0], expectedLength);
                if (readBytes == null)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EraseDataFlashFailure);
                    }
                    errMessage = Resources.Msg_EraseDataFlashFailure;
                }
                else if ((expectedLength != readBytes.Length) || (readBytes[0] != 0x65))
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EraseDataFlashFailure);
                    }
                    errMessage = Resources.Msg_EraseDataFlashFailure;
                }
                else
                {
                    var ackBytes = new byte[5];
                    // Reads the acknowledgement with a 9000 ms window, far longer than the
                    // wrapper's 200 ms default. The result is the number of bytes actually read.
                    int rcvdAckBytes = serialPort.Read(ackBytes, 5, 0x21, 9000);

                    //Erase command Acknowledge received when rcvdBytes is more than 2 bytes
                    if (rcvdAckBytes > 2)
                    {
                        //Check Checksum
                        byte checksumLB = 0, checksumHB = 0;
                        // Passes rcvdAckBytes - 3 as the checksum extent and expects the low byte
                        // second-to-last and the high byte last. For a 5-byte acknowledgement that
                        // means extent 2, low byte at index 3 and high byte at index 4.
                        IntegrityVerification.ComputeChecksum(ackBytes, rcvdAckBytes - 3, ref checksumLB, ref checksumHB);
                        // A mismatch leaves errMessage as it was and moves on to the next attempt.
                        // The bytes received are logged only on the last attempt.
                        if ((ackBytes[rcvdAckBytes - 1] != checksumHB) || (ackBytes[rcvdAckBytes - 2] != checksumLB))
                        {
                            if (retry == 2)
                            {
                                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EraseDataFlashFailure);
                                SerialLogHelper.Log(SerialLogType.DataReceived, "Response: (Checksum Error):", ackBytes, rcvdAckBytes, TestModeProtocol.GetCommandLogType(MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK));
                            }
                            
                        }
                        else
                        {
                            // Once the checksum matches, the acknowledgement must be exactly five
                            // bytes long, and readBytes, the first reply, must still start with
                            // 0x65.
                            if ((rcvdAckBytes != 5) || (readBytes[0] != 0x65))
                            {
                                if (retry == 2)
                                {
                                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_EraseDataFlashFailure);
                                }
                                errMessage = Resources.Msg_EraseDataFlashFailure;
                            }
                            else
                            {
                                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, ackBytes, rcvdAckBytes, TestModeProtocol.GetCommandLogType(MotorTestCommand.ERASE_FLASH_MEMORY_BLOCK));
                                // Leaves flash mode before test mode. ExitDataFlashMode also
                                // receives the exitTestMode flag.
                                if (exitFlashMode)
                                {
                                    ExitDataFlashMode(exitTestMode, ref serialPort);
                                }

                                if (exitTestMode)
                                {
                                    ExitTestMode(serialPort);
                                }
                                return true;
                            }
                        }
                    }
                }
                // Acknowledgements of two bytes or fewer skip every check and simply count as a
                // failed attempt.
                retry++;
            }

            if (!String.IsNullOrEmpty(errMessage))
            {
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, errMessage);
                SerialLogHelper.LogFalse(errMessage);
            }

            return false;
        }

        /// <summary>
        /// Up to three attempts to get a reply of the expected length that starts with 0x78. The
        /// frame is built once and resent unchanged. The method returns nothing, so callers cannot
        /// tell whether the exit worked; failures are logged only on the last attempt.
        /// </summary>
        public void ExitDataFlashMode(bool exitTestMode, ref ICommSerialPort serialPort)
        {
            int retry = 0;
            var expectedLength = TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE, ProtocolID.PROTOCOL_TEST);
            byte[] exitFlash = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE);

            while (retry < 3)
            {
                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE], exitFlash, expectedLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE));
                byte[] readBytes = SendRequest(serialPort, exitFlash, exitFlash[0], expectedLength);
                if (readBytes == null)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_ExitDataFlashFailure);
                        SerialLogHelper.LogFalse("Exit Data Flash Mode Failure - Attempt " + retry + " of " + 3);
                    }
                }
                else if ((expectedLength != readBytes.Length) || (readBytes[0] != 0x78))
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_ExitDataFlashFailure);
                        SerialLogHelper.LogFalse("Exit Data Flash Mode Failure - Attempt " + retry + " of " + 3);
                    }
                }
                else
                {
                    SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, expectedLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.EXIT_DATA_FLASH_MEMORY_MODE));
                    // Test mode is left only after the flash-mode exit is confirmed. If all three
                    // attempts fail, ExitTestMode is not called even when it was requested.
                    if (exitTestMode)
                    {
                        ExitTestMode(serialPort);
                    }
                    return;
                }
                retry++;
            }
        }

        public bool DisableTestModeFlag(ICommSerialPort serialPort)
        {
            // Sends the disable request with a single data byte of 0. True when the reply's first
            // byte echoes the request's.
            return MotorRunner(serialPort, DoDisableTestModeFlag, serialPort);
        }

        public bool SetMotorRotation(ICommSerialPort serialPort, RotationDirection direction)
        {
            // The enum value is cast to a byte and sent as the only data byte; see
            // DoSetMotorRotation.
            return MotorRunner(serialPort, DoSetMotorRotation, serialPort, direction);
        }

        public bool SetCutbackSpeed(ICommSerialPort serialPort, double speed)
        {
            // Writes RAM byte 0x06 through DoSetCutbackSpeed, which scales the value by
            // SPEED_FACTOR and 256.
            return MotorRunner(serialPort, DoSetCutbackSpeed, serialPort, speed);
        }

        public bool SetCutbackSlope(ICommSerialPort serialPort, double slope)
        {
            // Writes RAM byte 0x07 through DoSetCutbackSlope, which scales the value by 20.
            return MotorRunner(serialPort, DoSetCutbackSlope, serialPort, slope);
        }

        /// <summary>
        /// Returns 65535 for no reply and 65534 for a reply with the wrong first byte. It returns
        /// 0, which is default(ushort), when MotorRunner catches an exception.
        /// </summary>
        public ushort GetSpeed(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoGetSpeed, serialPort);
        }

        /// <summary>
        /// Uses the wrapper's default 200 ms reply window for each of up to three start requests.
        /// </summary>
        public bool RunAtTorque(ICommSerialPort serialPort, float torquePercentage)
        {
            return MotorRunner(serialPort, DoRunAtTorque, serialPort, torquePercentage);
        }

        /// <summary>
        /// msToWait becomes the reply window; 0 falls back to the wrapper's default.
        /// </summary>
        public bool RunAtTorque(ICommSerialPort serialPort, float torquePercentage, int msToWait)
        {
            return MotorRunner(serialPort, DoRunAtTorque, serialPort, torquePercentage, msToWait);
        }


        public bool StopMotor(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoStopMotor, serialPort);
        }

        /// <summary>
        /// Sends the copy request through DoCopyvSEETovEENFC with a 1000 ms reply window.
        /// </summary>
        public bool CopyvEETosEENfc(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoCopyvSEETovEENFC, serialPort);
        }

        public bool EnterOptoTestMode(ICommSerialPort serialPort)
        {
            return MotorRunner(serialPort, DoEnterOptoTestMode, serialPort);
        }

        /// <summary>
        /// results needs at least three elements and is filled only on success.
        /// </summary>
        public bool RequestOptoTestResults(ICommSerialPort serialPort, byte[] results)
        {
            return MotorRunner(serialPort, DoRequestOptoTestResults, serialPort, results);
        }

        /// <summary>
        /// Runs outside MotorRunner, so there is no open-port check, no baud change and no
        /// exception capture; exceptions reach the caller. One attempt with a three-way result.
        /// Inconclusive means no reply, or a reply with the wrong length or first byte. Fail means
        /// byte 3 is 0x3F. Pass covers everything else.
        /// </summary>
        public CommManagerCode RequestMotorMemoryChecksumVerification(ICommSerialPort serialPort, MemorySectionNumber memorySection)
        {
            var requestBuffer = new byte[1];
            // Convert.ToByte goes through the enum's IConvertible value, so a section number above
            // 255 throws OverflowException.
            requestBuffer[0] = Convert.ToByte(memorySection);
            int expectedLength = TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION, ProtocolID.PROTOCOL_TEST);

            serialPort.Purge(PurgeScope.ReadWrite);
            byte[] request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION, requestBuffer);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION));
            // Passes 0xFF and 0 as the expected first byte and length, which are the wrapper's own
            // defaults. The length and first-byte checks below do the validation.
            var readBytes = SendRequest(serialPort, request, 0xFF, 0);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION));

            if (readBytes == null)
            {
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                            String.Format("Could not verify checksum in section {0}.", memorySection));
                return CommManagerCode.MotorVEEChecksumInconclusive;
            }

            if ((readBytes.Length != expectedLength) || (Convert.ToInt16(readBytes[0]) != Convert.ToInt16(TestModeProtocol.MotorTestCommand.REQUEST_VEE_CHECKSUM_VERIFICATION)))
            {
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                            String.Format("Could not verify checksum in section {0}.", memorySection));
                return CommManagerCode.MotorVEEChecksumInconclusive;
            }

            // Length > 4 guards the read at index 3.
            if (readBytes.Length > 4 && readBytes[3] == 0x3F)
            {
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "The motor vEE checksum verification failed for section " + memorySection);
                return CommManagerCode.MotorVEEChecksumFail;
            }

            return CommManagerCode.MotorVEEChecksumPass;
        }

        /// <summary>
        /// The defaults read 640 bytes from offset 0x2800 (high 0x28, low 0). Up to three identical
        /// attempts. A reply must be the command's base length plus the requested count and must
        /// start with the command code. Runs outside MotorRunner, so port state and baud are left
        /// as the caller set them.
        /// </summary>
        public bool ReadUserMemory(ICommSerialPort serialPort, out byte[] readBytes, out short readBytesLength, byte offSetLow = 0, byte offSetHigh = 0x28, short numBytesToWrite = 640)
        {
            short retry = 0;
            byte myOffsetLowByte = offSetLow;
            byte myOffsetHighByte = offSetHigh;
            short myBytesToWrite = numBytesToWrite;
            while (retry < 3)
            {
                // The expected length is the fixed length for READ_DATA_FLASH_MEMORY plus the
                // requested count. If the fixed part is N, a 640-byte read expects N + 640 bytes.
                short expectedLength = Convert.ToInt16(TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.READ_DATA_FLASH_MEMORY, ProtocolID.PROTOCOL_TEST) + myBytesToWrite);

                // Header layout is offset low, offset high, count low, count high. The default 640
                // is sent as 0x80, 0x02.
                byte[] requestBuffer = new byte[] { myOffsetLowByte, myOffsetHighByte, Convert.ToByte(myBytesToWrite & 0xFF), Convert.ToByte((myBytesToWrite >> 8) & 0xFF) };

                byte[] request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.READ_DATA_FLASH_MEMORY, requestBuffer);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.READ_DATA_FLASH_MEMORY], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.READ_DATA_FLASH_MEMORY));
                var rcvdBytes = SendRequest(serialPort, request, request[0], expectedLength);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, rcvdBytes, rcvdBytes != null ? rcvdBytes.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.READ_DATA_FLASH_MEMORY));

                if (rcvdBytes == null)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                               "'" + MethodInfo.GetCurrentMethod().Name + "' - no response");
                }
                else if (rcvdBytes.Length == 2)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                               "'" + MethodInfo.GetCurrentMethod().Name + "' failure");
                }
                else if ((rcvdBytes.Length != expectedLength) || (Convert.ToInt16(rcvdBytes[0]) != Convert.ToInt16(TestModeProtocol.MotorTestCommand.READ_DATA_FLASH_MEMORY)))
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME,
                               "'" + MethodInfo.GetCurrentMethod().Name + "' failure");
                }
                else
                {
                    // Data starts after a six-byte header. The returned array holds everything
                    // from index 6, which is rcvdBytes.Length - 6 bytes, while readBytesLength
                    // reports the requested count.
                    readBytes = new byte[rcvdBytes.Length - 6];
                    Array.Copy(rcvdBytes, 6, readBytes, 0, rcvdBytes.Length - 6);
                    readBytesLength = myBytesToWrite;
                    return true;
                }

                retry++;
            }
            // All three attempts failed, so both outputs are cleared.
            readBytes = null;
            readBytesLength = 0;
            return false;
        }

        /// <summary>
        /// Reads the firmware version first and returns it with the data. That read's own success
        /// is not checked, so firmwareVersion can be empty on a true return. A reply starting 0x21
        /// with 0x2D at index 2 ends the method at once with a not-supported message. Other bad
        /// replies are retried, up to three attempts.
        /// </summary>
        public bool ReadSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToReadWrite, out byte[] readBytes, out string firmwareVersion, out short startingCount, ref string errorMessage)
        {
            serialPort.Purge(PurgeScope.ReadWrite);

            var commandData = new byte[4];

            string fwVersion;
            // GetMotorFirmwareVersion throws CommMotorException if the port is closed. This call
            // is the first point where port state is checked.
            GetMotorFirmwareVersion(serialPort, out fwVersion);

            int retry;
            // The 16-bit start offset: high 0x28 and low 0x10 give 0x2810 = 10256. Because the
            // result is cast to short, offsets from 0x8000 up become negative; 0x8000 gives
            // -32768.
            startingCount = (short)((Convert.ToInt16(offsetHigh) << 8) + Convert.ToInt16(offsetLow));
            for (retry = 0; retry < 3; retry++)
            {
                commandData[1] = offsetHigh;
                commandData[0] = offsetLow;
                commandData[2] = Convert.ToByte(bytesToReadWrite & 0xFF);
                commandData[3] = Convert.ToByte((bytesToReadWrite >> 8) & 0xFF);

                var expectedLength = Convert.ToInt16(TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, ProtocolID.PROTOCOL_TEST) + bytesToReadWrite);
                var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, commandData);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY));
                byte[] response = SendRequest(serialPort, request, request[0], expectedLength);

                if (response == null)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_ReadSecondaryUserMemoryFailure);
                    }
                    errorMessage = Resources.Msg_ReadSecondaryUserMemoryFailure;
                    continue;
                }

                var responseLength = Convert.ToInt16(response.Length);
                var responseBytes = response;

                // responseLength >= 5 guards the index-2 read. This test comes before the length
                // check, so a reply of this form is recognised even though its length differs from
                // the data reply.
                if (responseLength >= 5 && responseBytes[0] == 0x21 && responseBytes[2] == 0x2D)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.read_secondary_user_memory_failure.ToString());
                    errorMessage = "Connected product does not support BlakBox diagnostics";
                    firmwareVersion = null;
                    readBytes = null;
                    return false;
                }
                // A data reply must be exactly the expected length and start with 0x4D.
                if (responseLength != expectedLength || responseBytes[0] != 0x4D)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.read_secondary_user_memory_failure.ToString());
                    }
                    errorMessage = "Read Secondary User Memory Failure.";
                    continue;
                }

                // Copies bytesToReadWrite bytes starting after the six-byte header.
                readBytes = new byte[bytesToReadWrite];
                for (int i = 0; i <= Convert.ToInt16(bytesToReadWrite - 1); i++)
                {
                    readBytes[i] = responseBytes[i + 6];
                }

                firmwareVersion = fwVersion;

                return true;
            }

            // Both outputs are cleared on failure. The last message set is written to both logs
            // when it is non-empty.
            if (string.IsNullOrEmpty(errorMessage))
            {
                firmwareVersion = null;
                readBytes = null;
                return false;
            }

            SerialLogHelper.LogFalse(errorMessage);
            _logger.Log(LogTypes.Debug, LogLevels.Error, Resources.LOGGING_MODULE_NAME, errorMessage);
            
            firmwareVersion = null;
            readBytes = null;
            
            return false;
        }

        /// <summary>
        /// Same exchange as the longer overload, but with no firmware read and no messages.
        /// readBytes stays null on every failure, and a 0x21/0x2D reply returns false at once.
        /// </summary>
        public bool ReadSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToRead, out byte[] readBytes)
        {
            serialPort.Purge(PurgeScope.ReadWrite);

            readBytes = null;
            var commandData = new byte[4];
            for (int retry = 0; retry < 3; retry++)
            {
                commandData[1] = offsetHigh;
                commandData[0] = offsetLow;
                commandData[2] = Convert.ToByte(bytesToRead & 0xFF);
                commandData[3] = Convert.ToByte((bytesToRead >> 8) & 0xFF);

                var expectedLength = Convert.ToInt16(TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, ProtocolID.PROTOCOL_TEST) + bytesToRead);
                var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY, commandData);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.READ_SECONDARY_DATA_FLASH_MEMORY));
                var response = SendRequest(serialPort, request, request[0], expectedLength);

                if (response == null)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_ReadSecondaryUserMemoryFailure);
                    }
                    continue;
                }

                var responseLength = Convert.ToInt16(response.Length);
                var responseBytes = response;

                if (responseLength >= 5 && responseBytes[0] == 0x21 && responseBytes[2] == 0x2D)
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.read_secondary_user_memory_failure.ToString());
                    return false;
                }
                if (responseLength != expectedLength || responseBytes[0] != 0x4D)
                {
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.read_secondary_user_memory_failure.ToString());
                    }
                    continue;
                }

                readBytes = new byte[bytesToRead];
                // The data follows the six-byte header, as in the other read methods.
                Array.Copy(responseBytes, 6, readBytes, 0, bytesToRead);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes to the secondary data-flash area with no erase step and no mode change. The
        /// completion frame may arrive inside the first reply or as a separate frame read straight
        /// from the port. Up to three attempts, resending the same payload each time.
        /// </summary>
        public bool WriteSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToReadWrite, byte[] writeBytes)
        {
            string errorMsg = string.Empty;
            var retry = 0;
            // The reply window grows with size: 2.08 ms per byte plus 300. For 100 bytes that is
            // 208 + 300 = 508 ms. Convert.ToInt16 of a double rounds to the nearest whole number.
            var rxDelay = Convert.ToInt16((bytesToReadWrite * 2.08) + 300);
            var commandData = new byte[bytesToReadWrite + 4];
            commandData[0] = offsetLow;
            commandData[1] = offsetHigh;
            commandData[2] = (byte) (bytesToReadWrite & 0xFF);
            commandData[3] = (byte) ((bytesToReadWrite >> 8) & 0xFF);
            // writeBytes needs at least bytesToReadWrite elements, or Array.Copy throws
            // ArgumentException before any traffic is sent.
            Array.Copy(writeBytes, 0, commandData, 4, bytesToReadWrite);

            for (; retry < 3; retry++)
            {
                var expectedLength = Convert.ToInt16(TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY, ProtocolID.PROTOCOL_TEST));
                var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY, commandData);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY));
                byte[] response = SendRequest(serialPort, request, request[0], expectedLength, null, rxDelay);

                if (response == null)
                {
                    errorMsg = "Write Secondary Data Flash Failure - Sending Command";
                    
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.write_secondary_user_memory_failure.ToString());
                    }
                    continue;
                }

                var responseLength = response.Length;
                var responseBytes = response;

                // The first reply must be at least expectedLength bytes and start with 0x4E.
                // Longer replies pass this check because they may already carry the completion.
                if (responseLength < expectedLength || responseBytes[0] != 0x4E)
                {
                    errorMsg = "Write Secondary Data Flash Failure - Preamble Validation";

                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.write_secondary_user_memory_failure.ToString());
                    }
                    continue;
                }

                // An 8-byte first reply is accepted in two forms. With 0x4E at index 0 and at
                // index 4, up to four more bytes are read and discarded before returning true.
                // With 0x08 at index 1, true is returned directly. Any other 8-byte reply falls
                // through to the general checks.
                if (responseLength == 8)
                {
                    if (responseBytes[0] == 0x4E && responseBytes[4] == 0x4E)
                    {
                        responseBytes = new byte[4];
                        serialPort.Read(responseBytes, responseBytes.Length, 0x21, rxDelay);
                        return true;
                    }
                    if (responseBytes[0] == 0x4E && responseBytes[1] == 0x08)
                    {
                        return true;
                    }
                }

                // If the first reply does not already include the completion, up to eight more
                // bytes are read with the same window. From here on, responseBytes and
                // responseLength describe only that new read.
                if (responseLength < (expectedLength + 8))
                {
                    responseBytes = new byte[8];
                    responseLength = (short)serialPort.Read(responseBytes, responseBytes.Length, 0x21, rxDelay);
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, string.Format("read '{0}' bytes", responseLength));
                }

                // The completion must be exactly 8 bytes or expectedLength + 8 bytes and must
                // start with 0x4E. Fewer than 8 bytes is reported as no or invalid completion.
                if (responseLength < 8)
                {
                    errorMsg = "Write Secondary Data Flash Failure - No/Invalid Write Completed Response";

                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.write_secondary_user_memory_failure.ToString());
                        SerialLogHelper.Log(SerialLogType.DataReceived, "Write_Complete_Failure:", responseBytes, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY));
                    }
                }
                else if ((responseLength != 8 && responseLength != expectedLength + 8) || responseBytes[0] != 0x4E)
                {
                    errorMsg = "Write Secondary Data Flash Failure - Write Completed Response Error";
                    
                    if (retry == 2)
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, ComErr.write_secondary_user_memory_failure.ToString());
                        SerialLogHelper.Log(SerialLogType.DataReceived, "Write_Complete_Failure:", responseBytes, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY));
                    }
                }
                else
                {
                    SerialLogHelper.Log(SerialLogType.ResultSuccess, "Write_Complete_Successfully:", responseBytes, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_SECONDARY_FLASH_MEMORY));

                    return true;
                }
            }

            // Every failed attempt sets errorMsg, so after three failures it is logged once to
            // both logs.
            if (string.IsNullOrEmpty(errorMsg))
            {
                return false;
            }

            SerialLogHelper.LogFalse(errorMsg);
            _logger.Log(LogTypes.Debug, LogLevels.Error, Resources.LOGGING_MODULE_NAME, errorMsg);
            return false;
        }

        /// <summary>
        /// Returns false only when no reply arrives. A reply with the wrong length or first byte is
        /// treated as the command being unsupported: both outputs become 0 and the result is true.
        /// Otherwise the map type comes from byte 3 and the second output from byte 4.
        /// </summary>
        public bool RequestMemoryMapType(ICommSerialPort serialPort, ref int intMemoryMapType, ref byte bytBlakBoxType)
        {
            var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.REQUEST_BOOTLOADER_TYPE);

            var expectedRxLength = TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.REQUEST_BOOTLOADER_TYPE, ProtocolID.PROTOCOL_TEST);

            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.REQUEST_BOOTLOADER_TYPE], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_BOOTLOADER_TYPE));
            var rxBytes = SendRequest(serialPort, request, request[0]);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, rxBytes, rxBytes != null ? rxBytes.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_BOOTLOADER_TYPE));

            // Firmware doesn't return a response, we will assume that is response is invalid
            if (rxBytes == null)
            {
                
                return false;
            }

            // Firmware doesn't support this command
            if ((rxBytes.Length != expectedRxLength) || (Convert.ToInt16(rxBytes[0]) != Convert.ToInt16(TestModeProtocol.MotorTestCommand.REQUEST_BOOTLOADER_TYPE)))
            {
                intMemoryMapType = 0;
                bytBlakBoxType = 0;
            }
            else
            {
                intMemoryMapType = rxBytes[3];
                bytBlakBoxType = rxBytes[4];
            }

            return true;
        }

        /// <summary>
        /// Sends one request with the wrapper's defaults and lets the reply length pick the
        /// decoding. Lengths 6, 7 and anything above 9 change nothing, so mpt keeps the caller's
        /// incoming value and that value alone decides the result. Test mode is left afterwards
        /// when requested, whatever the outcome.
        /// </summary>
        public bool DetermineMpt(ICommSerialPort serialPort, ref int? mpt, ref short rev, ref short type, bool exitTestMode)
        {
            serialPort.ClearErrors();

            // 'request motor control rev' command
            var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.REQUEST_CONTROL_REV);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.REQUEST_CONTROL_REV], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_CONTROL_REV));
            byte[] response = SendRequest(serialPort, request);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_CONTROL_REV));
            // Cases in order: no reply gives null. A first byte of 0x21 gives 7 whatever the
            // length. Under 5 bytes gives null. A 5-byte reply makes mpt the revision, with type
            // -1. An 8-byte reply takes mpt from bytes 4 and 5 low byte first (0x2C, 0x01 gives
            // 300), or the revision if that is zero. A 9-byte reply takes mpt from byte 4 alone.
            if (response == null || response.Length == 0)
            {
                mpt = null;
            }
            else if (response[0] == 0x21)
            {
                mpt = 7;
            }
            else if (response.Length < 5)
            {
                mpt = null;
            }
            else if (response.Length == 5)
            {
                rev = response[2];
                type = -1;
                mpt = rev;
            }
            else if (response.Length == 8)
            {
                rev = response[2];
                type = response[3];
                var rspMpt = response[4] + (response[5] * 256);
                mpt = rspMpt;
                
                if(mpt == 0x00)
                    mpt = rev;
            }
            else if (response.Length == 9)
            {
                rev = response[2];
                type = response[3];
                mpt = response[4];
            }

            if (exitTestMode)
            {
                ExitTestMode(serialPort);
            }

            // Success depends only on mpt having a value after decoding. Otherwise a warning is
            // logged and LogFalse's result is returned.
            if (mpt.HasValue)
            {
                return true;
            }

            _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_DetermineMPTError);

            return SerialLogHelper.LogFalse("Determine MPT Failure: Unsupported MPT Value returned");
        }

        /// <summary>
        /// Forces the motor to reload the RAM variables to their default values from EEPROM.
        /// </summary>
        public bool RefreshRAMFromvEE(ICommSerialPort serialPort)
        {
            // At most two attempts. Success is judged only by a 4-byte reply, with no first-byte
            // check. Runs outside MotorRunner, so there is no baud change or exception capture.
            var commandCode = TestModeProtocol.MotorTestCommand.REFRESH_RAM;
            var request = TestModeProtocol.BuildX13Message(commandCode);
            byte[] readBytes = SendRequest(serialPort, request);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            if (readBytes == null || readBytes.Length != 4)
            {
                readBytes = SendRequest(serialPort, request);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            }

            if (readBytes == null || readBytes.Length != 4)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The value is read high byte first from bytes 3 and 4 of a 7-byte reply, so 0x01, 0xF4
        /// gives 500. WriteRamWord sends its value low byte first. Two attempts at most, with no
        /// first-byte check. Failure returns (false, 0).
        /// </summary>
        public Tuple<bool, ushort> ReadRamWord(ICommSerialPort serialPort, byte blockID)
        {
            var commandCode = TestModeProtocol.MotorTestCommand.REQUEST_RAM_WORD;
            var request = TestModeProtocol.BuildX13Message(commandCode, new[] { blockID });
            var readBytes = SendRequest(serialPort, request);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            if (readBytes == null || readBytes.Length != 7)
            {
                readBytes = SendRequest(serialPort, request);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            }

            if (readBytes == null || readBytes.Length != 7)
            {
                return new Tuple<bool, ushort>(false, 0);
            }
            return new Tuple<bool, ushort>(true, (ushort)((readBytes[3] << 8) | readBytes[4]));
        }

        public bool WriteRamWord(ICommSerialPort serialPort, byte blockID, ushort value)
        {
            // Sent low byte first after the block id, so 500 goes out as blockID, 0xF4, 0x01.
            // Success needs only a 7-byte reply on one of two attempts.
            var lb = (byte)(value & 0xFF);
            var hb = (byte)((value >> 8) & 0xFF);
            var commandCode = TestModeProtocol.MotorTestCommand.SET_RAM_WORD;
            var request = TestModeProtocol.BuildX13Message(commandCode, new[] { blockID, lb, hb });
            var readBytes = SendRequest(serialPort, request);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            if (readBytes == null || readBytes.Length != 7)
            {
                readBytes = SendRequest(serialPort, request);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            }

            if (readBytes == null || readBytes.Length != 7)
            {
                return false;
            }

            return true;
        }

        public bool WriteRamLongWord(ICommSerialPort serialPort, byte blockID, float value)
        {
            var commandCode = TestModeProtocol.MotorTestCommand.SET_RAM_LONGWORD;   
            // BitConverter gives the float's four bytes in machine order, little-endian on the
            // usual .NET Framework platforms, so 1.0f becomes 00 00 80 3F. Any reply of 9 or more
            // bytes counts as success.
            var floatbytes = BitConverter.GetBytes(value);
            var request = TestModeProtocol.BuildX13Message(commandCode, new[] { 
                    blockID, floatbytes[0], floatbytes[1], floatbytes[2], floatbytes[3] 
                });
            var readBytes = SendRequest(serialPort, request);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            if (readBytes == null || readBytes.Length < 9)
            {
                readBytes = SendRequest(serialPort, request);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, readBytes, readBytes != null ? readBytes.Length : 0, TestModeProtocol.GetCommandLogType(commandCode));
            }

            if (readBytes == null || readBytes.Length < 9)
            {
                return false;
            }

            return true;
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// CallerMemberName fills caller with the public method's name, so a closed-port message
        /// names the method, for example StopMotor. That exception is thrown before the try, so it
        /// always reaches the caller. Before every command body the port is set to 4800 baud and
        /// both buffers are purged. Exceptions from the body are logged and become default(T1):
        /// false for bool and 0 for ushort.
        /// </summary>
        internal static T1 MotorRunner<T1, T2>(ICommSerialPort serialPort, Func<T2, T1> func, T2 arg, [CallerMemberName] string caller = null)
        {
            if (!serialPort.IsOpen)
            {
                string errMessage = string.Format(CultureInfo.CurrentCulture, "{0}: Port '{1}' is not open.", caller, serialPort.PortName);
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, errMessage);
                throw new CommMotorException(errMessage);
            }

            try
            {
                SetPortBaud(serialPort);
                serialPort.Purge(PurgeScope.ReadWrite);
                return func(arg);
            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Exception: ", e);
            }

            return default(T1);
        }

        /// <summary>
        /// Two-argument form of the runner above, with the same open-port check, baud setting,
        /// purge and exception handling.
        /// </summary>
        internal static T1 MotorRunner<T1, T2, T3>(ICommSerialPort serialPort, Func<T2, T3, T1> func, T2 arg1, T3 arg2, [CallerMemberName] string caller = null)
        {
            if (!serialPort.IsOpen)
            {
                string errMessage = string.Format(CultureInfo.CurrentCulture, "{0}: Port '{1}' is not open.", caller, serialPort.PortName);
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, errMessage);
                throw new CommMotorException(errMessage);
            }

            try
            {
                SetPortBaud(serialPort);
                serialPort.Purge(PurgeScope.ReadWrite);
                return func(arg1, arg2);
            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Exception: ", e);
            }

            return default(T1);
        }

        /// <summary>
        /// Three-argument form, used by the RunAtTorque overload that takes a reply window. Its
        /// behaviour matches the other runners.
        /// </summary>
        internal static T1 MotorRunner<T1, T2, T3, T4>(ICommSerialPort serialPort, Func<T2, T3, T4, T1> func, T2 arg1, T3 arg2, T4 arg3, [CallerMemberName] string caller = null)
        {
            if (!serialPort.IsOpen)
            {
                string errMessage = string.Format(CultureInfo.CurrentCulture, "{0}: Port '{1}' is not open.", caller, serialPort.PortName);
                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, errMessage);
                throw new CommMotorException(errMessage);
            }

            try
            {
                SetPortBaud(serialPort);
                serialPort.Purge(PurgeScope.ReadWrite);
                return func(arg1, arg2, arg3);
            }
            catch (Exception e)
            {
                _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Exception: ", e);
            }

            return default(T1);
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Alternates two entry request forms, method A on odd attempts and method B on even ones.
        /// Each attempt purges, sends, then reads up to eight bytes within 500 ms. Three reply
        /// forms count as success, and customBehavior runs on the port before true is returned.
        /// </summary>
        private bool DoTestMode(ICommSerialPort serialPort, Action<ICommSerialPort> customBehavior = null, int maxTries = 3)
        {
            byte[] method_A = TestModeProtocol.BuildEnterTestModeRequestMethodA();
            byte[] method_B = TestModeProtocol.BuildEnterTestModeRequestMethodB();

            int retries = 0;

            // With maxTries 3 the attempts are 1, 2 and 3, using A, B, A. With maxTries 1 only
            // method A is sent.
            while (retries++ < maxTries)
            {
                serialPort.Purge(PurgeScope.ReadWrite);

                var txBytes = retries%2 == 1 ? method_A : method_B;
                SerialLogHelper.Log(SerialLogType.DataTransmitted,
                                        retries > 1
                                            ? Resources.SerialLog_ReEnterTestMode
                                            : Resources.SerialLog_EnterTestMode, txBytes, txBytes.Length);

                _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "TX: " + txBytes.ToCommaSeparatedHexString(txBytes.Length), null);
                serialPort.Write(txBytes, txBytes.Length);
                // A fresh zeroed buffer on each attempt means the byte-pattern checks below cannot
                // match leftovers from an earlier attempt. Positions that were not read stay 0.
                var rxBytes = new byte[8];
                int bytesRead = serialPort.Read(rxBytes, rxBytes.Length, 0x21, 500);
                _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "RX: " + rxBytes.ToCommaSeparatedHexString(bytesRead), null);
                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, rxBytes, bytesRead);

                if (bytesRead == rxBytes.Length && // The 'mode'
                    ((rxBytes[0] & 0x0f) == 0x04) && // The 'Protocol ID'
                    rxBytes[1] == 8 &&
                    rxBytes[2] == 2) // The 'Command Code'
                {

                    // An 8-byte reply in the expected shape is accepted only when byte 4 is 0xA1
                    // or 0x21; other values fall through to the checks below.
                    if (rxBytes[4] == 0xA1 || rxBytes[4] == 0x21)
                    {
                        if (customBehavior != null)
                        {
                            customBehavior(serialPort);
                        }
                        return true;
                    }
                }

                // Checked even when bytesRead is not tested. All five expected values are non-zero
                // and the buffer starts zeroed, so a match means at least five bytes arrived. It
                // is logged as already in test mode.
                if (rxBytes[0] == 0x21 && rxBytes[1] == 0x05 && rxBytes[2] == 0x3F && rxBytes[3] == 0xED && rxBytes[4] == 0xAC)
                {
                    SerialLogHelper.Log(SerialLogType.ResultSuccess, Resources.SerialLog_AlreadyInTestMode, rxBytes, 0);

                    if (customBehavior != null)
                    {
                        customBehavior(serialPort);
                    }
                    return true;
                }

                if (bytesRead > 0)
                {
                    // The third accepted form is a reply beginning FF 64 08 02, whatever the
                    // remaining bytes are.
                    if (rxBytes[0] == 0xFF && rxBytes[1] == 0x64 && rxBytes[2] == 0x08 && rxBytes[3] == 0x02)
                    {
                        if (customBehavior != null)
                        {
                            customBehavior(serialPort);
                        }
                        return true;
                    }

                    if (bytesRead > 2)
                    {
                        // For a reply that matched no form, byte 2 is passed to GetErrorName for
                        // the warning text.
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Error rsp rcvd to 'test mode enter'. Error: " + TestModeProtocol.GetErrorName(rxBytes[2]));
                    }
                }
                else
                {
                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, "Could not enter test mode. No rsp rcvd from the motor.");
                }
            }

            SerialLogHelper.LogFalse(Resources.SerialLog_FailedToEnterTestMode);
            return false;
        }

        private bool DoEnterTestMode(ICommSerialPort serialPort)
        {
            // The stop runs only after entry is confirmed, and its result does not affect the
            // returned value.
            return DoTestMode(serialPort, x => DoStopMotor(x));
        }

        private bool DoEnterTransparentMode(ICommSerialPort serialPort)
        {
            // Two attempts. Each one sends the fixed frame, waits 200 ms, then reads up to eight
            // bytes within 500 ms. Any 8-byte reply starting with 0x64 is accepted and its other
            // bytes are not checked.
            int retries = 2;
            while (retries-- > 0)
            {
                // Send 'Enter Transparent Mode' command
                // Data: 0x61 0x0A 0x02 0x00 0xA1 0xc3 0xd3 0x29 0x30 0x0D 
                var txBytes = new byte[] { 0x61, 0x0A, 0x02, 0x00, 0xA1, 0xC3, 0xD3, 0x29, 0x30, 0x0D };
                serialPort.Write(txBytes, txBytes.Length);
                _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "TX: " + txBytes.ToCommaSeparatedHexString(txBytes.Length), null);

                Thread.Sleep(200);

                // Wait for the EasyLink heart beat (Data: 0x64 0x08 0x02 0x02 0xA1 0xc3 0xD3 0x29)
                var rxBytes = new byte[8];
                int bytesRead = serialPort.Read(rxBytes, rxBytes.Length, 0x21, 500);
                _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "RX: " + rxBytes.ToCommaSeparatedHexString(bytesRead), null);

                if (rxBytes[0] == 0x64 && bytesRead == 8)
                {
                    return true;
                }
            }
            _logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, "Could not enter Transparent Mode.");
            return false;
        }

        private bool DoQuickTestMode(ICommSerialPort serialPort)
        {
            return DoTestMode(serialPort, null, 1);
        }

        private bool DoMaintainTestMode(ICommSerialPort serialPort)
        {
            // DoGetSpeed uses 65535 and 65534 as failure markers. A real reading is at most 65535
            // / 22 = 2978, so any value below 0xFFFE means the motor answered.
            return DoGetSpeed(serialPort) < 0xFFFE;
        }

        private bool DoExitTestMode(ICommSerialPort serialPort)
        {
            byte[] exitTestModeRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.EXIT_TEST_MODE);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.EXIT_TEST_MODE], exitTestModeRequest, exitTestModeRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.EXIT_TEST_MODE)); 
            byte[] response = SendRequest(serialPort, exitTestModeRequest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.EXIT_TEST_MODE));
            // The 700 ms pause runs whatever the reply was.
            Thread.Sleep(700);
            // response?[0] is null when there is no reply, so the comparison is false instead of
            // throwing.
            return exitTestModeRequest[0] == response?[0];
        }

        private bool DoDisableTestModeFlag(ICommSerialPort serialPort)
        {
            byte[] disableTestModeRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.DISABLE_TEST_MODE_FLAG, 0);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.DISABLE_TEST_MODE_FLAG], disableTestModeRequest, disableTestModeRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.DISABLE_TEST_MODE_FLAG));
            byte[] response = SendRequest(serialPort, disableTestModeRequest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.DISABLE_TEST_MODE_FLAG));
            return (disableTestModeRequest[0] == response?[0]);
        }

        private bool DoSetMotorRotation(ICommSerialPort serialPort, RotationDirection direction)
        {
            byte[] setMotorRotationRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.SET_ROTATION, (byte)direction);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.SET_ROTATION], setMotorRotationRequest, setMotorRotationRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_ROTATION));
            byte[] response = SendRequest(serialPort, setMotorRotationRequest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_ROTATION));
            return (response != null && setMotorRotationRequest[0] == response[0]);
        }

        private bool DoSetCutbackSpeed(ICommSerialPort serialPort, double speed)
        {
            // Writes RAM byte 0x06 with speed × 22 / 256 rounded. Speed 1000 gives 22000 / 256 =
            // 85.94, sent as 86. Math.Round rounds .5 to the even neighbour. Speeds from about
            // 2973 upward give a value above 255 before the byte cast.
            byte[] cutbackSpeedRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.SET_RAM_BYTE, 0x06, (byte)Math.Round(speed * SPEED_FACTOR / 256.0));
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.SET_RAM_BYTE], cutbackSpeedRequest, cutbackSpeedRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_RAM_BYTE));
            byte[] response = SendRequest(serialPort, cutbackSpeedRequest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_RAM_BYTE));
            return (response != null && cutbackSpeedRequest[0] == response[0]);
        }

        private bool DoSetCutbackSlope(ICommSerialPort serialPort, double slope)
        {
            // Writes RAM byte 0x07 with slope × 20 rounded, so 2.5 gives 50. A slope above 12.75
            // gives more than 255 before the byte cast.
            byte[] cutbackSlopeRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.SET_RAM_BYTE, 0x07, (byte)Math.Round(slope * 20.0));
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.SET_RAM_BYTE], cutbackSlopeRequest, cutbackSlopeRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_RAM_BYTE));
            byte[] response = SendRequest(serialPort, cutbackSlopeRequest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.SET_RAM_BYTE));
            return (response != null && cutbackSlopeRequest[0] == response[0]);
        }

        private bool DoRunAtTorque(ICommSerialPort serialPort, float torquePercentage)
        {
            return DoRunAtTorque(serialPort, torquePercentage, 0);
        }

        /// <summary>
        /// Up to three start requests, stopping at the first reply of any kind; setting retries to
        /// 5 ends the loop. The result is true only when the reply's first byte matches the
        /// request's. A reply with another first byte is not retried.
        /// </summary>
        private bool DoRunAtTorque(ICommSerialPort serialPort, float torquePercentage, int msToWait)
        {
            var retries = 0;
            byte[] rpmRequest = null, f1f2Response = null;
            while ((++retries) < 4)
            {
                // Percent is mapped to 16 bits: the product pct / 100 × 65535 is truncated, then 1
                // is added, capped at 65535, and the value is sent low byte first. 50 % gives
                // 32767.5, then 32767, then 32768, sent as 0x00, 0x80. 0 % gives 1. 100 % gives
                // 65536, capped to 65535.
                uint value = Math.Min(((uint)((torquePercentage / 100) * 65535)) + 1, 65535);
                byte lb = (byte)(value & 0xFF);
                byte hb = (byte)((value >> 8) & 0xFF);

                rpmRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.START_MOTOR, lb, hb);
                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.START_MOTOR], rpmRequest, rpmRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.START_MOTOR));
                // With msToWait 0 the wrapper's default 200 ms window is used. Otherwise msToWait
                // becomes the window, and the expected length stays 0.
                f1f2Response = msToWait == 0 ? SendRequest(serialPort, rpmRequest, (byte)MotorTestCommand.START_MOTOR) : SendRequest(serialPort, rpmRequest, (byte)MotorTestCommand.START_MOTOR, 0, null, msToWait);
                if (f1f2Response == null)
                {
                    if (retries == 3)
                    {
                        _logger.Warn(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "No response received to 'start motor' request.");
                    }
                    continue;
                }

                retries = 5;
            }
            
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, f1f2Response, f1f2Response != null ? f1f2Response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.START_MOTOR));
            if (f1f2Response != null && rpmRequest[0] == f1f2Response[0])
            {
                return true;
            }

            _logger.Warn(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, "Error response received to the 'start motor' request.");
            return false;
        }

        /// <summary>
        /// Purges before sending, so this also works when called directly by DoMaintainTestMode
        /// without a second purge from MotorRunner mattering.
        /// </summary>
        private ushort DoGetSpeed(ICommSerialPort serialPort)
        {
            byte[] requestSpeed = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.REQUEST_SPEED);
            serialPort.Purge(PurgeScope.ReadWrite);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.REQUEST_SPEED], requestSpeed, requestSpeed.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_SPEED));
            byte[] response = SendRequest(serialPort, requestSpeed);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_SPEED));

            if (response == null)
            {
                return Constants.READ_SPEED_TIMEOUT;
            }
            if (requestSpeed[0] != response[0])
            {
                return Constants.READ_SPEED_ERROR_RESPONSE;
            }

            // The raw count is read low byte first from bytes 2 and 3 and divided by SPEED_FACTOR
            // with integer division. 0x10, 0x27 is 10000, and 10000 / 22 = 454.
            return (ushort)((response[2] + (response[3] << 8)) / SPEED_FACTOR);
        }

        /// <summary>
        /// The first send expects the stop command's first byte back. If that fails, the buffers
        /// are purged and the request is resent once with the wrapper's default expectation. A 100
        /// ms pause follows in both cases. When EnterDataFlashMode calls it, it runs without
        /// MotorRunner's baud setting.
        /// </summary>
        private bool DoStopMotor(ICommSerialPort serialPort)
        {
            byte[] stopRequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.STOP_MOTOR);
            serialPort.Purge(PurgeScope.ReadWrite);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.STOP_MOTOR], stopRequest, stopRequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.STOP_MOTOR));
            byte[] response = SendRequest(serialPort, stopRequest, stopRequest[0]);
            if (response == null || response[0] != stopRequest[0])
            {
                serialPort.Purge(PurgeScope.ReadWrite);
                response = SendRequest(serialPort, stopRequest);
            }
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.STOP_MOTOR));
            Thread.Sleep(100);
            return (stopRequest[0] == response?[0]);
        }

        private bool DoCopyvSEETovEENFC(ICommSerialPort serialPort)
        {
            byte[] copyTosEERequest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.COPY_TO_NFC);
            serialPort.Purge(PurgeScope.ReadWrite);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.COPY_TO_NFC], copyTosEERequest, copyTosEERequest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.COPY_TO_NFC));
            // Uses a 1000 ms reply window. With no reply the method returns false before the
            // received frame is logged.
            byte[] response = SendRequest(serialPort, copyTosEERequest, copyTosEERequest[0], 0, null, 1000);
            if (response == null)
            {
                return false;
            }
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.COPY_TO_NFC));
            Thread.Sleep(100);
            return (copyTosEERequest[0] == response[0]);
        }

        private bool DoEnterOptoTestMode(ICommSerialPort serialPort)
        {
            byte[] enterOptoTest = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.ENTER_OPTO_TEST_MODE);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.ENTER_OPTO_TEST_MODE], enterOptoTest, enterOptoTest.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.ENTER_OPTO_TEST_MODE));
            byte[] response = SendRequest(serialPort, enterOptoTest);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.ENTER_OPTO_TEST_MODE));
            if (response != null && enterOptoTest[0] == response[0])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// results needs at least three elements. Bytes 2 to 4 of the reply are copied into it only
        /// on a 5-byte reply whose first byte matches; otherwise results is left untouched.
        /// </summary>
        private bool DoRequestOptoTestResults(ICommSerialPort serialPort, byte[] results)
        {
            byte[] optoTestResults = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.REQUEST_OPTO_TEST_RESULTS);
            SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.REQUEST_OPTO_TEST_RESULTS], optoTestResults, optoTestResults.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_OPTO_TEST_RESULTS));
            byte[] response = SendRequest(serialPort, optoTestResults, (byte) MotorTestCommand.REQUEST_OPTO_TEST_RESULTS, 5, null, 300);
            SerialLogHelper.Log(SerialLogType.DataReceived, Resources.SerialLog_Response, response, response != null ? response.Length : 0, TestModeProtocol.GetCommandLogType(MotorTestCommand.REQUEST_OPTO_TEST_RESULTS));

            if (response != null && response.Length == 5 && optoTestResults[0] == response[0])
            {
                results[0] = response[2];
                results[1] = response[3];
                results[2] = response[4];
                _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "RX: " + response.ToCommaSeparatedHexString(response.Length), null);
                CommHelper.LogRxToSerial(response, SerialLogCommandType.OptoTestResults);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls the CommHelper SendRequest method
        /// </summary>
        /// <param name="serialPort">An initialized serial port object</param>
        /// <param name="requestBuffer">The request to send</param>
        /// <param name="expectedFirstByte">The expected first byte of the response</param>
        /// <param name="expectedResponse">The expected response byte count</param>
        /// <param name="cmdMetadata">Metadata about the command to be used by the serial logger</param>
        /// <param name="rxDelay">Delay in milliseconds between expected response RX for timeout</param>
        /// <returns>Returns the received response or null</returns>
        private static byte[] SendRequest(ICommSerialPort serialPort, byte[] requestBuffer, byte expectedFirstByte = 0xFF, int expectedResponse = 0, CommandMetadata cmdMetadata = null, int rxDelay = 200)
        {
            // Logs through the static logger, which the most recent constructor call assigned.
            return CommHelper.SendRequest(_logger, serialPort, requestBuffer, expectedFirstByte, expectedResponse, cmdMetadata, rxDelay);
        }

        /// <summary>
        /// Up to three attempts, each optionally erasing block B first without leaving any mode. A
        /// write is confirmed by an 8-byte completion whose last two bytes match the checksum,
        /// built from the first reply and a follow-up port read. The out code is EraseFail only
        /// when the last attempt's erase failed, NoError on success, and Success on every other
        /// failure.
        /// </summary>
        private bool WriteUserMemory(ref ICommSerialPort serialPort, byte[] commandData, bool eraseDataFlashMemory, short rxDelay, out WriteUserMemoryErrorCode writeUserMemoryErrorCode)
        {
            var retry = 0;
            string errMessage = string.Empty;
            writeUserMemoryErrorCode = WriteUserMemoryErrorCode.NoError;
            // Clears port errors once before the attempts begin, not before each one.
            serialPort.ClearErrors();
            while (retry < 3)
            {
                if (eraseDataFlashMemory)
                {//Erase block B as part of this process
                    // A failed erase uses up an attempt and skips the write for that attempt.
                    if (!EraseDataFlashMemory(DataMemoryBlock.B, false, false, serialPort))
                    {
                        if (retry == 2)
                        {
                            writeUserMemoryErrorCode = WriteUserMemoryErrorCode.EraseFail;
                            _logger.Log(LogTypes.Debug, LogLevels.Error, Resources.LOGGING_MODULE_NAME, Resources.Msg_FlashSequencingFailure);
                        }
                        errMessage = "Flash Erase/Write Mode Not Active. Unable to Execute Write Command";
                        retry++;
                        continue;
                    }
                }
                 
                var expectedLength = Convert.ToInt16(TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.WRITE_FLASH_MEMORY, ProtocolID.PROTOCOL_TEST));
                var request = TestModeProtocol.BuildX13Message(TestModeProtocol.MotorTestCommand.WRITE_FLASH_MEMORY, commandData);

                SerialLogHelper.Log(SerialLogType.DataTransmitted, _commandText[MotorTestCommand.WRITE_FLASH_MEMORY], request, request.Length, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_FLASH_MEMORY));
                var response = SendRequest(serialPort, request, request[0], expectedLength, null, rxDelay);

                if (response == null) 
                {
                    if (retry == 2) 
                    {
                        _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_WriteFirmwareFailure);
                    }
                    errMessage = Resources.Msg_WriteDataFlashFailure;
                }
                else
                {
                    var responseLength = response.Length;
                    var responseBytes = response;
                    // The first reply must be at least the expected length and start with 0x77.
                    if (responseLength < expectedLength || responseBytes[0] != 0x77)
                    {
                        if (retry == 2)
                        {
                            _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_WriteFirmwareFailure);
                        }
                        errMessage = Resources.Msg_WriteDataFlashFailure;
                    }
                    else
                    {
                        // The completion can follow in two ways. After a 4-byte reply with 4 at
                        // index 1, up to eight fresh bytes are read and responseLength becomes the
                        // count read. After a reply of exactly expectedLength, its first four
                        // bytes are kept and up to four read bytes are appended in an 8-byte
                        // buffer, so responseLength is 4 plus the count read.
                        if (responseLength == 4 && responseBytes[0] == 0x77 && responseBytes[1] == 4)
                        {
                            response = new byte[8];
                            responseLength = Convert.ToInt16(serialPort.Read(response, response.Length, 0x21, rxDelay));
                            _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "RX: " + response.ToCommaSeparatedHexString(response.Length), null);
                        }
                        else if (responseLength == expectedLength && responseBytes[0] == 0x77)
                        {
                            var tempResponseBytes = new byte[8];
                            Array.Copy(response, 0, tempResponseBytes, 0, 4);
                            response = new byte[4];
                            responseLength = (short)(4 + serialPort.Read(response, response.Length, 0x21, rxDelay));
                            _logger.Log(LogTypes.Debug, LogLevels.Verbose, "SB", "RX: " + response.ToCommaSeparatedHexString(response.Length), null);
                            Array.Copy(response, 0, tempResponseBytes, 4, 4);
                            response = tempResponseBytes;
                        }

                        if (responseLength < 4)
                        {
                            if (retry == 2)
                            {
                                _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_WriteFirmwareFailure);
                                SerialLogHelper.Log(SerialLogType.DataReceived, Resources.Log_WriteCompleteFailure, response, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_FLASH_MEMORY));
                            }
                            errMessage = Resources.Msg_WriteDataFlashFailure;
                        }
                        else
                        {
                            byte checksumLb = 0, checksumHb = 0;
                            // The checksum extent is responseLength - 3, with the low byte
                            // second-to-last and the high byte last. For 8 bytes that is extent 5,
                            // low at index 6 and high at index 7. After the checksum, the length
                            // test uses the assembled response, while the first-byte test uses
                            // responseBytes, which still refers to the first reply.
                            IntegrityVerification.ComputeChecksum(response, responseLength - 3, ref checksumLb, ref checksumHb);
                            if ((response[responseLength - 1] != checksumHb) || (response[responseLength - 2] != checksumLb))
                            {
                                if (retry == 2)
                                {
                                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_WriteFirmwareFailure);
                                    SerialLogHelper.Log(SerialLogType.DataReceived, Resources.Log_WriteCompleteFailureChecksumError, response, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_FLASH_MEMORY));
                                }
                                errMessage = Resources.Msg_WriteDataFlashFailure;
                            }
                            else if ((responseLength != 8) || (responseBytes[0] != 0x77))
                            {
                                if (retry == 2)
                                {
                                    _logger.Log(LogTypes.Debug, LogLevels.Warning, Resources.LOGGING_MODULE_NAME, Resources.Msg_WriteFirmwareFailure);
                                    SerialLogHelper.Log(SerialLogType.DataReceived, Resources.Log_WriteCompleteFailure, response, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_FLASH_MEMORY));
                                }
                                errMessage = Resources.Msg_WriteDataFlashFailure;
                            }
                            else
                            {
                                SerialLogHelper.Log(SerialLogType.ResultSuccess, Resources.Log_WriteCompleteSuccess, response, responseLength, TestModeProtocol.GetCommandLogType(MotorTestCommand.WRITE_FLASH_MEMORY));
                                writeUserMemoryErrorCode = WriteUserMemoryErrorCode.NoError;
                                return true;
                            }
                        }
                    }
                }
                retry++;
            }

            // Turns an untouched NoError into Success on the failure path, so only EraseFail or
            // Success comes back with a false result.
            if (writeUserMemoryErrorCode == WriteUserMemoryErrorCode.NoError)
            {
                writeUserMemoryErrorCode = WriteUserMemoryErrorCode.Success;
            }

            if (!String.IsNullOrEmpty(errMessage))
            {
                SerialLogHelper.LogFalse(errMessage);
                _logger.Log(LogTypes.Debug, LogLevels.Error, Resources.LOGGING_MODULE_NAME, errMessage);
            }

            return false;
        }

        /// <summary>
        /// Maps known revision numbers to product types, with several revisions sharing one type;
        /// for example, 128 through 139 all give the same value. An unknown revision logs a warning
        /// and returns Invalid. Callers cast the result to byte.
        /// </summary>
        private ProductTypes DetermineMptfromRev(byte rev)
        {
            switch (rev)
            {
                case 20:
                    return ProductTypes.HornTerminatorOneWire;
                case 128:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 134:
                case 135:
                case 136:
                case 137:
                case 138:
                case 139:
                    return ProductTypes.HseMulti3;
                case 160:
                case 161:
                    return ProductTypes.HseTwoSwitchEasyfit;
                case 32:
                case 33:
                case 34:
                    return ProductTypes.TraditionalHornTerminator;
                case 30:
                case 40:
                case 41:
                case 180:
                case 181:
                case 182:
                case 183:
                case 184:
                case 185:
                    return ProductTypes.FourTerminalInternalHse;
                case 200:
                    return ProductTypes.HseTerminatorPlug;
                case 220:
                    return ProductTypes.FventMotorNonPigtail;
                case 221:
                    return ProductTypes.FventMotorWithPigtail;
                case 60:
                case 61:
                    return ProductTypes.FiveSpeedFanMotor;
                case 240:
                    return ProductTypes.ExteriorCoinMotor;
                case 150:
                    return ProductTypes.SharpImpulseFanOutdoorBoard;
                case 80:
                case 81:
                    return ProductTypes.ElkPc5PinMotor;
                case 12:
                case 14:
                case 24:
                    return ProductTypes.IntelliFanController;
                default:
                    _logger.Warn(LogTypes.Exception, Resources.LOGGING_MODULE_NAME, string.Format("Motor revision number '{0}' not recognized. Cannot determine the motor product type.", rev));
                    return ProductTypes.Invalid;
            }
        }

        #endregion Private Methods

        #region Internal Properties

        /// <summary>
        /// Resolved from ServiceLocator.Current on first use and cached afterwards. The locator
        /// must be configured before any erase or write checksum is computed.
        /// </summary>
        private IIntegrityVerification IntegrityVerification
        {
            get
            {
                if (_integrityVerification != null)
                    return _integrityVerification;
                _integrityVerification = ServiceLocator.Current.GetInstance<IIntegrityVerification>();
                return _integrityVerification;
            }
        }

        /// <summary>
        /// Uses the same lazy pattern for application settings. GetMotorProductType and
        /// GetControlTypeAndvEEMapRev read them to choose the expected reply length.
        /// </summary>
        private IApplicationSettingsServiceBase AppSettingsService => _appSettingsServiceBase ?? (_appSettingsServiceBase = ServiceLocator.Current.GetInstance<IApplicationSettingsServiceBase>());

        #endregion Internal Properties

        #region Private Methods
        /// <summary>
        /// Writes the baud rate only when it differs from 4800, and ignores a null port. Every
        /// MotorRunner call goes through here before its command body.
        /// </summary>
        private static void SetPortBaud(ICommSerialPort serialPort)
        {
            if (serialPort != null && serialPort.BaudRate != Constants.MOTOR_COMM_BAUD_RATE)
            {
                serialPort.BaudRate = Constants.MOTOR_COMM_BAUD_RATE;
            }
        }
        #endregion
    }
}
