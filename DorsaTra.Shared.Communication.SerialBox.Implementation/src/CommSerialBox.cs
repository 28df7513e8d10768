/*
 * Sends short command frames to a serial test box and checks its replies, to reset it, switch 24V
 * and drive signals, set frequency, duty cycle, polarity and opto groups, and read speed, airflow,
 * currents and test bytes. Almost every public operation passes its worker to SerialBoxRunner, or
 * repeats the runner's steps inline. The runner requires an open port, purges it, switches it to
 * 2400 baud, runs the worker and restores the caller's baud rate in a finally block. A request
 * frame is an ASCII command byte, optional parameter bytes and a carriage return. A reply is
 * accepted when its first byte echoes the command, or, through SendRequest, when it is an exact
 * copy of the request. Every exchange is written to the file log through the static logger and to
 * the serial log through CommHelper, using _commandText as format strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Helpers;
using DorsaTra.Shared.Communication.SerialBox.Implementation.Protocols;
using DorsaTra.Shared.Communication.SerialLog.Enums;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    /// <summary>
    /// Implementation of ICommSerialBox interface
    /// </summary>
    internal class CommSerialBox : ICommSerialBox
    {
        #region PDIM commands IDs
        /// <summary>
        /// Each value is the ASCII code of the first byte of a request frame. Workers that check
        /// replies compare that byte with the first byte the box sends back, so changing a value
        /// changes both what is sent and what counts as a valid reply.
        /// </summary>
        internal enum PDIMCommandsIDs : byte
        {
            PDIM_PERFORM_OPTO_TEST = (byte)'B',
            TEST_CONNECTION = (byte)'C',
            PDIM_SET_POLARITY_AND_AMPLITUDE = (byte)'N',
            PDIM_SET_24V_ON_OFF = (byte)'P',
            PDIM_SET_BAUD_9600 = (byte)'Q',
            PDIM_SET_OPTO_GROUPS = (byte)'T',
            PDIM_APPLY_FQ_SIGNAL = (byte)'X',
            PDIM_SET_AUTO_PWM = (byte)'Y',
            PDIM_SET_FREQUENCY_AND_DUTY_CYCLE = (byte)'e',
            PDIM_READ_CURRENT_INPUTS = (byte)'f',
            PDIM_SET_BAUD_4800 = (byte)'q',
            PDIM_STARTKIT = (byte)'r',
            PDIM_READ_RPM = (byte)'t'
        }
        #endregion

        /// <summary>
        /// Static and shared by every instance. Each constructor overwrites it, and the static
        /// runners and SendRequest log through it, so all logging goes to the logger of the most
        /// recently constructed instance.
        /// </summary>
        private static IAppLogger _appLogger;

        /// <summary>
        /// Terminator used at the end of PDIM command buffers
        /// </summary>
        private const byte COMMAND_TERMINATOR = 0x0D; // 0xD == 13

        /// <summary>
        /// Read status command passed to the serial port when reading responses
        /// </summary>
        private const byte READ_STATUS_COMMAND = 33;

        /// <summary>
        /// Serial log text placeholders of the PDIM commands
        /// </summary>
        private Dictionary<PDIMCommandsIDs,string> _commandText;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="logger"></param>
        public CommSerialBox(IAppLogger logger)
        {
            // Rejects a null logger before the shared static field is overwritten, so an earlier
            // instance's logger stays in place when construction fails.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _appLogger = logger;
            // Each entry is a format string with three slots, {0} to {2}, that is passed as
            // TextPlaceholder in CommandMetadata for serial logging. Workers fetch their entry
            // with the dictionary indexer.
            _commandText = new Dictionary<PDIMCommandsIDs, string>() {
                    { PDIMCommandsIDs.TEST_CONNECTION, "TIB {0} (Conn) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE, "TIB {0} (Set + Max Volts) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_24V_ON_OFF, "TIB {0} (Set 24v On) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_OPTO_GROUPS, "TIB {0} (Set Opto Groups) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_AUTO_PWM, "TIB {0} (Set Auto PWM) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_FREQUENCY_AND_DUTY_CYCLE, "TIB {0} (Set Frequency and Duty Cycle) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_READ_CURRENT_INPUTS, "TIB {0} (Read Input Currents) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_READ_RPM, "TIB {0} (Read RPM) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_STARTKIT, "TIB {0} (Startkit) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_PERFORM_OPTO_TEST, "TIB {0} (Perform Opto-Test) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_APPLY_FQ_SIGNAL, "TIB {0} (Set Frequency and Duty Cycle) {1}:\t{2}" },
                    { PDIMCommandsIDs.PDIM_SET_BAUD_4800, "TIB {0} (Set Baud 4800) {1}:\t{2}" }
        };
        }

        /// <summary>
        /// Requests the communication port be opened and checks if it correctly returns connected status.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE  = Serial box connected and returning the serial box response.<br />
        /// FALSE = Serial box is not connected and returning the serial box response.</returns>
        public bool IsConnected(ICommSerialPort serialPort)
        {
            // Connection is judged by a full box reset. The result is true only when the box sends
            // back exactly six bytes after the DTR/RTS pulse, so calling this also resets the box.
            return SerialBoxRunner(serialPort, RunIsConnected, serialPort);
        }

        /// <summary>
        /// Get the serial box version
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>Serial Box version. Returns Int32.MaxValue when error.</returns>
        public int GetVersion(ICommSerialPort serialPort)
        {
            // Runs RunGetVersion at 2400 baud. int.MaxValue is the sentinel for a short reply or a
            // wrong echo, and it cannot clash with a real version, which is a single byte from 0
            // to 255.
            return SerialBoxRunner(serialPort, RunGetVersion, serialPort);
        }

        /// <summary>
        /// Put serial box in pass-thru mode
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="invertComm">A Signal Inversion flag.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool EnterPassthruMode(ICommSerialPort serialPort, bool invertComm)
        {
            // Unlike JustEnterPassthruMode, this first switches 24V on, then sends the start-kit
            // frame, and then sends the test-mode exit frame at 4800 baud.
            return SerialBoxRunner(serialPort, RunEnterPassthruMode, serialPort, invertComm);
        }

        /// <summary>
        /// Put serial box in pass-thru mode
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="invertComm">A Signal Inversion flag.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool JustEnterPassthruMode(ICommSerialPort serialPort, bool invertComm)
        {
            // Sends only the start-kit frame with no 24V step and reads no reply. The result is
            // false only when an exception is thrown.
            return SerialBoxRunner(serialPort, DoJustRunEnterPassthruMode, serialPort, invertComm);
        }

        /// <summary>
        /// Put serial box in RS-485 mode.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool EnterRS485Mode(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, RunEnterRS485Mode, serialPort);
        }

        /// <summary>
        /// Performs a reset of the serial port box.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE  = Serial box responded correctly to the reset command.<br />
        /// FALSE - Communication with the serial box was unsuccessful or the response from the Serial box did not match what was expected.</returns>
        public bool ResetBox(ICommSerialPort serialPort)
        {
            // The result is true only when the box answers the reset pulse with exactly six bytes
            // within the zero-timeout read.
            return SerialBoxRunner(serialPort, DoResetBox, serialPort);
        }

        /// <summary>
        /// Only does a power on reset of the serial port box.
        /// the response or sending commands to the module should take at least 10-20 sec before getting a valid result!
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE  = Just a power on reset happen.<br />
        /// FALSE - Exception.</returns>
        public bool QuickResetBox(ICommSerialPort serialPort)
        {
            // Returns true whenever no exception occurs, whatever the box sends back, because
            // DoQuickResetBox never judges the reply.
            return SerialBoxRunner(serialPort, DoQuickResetBox, serialPort);
        }

        /// <summary>
        /// Reads the speed (RPM) and airflow (CFM) feedback from the serial box.
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="rpm"></param>
        /// <param name="cfm"></param>
        /// <returns></returns>
        /// <exception cref="CommSerialBoxException"><br />
        /// Return true or false based on operation status
        /// </exception>
        public bool ReadRPMAndCFM(ICommSerialPort serialPort, out uint rpm, out uint cfm)
        {
            // Func delegates cannot carry out parameters, so this calls the worker directly. The
            // worker repeats the runner's open-port check, purge, 2400 baud switch and baud
            // restore inline.
            return DoReadRPMAndCFM(serialPort, out rpm, out cfm);
        }

        /// <summary>
        /// Reads current from the final PDIM driver connection motor connections.  Mainly to check final connections for proper motor behavior without running the unit.
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="currents"></param>
        /// <returns></returns>
        /// <exception cref="CommSerialBoxException"><br />
        /// Return true or false based on operation status
        /// </exception>
        public bool ReadCurrentInputs(ICommSerialPort serialPort, IList<byte> currents)
        {
            // The three current bytes are appended to the caller's list, which the worker never
            // clears. The caller owns the list and must empty it between calls if only the latest
            // reading is wanted.
            return SerialBoxRunner(serialPort, DoReadCurrentInputs, serialPort, currents);
        }

        /// <summary>
        /// Sets the frequency and duty cycle of the internal signal generator.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="freq">Frequency value.(0-255)</param>
        /// <param name="line1">Pin 1 duty cycle value.(0-255)</param>
        /// <param name="line2">Pin 2 duty cycle value.(0-255)</param>
        /// <param name="line3">Pin 3 duty cycle value.(0-255)</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetFrequencyAndDutyCycle(ICommSerialPort serialPort, byte freq, byte line1, byte line2, byte line3)
        {
            // Each argument is sent as a single raw byte in the frame, so each value is limited to
            // 0 to 255 by its type and is not scaled here.
            return SerialBoxRunner(serialPort, DoSetFrequencyAndDutyCycle, serialPort, freq, line1, line2, line3);
        }

        /// <summary>
        /// Sets 24V power ON to the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool Set24VOn(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoSet24VOn, serialPort);
        }

        /// <summary>
        /// Sets 24V power OFF to the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool Set24VOff(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoSet24VOff, serialPort);
        }

        /// <summary>
        /// Sets the internal polarity of the external motor drive signal to positive and sets the drive voltage to the maximum supported by the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetPositivePolarityAndMaxVolts(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoSetPositivePolarityAndMaxVolts, serialPort);
        }

        /// <summary>
        /// Sets the internal polarity of the external motor drive signal to negative and sets the drive voltage to the maximum supported by the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetNegativePolarityAndMaxVolts(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoSetNegativePolarityAndMaxVolts, serialPort);
        }

        /// <summary>
        /// Supports the high speed option. It sets the 8 bit signal to the serial box and this will enable/disable 10ms internal autoPWM update.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="signal">8 bit signal. (bit 0 -- 0= disable AutoPWM, 1= turn on AutoPWM, bit 1 -- 1=9600 band, bit 2 -- 1=4800 baud, bit 3 -- not used).</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetAutoPWM(ICommSerialPort serialPort, short signal)
        {
            // Only the low byte of signal reaches the box. For example, 0x0105 is sent as 0x05, so
            // bits 8 to 15 are ignored.
            return SerialBoxRunner(serialPort, DoSetAutoPWM, serialPort, signal);
        }

        /// <summary>
        /// Sets the sets the PWM PDIM step as a percentage of the full 0-100% duty cycle range.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="dutyCycle">Duty cycle value.(0-255), duty cycle is multiply by 99.6/255 in the serial box code.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetAutoPWMX(ICommSerialPort serialPort, byte dutyCycle)
        {
            return SerialBoxRunner(serialPort, DoSetAutoPWMX, serialPort, dutyCycle);
        }

        /// <summary>
        /// Sets the sets the frequency and amplitude.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="frequency">Frequency value.(0-255)</param>
        /// <param name="amplitude">Amplitude value.(0-255)</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetFrequencyAndAmplitude(ICommSerialPort serialPort, byte frequency, byte amplitude = 0xFF)
        {
            return SerialBoxRunner(serialPort, DoSetFrequencyAndAmplitude, serialPort, frequency, amplitude);
        }

        /// <summary>
        /// Allows a grouping of two Group1 and Group2 opto isolators.  The opto isolators can be grouped in arbitrary combinations from group 1 (Fan, F+, F-) and Group 2 (PWM, PSG, 24V)   
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="group1">Opto-group no.1 value. One of 0x17, 0x33, 0x66, 0xAA, 0xCC, 0x33</param>
        /// <param name="group2">Opto-group no.2 value. One of 0x18, 0x34, 0x68, 0xA8, 0xD0, 0x38</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetOptoGroups(ICommSerialPort serialPort, byte group1, byte group2)
        {
            // group1 and group2 are forwarded unchecked, so any byte value is sent as given.
            return SerialBoxRunner(serialPort, DoSetOptoGroups, serialPort, group1, group2);
        }

        /// <summary>
        /// Connections Test. This tests positive signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool TestPositiveDirectionConnections(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoTestPositiveDirectionConnections, serialPort);
        }

        /// <summary>
        /// Connections Test. This tests positive signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="testData">Variable that will hold the test data</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool TestPositiveDirectionConnections(ICommSerialPort serialPort, out byte testData)
        {
            // The runner cannot pass the out parameter through a Func, so its steps are repeated
            // here. The worker runs at 2400 baud and the caller's rate is restored even if the
            // worker throws.
            var baudRate = serialPort.BaudRate;
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return DoTestPositiveDirectionConnections(serialPort, out testData);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Connections Test. This tests negative signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="testData">Variable that will hold the test data</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool TestNegativeDirectionConnections(ICommSerialPort serialPort, out byte testData)
        {
            // Same inline runner steps as the positive variant. testData stays 0 when the reply is
            // short or its echo does not match.
            var baudRate = serialPort.BaudRate;
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return DoTestNegativeDirectionConnections(serialPort, out testData);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Generic data handler.
        /// Writes data from the data buffer out the serial port.
        /// </summary>
        /// <param name="data">Data buffer.</param>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SendRaw(Byte[] data, ICommSerialPort serialPort)
        {
            // Saves the caller's baud rate before the port is switched to 2400, so the finally
            // block can restore it.
            var baudRate = serialPort.BaudRate;
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;

                // A second purge after the baud change drops anything received during the switch,
                // so the read below sees only bytes that arrive after the write.
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.Write(data, data.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB",
                    "TX: " + data.ToCommaSeparatedHexString(data.Length, 2));

                var rxbuf = new byte[data.Length];
                // The 200 ms pause gives the box time to answer, because the read below uses the
                // three-argument Read overload with a last argument of 0.
                Thread.Sleep(200);
                var readLength = serialPort.Read(rxbuf, rxbuf.Length, 0);
                serialPort.Purge(PurgeScope.AllBuffers);

                // Success means only that as many bytes came back as were sent. For example,
                // writing 4 bytes and reading 4 returns true even if their values differ, and the
                // received bytes are discarded by the purge above.
                return readLength == data.Length;
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Starterkit command.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool Starterkit(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoTStarterkit, serialPort);
        }

        /// <summary>
        /// Sets Frequency out to the set values of the 
        /// module unconnected signal output.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool ApplyFrequencySignal(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoApplyFrequencySignal, serialPort);
        }

        /// <summary>
        /// Set the serial box serial port speed to 4800.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool SetBaud4800(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoSetBaud4800, serialPort);
        }

        /// <summary>
        /// Opto Test. Cals 24V supply to be turned on and then starts a vibration cycle where
        /// the board responds with result.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool PerformOptoTest(ICommSerialPort serialPort)
        {
            return SerialBoxRunner(serialPort, DoPerformOptoTest, serialPort);
        }

        /// <summary>
        /// Opto Test. Cals 24V supply to be turned on and then starts a vibration cycle where
        /// the board responds with result.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="result">Variable that will hold the opto test result</param>
        /// <returns>TRUE=Success, FALSE=Failure.</returns>
        public bool PerformOptoTest(ICommSerialPort serialPort, out byte result)
        {
            var baudRate = serialPort.BaudRate;
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return DoPerformOptoTest(serialPort, out result);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Tests module access requirements for motor drive connections. Attempts to set a 24V hold
        /// bit test supporting invert mode PWM at up to 100% speed, but without providing drive signal.
        /// In MELVAVEL modules with no PSG, this attempts monitor currents with a 24V hold exercising the
        /// reading current inputs feature. This is mainly a quick check if modules APIs are allowing
        /// drive currents and not functioning in a manner consistent with a disconnected cable.
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="cableTestValue"></param>
        public bool TestCableConnections(ICommSerialPort serialPort, byte cableTestValue = 0x40)
        {
            // First of three steps, each in its own runner call, so each step starts with a purge
            // at 2400 baud. This frame is written directly rather than through SendRequest, so the
            // reply needs only three bytes with the 'w' echo first.
            if (!SerialBoxRunner(serialPort, port =>
            {
                // The parameter byte is sent as a fixed value that this method does not change.
                var command = new byte[] {(byte)'w', 0xE6, COMMAND_TERMINATOR};
                port.Purge(PurgeScope.AllBuffers);
                port.Write(command, command.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + command.ToCommaSeparatedHexString(command.Length, 2));
                // The 100 ms wait before the read gives the box time to produce all three reply
                // bytes.
                Thread.Sleep(100);
                var response = new byte[3];
                var result = port.Read(response, response.Length, READ_STATUS_COMMAND, 0);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + response.ToCommaSeparatedHexString(result, 2));
                return result == response.Length && response[0] == command[0];
            }, serialPort))
            {
                // A failed first step ends the test before polarity is set or the connection test
                // is sent.
                return false;
            }

            // allow PDIM channel to warmup...
            Thread.Sleep(100);

            // Sends the same frame as DoSetPositivePolarityAndMaxVolts, positive polarity with
            // amplitude 0xFF, but expects a four-byte reply whose first byte echoes 'N' instead of
            // an exact copy of the request.
            if (!SerialBoxRunner(serialPort, port =>
            {
                var command = new byte[] { (byte)PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE, (byte)'+', (byte)0xFF, COMMAND_TERMINATOR };
                port.Purge(PurgeScope.AllBuffers);
                port.Write(command, command.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB",
                    "TX: " + command.ToCommaSeparatedHexString(command.Length, 2));
                Thread.Sleep(100);
                var response = new byte[4];
                var result = port.Read(response, response.Length, READ_STATUS_COMMAND, 0);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB",
                    "RX: " + response.ToCommaSeparatedHexString(result, 2));
                return result == response.Length && response[0] == command[0];
            }, serialPort))
            {
                return false;
            }

            Thread.Sleep(100);

            // The final step sends the connection test and judges the cable from byte 2 of a
            // five-byte reply.
            return SerialBoxRunner(serialPort, port =>
            {
                var command = new byte[] { (byte) PDIMCommandsIDs.TEST_CONNECTION, COMMAND_TERMINATOR };
                port.Purge(PurgeScope.AllBuffers);
                port.Write(command, command.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + command.ToCommaSeparatedHexString(command.Length, 2));
                // This step waits 1000 ms before reading, ten times longer than the first two
                // steps.
                Thread.Sleep(1000);
                var response = new byte[5];
                var result = port.Read(response, response.Length, READ_STATUS_COMMAND, 0);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + response.ToCommaSeparatedHexString(result, 2));
                if (result != response.Length || response[0] != command[0])
                {
                    return false;
                }
                // Every bit set in cableTestValue must also be set in reply byte 2. With the
                // default 0x40, a byte of 0xC4 passes (0xC4 & 0x40 = 0x40) and 0x84 fails (0x84 &
                // 0x40 = 0). A cableTestValue of 0 passes whenever the reply is valid.
                if ((response[2] & cableTestValue) == cableTestValue)
                {
                    // The port is purged and its errors are cleared only on a pass. After a
                    // failure, any leftover bytes and error state remain for the caller.
                    serialPort.Purge(PurgeScope.AllBuffers);
                    serialPort.ClearErrors();
                    return true;
                }
                return false;
            }, serialPort);
        }

        /// <summary>
        /// Serial Box function runner, when function returns it has released serial port mutex
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="func">Generic function.</param>
        /// <param name="arg">Generic argument.</param>
        private static T1 SerialBoxRunner<T1, T2>(ICommSerialPort serialPort, Func<T2, T1> func, T2 arg)
        {
            // Every runner overload checks that the port is open, logs the message and throws
            // CommSerialBoxException, so callers get an exception for a closed port and a bool or
            // sentinel for failed exchanges.
            if (!serialPort.IsOpen)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.Msg_PortNotOpen, serialPort.PortName);
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, message);
                throw new CommSerialBoxException(message);
            }

            // Saves the caller's rate so that the finally block can restore it. Workers that
            // change the rate themselves, as RunEnterPassthruMode does with 4800, are also
            // returned to this saved rate.
            var baudRate = serialPort.BaudRate;
            try
            {
                // purge before setting baud rate as many comport changes reset the USB bridge and clear the buffer.
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                // Exceptions from the worker propagate to the caller after the baud rate has been
                // restored. Only workers that catch exceptions themselves turn them into false.
                return func(arg);
            }
            finally
            {
                // Runs whether the worker returns or throws, so the port never stays at 2400 baud
                // after the call.
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Serial Box function runner, when function returns it has released serial port mutex
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T3"></typeparam>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="func">Generic function.</param>
        /// <param name="arg1">Generic argument.</param>
        /// <param name="arg2">Generic argument.</param>
        private static T1 SerialBoxRunner<T1, T2, T3>(ICommSerialPort serialPort, Func<T2, T3, T1> func, T2 arg1, T3 arg2)
        {
            // Same check, purge, 2400 baud switch and restore as the one-argument overload, with
            // two arguments forwarded to the worker.
            if (!serialPort.IsOpen)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.Msg_PortNotOpen, serialPort.PortName);
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, message);
                throw new CommSerialBoxException(message);
            }

            var baudRate = serialPort.BaudRate;
            try
            {
                // purge before setting baud rate as many comport changes reset the USB bridge and clear the buffer.
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return func(arg1, arg2);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Serial Box function runner, when function returns it has released serial port mutex
        /// </summary>
        private static T1 SerialBoxRunner<T1, T2, T3, T4>(ICommSerialPort serialPort, Func<T2, T3, T4, T1> func, T2 arg1, T3 arg2, T4 arg3)
        {
            // Three-argument form of the same runner, used for commands with two parameter bytes,
            // such as opto groups and frequency with amplitude.
            if (!serialPort.IsOpen)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.Msg_PortNotOpen, serialPort.PortName);
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, message);
                throw new CommSerialBoxException(message);
            }

            var baudRate = serialPort.BaudRate;
            try
            {
                // purge before setting baud rate as many comport changes reset the USB bridge and clear the buffer.
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return func(arg1, arg2, arg3);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Serial Box function runner, when function returns it has released serial port mutex
        /// </summary>
        private static T1 SerialBoxRunner<T1, T2, T3, T4, T5, T6>(ICommSerialPort serialPort, Func<T2, T3, T4, T5, T6, T1> func, T2 arg1, T3 arg2, T4 arg3, T5 arg4, T6 arg5)
        {
            // Five-argument form of the same runner, used only for the frequency and three
            // duty-cycle values.
            if (!serialPort.IsOpen)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.Msg_PortNotOpen, serialPort.PortName);
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, message);
                throw new CommSerialBoxException(message);
            }

            var baudRate = serialPort.BaudRate;
            try
            {
                // purge before setting baud rate as many comport changes reset the USB bridge and clear the buffer.
                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                return func(arg1, arg2, arg3, arg4, arg5);
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }
        }


        #region Local implementation

        /// <summary>
        /// Sends 'n' and CR and expects a three-byte reply whose first byte echoes 'n'. The version
        /// is the second reply byte.
        /// </summary>
        private int RunGetVersion(ICommSerialPort serialPort)
        {
            var command = new byte[] { (byte) 'n', COMMAND_TERMINATOR };
            serialPort.Purge(PurgeScope.AllBuffers);
            serialPort.Write(command, command.Length);

            var response = new byte[3];
            // The read returns the number of bytes received. The call fails if that count is below
            // three or the echo does not match, and either case is logged as an exception-level
            // entry.
            if (serialPort.Read(response, response.Length, READ_STATUS_COMMAND, 0) != response.Length
                || response[0] != command[0])
            {
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, Resources.Msg_GetSerialBoxFailed);
                return int.MaxValue;
            }
            // For example, a reply of 'n', 0x05 and any third byte returns 5. The third byte is
            // ignored.
            return response[1];
        }

        /// <summary>
        /// Order matters here: 24V on, drain the reply, send the start-kit frame at 2400 baud,
        /// wait, switch to 4800 baud, send the test-mode exit frame, wait and purge. Reply bytes
        /// are only read and never checked, so the result is false only when an exception is
        /// thrown.
        /// </summary>
        private bool RunEnterPassthruMode(ICommSerialPort serialPort, bool invertComm)
        {
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);
                // The 24V result is ignored, and the sequence continues even if the box never
                // confirms power.
                DoSet24VOn(serialPort);

                byte[] respBuffer = new byte[3];
                // The count and contents of this read are not checked. It only removes up to three
                // pending bytes before the next purge.
                serialPort.Read(respBuffer, respBuffer.Length, READ_STATUS_COMMAND, 0);

                byte[] cmd;
                // With inversion the frame carries an extra parameter byte of 1 between the
                // command byte and CR, three bytes in total instead of two.
                if (invertComm)
                {
                    cmd = new byte[] { (byte)PDIMCommandsIDs.PDIM_STARTKIT, 1, COMMAND_TERMINATOR };
                }
                else
                {
                    cmd = new byte[] { (byte)PDIMCommandsIDs.PDIM_STARTKIT, COMMAND_TERMINATOR };
                }

                serialPort.Purge(PurgeScope.AllBuffers);
                var commandMetadata = new CommandMetadata()
                {
                    CommandText = "r",
                    TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_STARTKIT],
                    CommandType = SerialLogCommandType.Startkit
                };
                // Goes through CommHelper directly instead of SendRequest, so the returned reply
                // is discarded and no echo comparison is made.
                CommHelper.SendRequest(_appLogger, serialPort, cmd, 255,
                                                         cmd.Length, commandMetadata, 200);

                System.Threading.Thread.Sleep(100);

                // The test-mode exit frame is written at 4800 baud. This change lasts only until
                // the enclosing runner's finally block restores the caller's rate.
                serialPort.BaudRate = Constants.MOTOR_COMM_BAUD_RATE;
                serialPort.Purge(PurgeScope.AllBuffers);
                byte[] cmdParam = TestModeProtocol.BuildRequest(TestModeProtocol.MotorTestCommand.EXIT_TEST_MODE);
                serialPort.Write(cmdParam, cmdParam.Length);

                // The buffer size comes from TestModeProtocol for this command and protocol, and
                // the read result is not checked.
                respBuffer = new byte[TestModeProtocol.GetExpectedLength(TestModeProtocol.MotorTestCommand.EXIT_TEST_MODE, ProtocolID.PROTOCOL_TEST)];
                serialPort.Read(respBuffer, respBuffer.Length, READ_STATUS_COMMAND, 0);

                // The 700 ms pause and the purge after it discard whatever arrives in response
                // before control returns.
                System.Threading.Thread.Sleep(700);
                serialPort.Purge(PurgeScope.AllBuffers);
            }
            catch (Exception ex)
            {
                // Any exception is traced, logged and turned into false, so the runner's finally
                // block still restores the baud rate.
                System.Diagnostics.Trace.WriteLine(ex);
                _appLogger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raw Command to Jump right into Maintenance Menu
        /// </summary>
        private bool RunEnterRS485Mode(ICommSerialPort serialPort)
        {
            // Powers 24V and then sends 's' and CR. Neither the 24V result nor any reply is
            // checked, so the result is false only on an exception.
            try
            {
                DoSet24VOn(serialPort);
                byte[] cmd = new byte[] { (byte)'s', COMMAND_TERMINATOR };

                serialPort.Purge(PurgeScope.AllBuffers);
                serialPort.Write(cmd, cmd.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + cmd.ToCommaSeparatedHexString(cmd.Length, 2));

                // The 500 ms wait lets the box reply, and the purge then throws that reply away.
                System.Threading.Thread.Sleep(500);
                serialPort.Purge(PurgeScope.AllBuffers);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                _appLogger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same start-kit frame as RunEnterPassthruMode, but with no 24V step, no baud change and
        /// no reply read. The result is true unless an exception is thrown.
        /// </summary>
        public bool DoJustRunEnterPassthruMode(ICommSerialPort serialPort, bool invertComm)
        {
            try
            {
                serialPort.Purge(PurgeScope.AllBuffers);

                byte[] cmd = null;

                if (invertComm)
                {
                    cmd = new byte[] { (byte)PDIMCommandsIDs.PDIM_STARTKIT, 1, COMMAND_TERMINATOR };
                }
                else
                {
                    cmd = new byte[] { (byte)PDIMCommandsIDs.PDIM_STARTKIT, COMMAND_TERMINATOR };
                }

                serialPort.Write(cmd, cmd.Length);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + cmd.ToCommaSeparatedHexString(cmd.Length, 2));
                System.Threading.Thread.Sleep(100);
                serialPort.Purge(PurgeScope.AllBuffers);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                _appLogger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the box with the DTR/RTS lines and counts the bytes it sends back. Only a reply
        /// of exactly six bytes counts as success, and exceptions become false.
        /// </summary>
        private bool DoResetBox(ICommSerialPort serialPort)
        {
            try
            {
                // A failed purge is only logged as a warning, and the reset continues with
                // whatever is left in the buffers.
                if (!serialPort.Purge(PurgeScope.AllBuffers))
                {
                    _appLogger.Warn(LogTypes.File, Resources.LOGGING_MODULE_NAME, Resources.Msg_SerialPurgeFailed);
                }

                // DTR and RTS are both connected to reset.
                serialPort.DTROn();  // Turn DTR on
                System.Threading.Thread.Sleep(100); // Delay 100ms
                // RTS is pulsed for about 100 ms while DTR stays on. DTR is never switched off
                // here, so it remains on after the call.
                serialPort.RTSOn();
                System.Threading.Thread.Sleep(100);
                serialPort.RTSOff();
                System.Threading.Thread.Sleep(100);

                var rxBuffer = new byte[6];
                // The last argument, 0, is used here as the read timeout. The box's reply must
                // already be waiting after the 300 ms of delays above, or the count will be short.
                var readLength = serialPort.Read(rxBuffer, rxBuffer.Length, READ_STATUS_COMMAND,
                    0);
                if (readLength > 0)
                {
                    // The whole six-byte buffer is logged even after a partial read. Unread
                    // positions stay zero because the array is newly allocated.
                    _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + rxBuffer.ToCommaSeparatedHexString(rxBuffer.Length, 2));
                    CommHelper.LogRxToSerial(rxBuffer, SerialLogCommandType.ResetASCIcode);
                }

                System.Threading.Thread.Sleep(200);
                _appLogger.Log(LogTypes.File, LogLevels.Trace, Resources.LOGGING_MODULE_NAME, "Completed attempt to reset Serial Box");
                // For example, five bytes read gives false and six bytes read gives true, whatever
                // their values.
                return readLength == rxBuffer.Length;
            }
            catch (Exception ex)
            {
                _appLogger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Routine processes a PDIM reset of the box.
        /// mainly DTR and RTS are both connected to reset pin on the PDIM processor.
        /// This does not have any reads or timeouts built in waiting for the initial prompt from the serialbox, test site may have high bus noise.
        /// </summary>
        /// <param name="serialPort">Port Object</param>
        private bool DoQuickResetBox(ICommSerialPort serialPort)
        {
            // Uses much shorter line pulses than DoResetBox (1 ms and 2 ms), reads boot output
            // only for logging, purges, and switches 24V on. It returns true unless an exception
            // is thrown.
            try
            {
                serialPort.DTROn();  // Turn DTR on
                System.Threading.Thread.Sleep(1);
                serialPort.RTSOn();  // Turn RTS on
                System.Threading.Thread.Sleep(2);
                serialPort.RTSOff(); // Turn RTS off
                System.Threading.Thread.Sleep(100); // wait for box to start booting up.

                var rxBuffer = new byte[6];
                // The 1000 passed here is a longer wait than DoResetBox's 0. The byte count only
                // decides whether anything is logged.
                if (serialPort.Read(rxBuffer, rxBuffer.Length, READ_STATUS_COMMAND, 1000) > 0)
                {
                    _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + rxBuffer.ToCommaSeparatedHexString(rxBuffer.Length, 2));
                    CommHelper.LogRxToSerial(rxBuffer, SerialLogCommandType.ResetASCIcode);
                }

                // Purge before setting up.
                System.Threading.Thread.Sleep(100); // wait for box to print debug message.

                // This purge drops any boot output still pending, so the 24V request that follows
                // is answered without stale bytes ahead of it.
                serialPort.Purge(PurgeScope.AllBuffers);

                // power up box 24 volts.
                DoSet24VOn(serialPort);

                System.Threading.Thread.Sleep(100); // wait for box to print debug message.

                serialPort.Purge(PurgeScope.AllBuffers);
                // Returns true even when the 24V request failed, because DoSet24VOn's result is
                // not used.
                return true;
            }
            catch (Exception ex)
            {
                _appLogger.Error(LogTypes.File, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Read performance Speed and Airflow feedback from serial box.
        /// </summary>
        /// <param name="serialPort">Port Object</param>
        /// <param name="rpm"></param>
        /// <param name="cfm"></param>
        /// <returns></returns>
        /// <exception cref="CommSerialBoxException"><br />
        /// Return true or false based on operation status
        /// </exception>
        private bool DoReadRPMAndCFM(ICommSerialPort serialPort, out uint rpm, out uint cfm)
        {
            // The out values are set to 0 first, so they read as 0 after a false return or after
            // an out-of-range marker.
            rpm = 0;
            cfm = 0;

            // throw error if the port is not open
            if (!serialPort.IsOpen)
            {
                var message = string.Format(CultureInfo.CurrentCulture, Resources.Msg_PortNotOpen, serialPort.PortName);
                _appLogger.Log(LogTypes.File, LogLevels.Exception, Resources.LOGGING_MODULE_NAME, message);
                throw new CommSerialBoxException(message);
            }

            // set speed
            var baudRate = serialPort.BaudRate;
            try
            {
                // purge before setting baud rate as many comport changes reset the USB bridge and clear the buffer.
                serialPort.Purge(PurgeScope.AllBuffers);
                // Same purge-then-2400-baud order as SerialBoxRunner, done inline because the out
                // parameters cannot pass through a Func.
                serialPort.BaudRate = Constants.SERIAL_BOX_COMM_BAUD_RATE;
                byte[] txbuf = new byte[2];
                txbuf[0] = (byte)'t';
                txbuf[1] = COMMAND_TERMINATOR;

                var commandMetadata = new CommandMetadata()
                {
                    CommandText = "t",
                    TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_READ_RPM],
                    CommandType = SerialLogCommandType.QueryRPMandCFM
                };
                CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
                var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
                serialPort.Write(txbuf, txbuf.Length);

                var rxbuf = new byte[6];
                // Success needs six bytes within the 300 passed to Read, with 't' echoed first.
                // Otherwise the method falls through to return false, with the baud rate restored
                // by the finally block.
                if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 300) == rxbuf.Length
                    && txbuf[0] == rxbuf[0])
                {
                    CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.QueryRPMandCFM);
                    tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                    _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                    if ((rxbuf[1] > 0) || (rxbuf[2] > 0))
                    {
                        // 0x27==39 pwm freq out of range.
                        if (rxbuf[1] != 0x27)
                        {
                            // Bytes 1 and 2 form a big-endian 16-bit count. For example, 0x01 and
                            // 0x00 give 256.
                            double sum = (256 * rxbuf[1]) + rxbuf[2];
                            if (sum > 0)
                            {
                                // The RPM is 5104167 divided by the count, rounded by
                                // Convert.ToUInt32. For example, 256 gives 19938.15 and so 19938,
                                // and 1000 gives 5104. A larger count means a lower speed, and a
                                // zero count leaves rpm at 0.
                                rpm = Convert.ToUInt32(5104167 / sum); //assume 1.6MHz system.
                            }
                        }
                    }

                    if ((rxbuf[3] > 0) || (rxbuf[4] > 0))
                    {
                        // 0x27==39 pwm freq out of range.
                        if (rxbuf[3] != 0x27)
                        {
                            // Bytes 3 and 4 are used directly as a big-endian airflow value. For
                            // example, 0x02 and 0x10 give 528, and the maximum is 65535.
                            cfm = (256U * rxbuf[3]) + rxbuf[4];
                        }
                    }

                    // Returns true for any valid echoed reply, including one where both values
                    // stay 0 because of zero bytes or a 0x27 high byte.
                    return true;
                }
            }
            finally
            {
                serialPort.BaudRate = baudRate;
            }

            // Reached only when the read was short or its first byte was not 't'.
            return false;
        }

        /// <summary>
        /// Reads PWM/PSG warning indications.
        /// </summary>
        /// <param name="serialPort">Port Object</param>
        /// <param name="currents"></param>
        /// <returns></returns>
        /// <exception cref="CommSerialBoxException"><br />
        /// Return true or false based on operation status
        /// </exception>
        private bool DoReadCurrentInputs(ICommSerialPort serialPort, IList<byte> currents)
        {
            // Sends 'f' and CR and expects five reply bytes with 'f' echoed first. Bytes 1 to 3
            // are handed to the caller.
            var txbuf = new byte[2];
            txbuf[0] = (byte)PDIMCommandsIDs.PDIM_READ_CURRENT_INPUTS;
            txbuf[1] = COMMAND_TERMINATOR;

            var commandMetadata = new CommandMetadata()
            {
                CommandText = "f",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_READ_CURRENT_INPUTS],
                CommandType = SerialLogCommandType.ReadCurrentInputs
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[5];
            // Uses the same 300 read argument as the RPM query. A short or non-echoed reply
            // returns false and leaves the list unchanged.
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 300) == rxbuf.Length
                && txbuf[0] == rxbuf[0])
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.ReadCurrentInputs);

                // 3 bytes - response of current measurements
                currents.Add(rxbuf[1]);
                // Bytes are appended in order, byte 1 then 2 then 3, to whatever the list already
                // holds. Reply byte 4 is not stored.
                currents.Add(rxbuf[2]);
                currents.Add(rxbuf[3]);

                return true;
            }

            return false;
        }

        /// <summary>
        /// May be used as an Adapter verification for existing connections established to adapters.
        /// This mode can no longer be put in Maintenance mode by MELVAVEL.
        /// The only means to return to Maintenance Mode is to preform a Serial Box Reset or power cycle the box.
        /// </summary>
        private bool RunIsConnected(ICommSerialPort serialPort)
        {
            // The connection check is exactly a full reset, with DoResetBox's six-byte rule
            // deciding the result.
            return DoResetBox(serialPort);
        }

        /// <summary>
        /// Sets the frequency and duty cycle of the internal signal generator.
        /// </summary>
        private bool DoSetFrequencyAndDutyCycle(ICommSerialPort serialPort, byte freq, byte line1, byte line2, byte line3)
        {
            // A six-byte frame: 'e', the frequency, the three duty-cycle bytes and CR. SendRequest
            // requires the box to return these same six bytes.
            var txbuf = new[]
                        {
                            (byte)PDIMCommandsIDs.PDIM_SET_FREQUENCY_AND_DUTY_CYCLE,
                            freq, line1, line2, line3, COMMAND_TERMINATOR
                        };

            var commandMetadata = new CommandMetadata()
            {
                CommandText = "e",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_FREQUENCY_AND_DUTY_CYCLE],
                CommandType = SerialLogCommandType.SetFrequencyAndDutyCycle
            };
            // The result is true only for a byte-for-byte echo of the frame. A null reply or any
            // differing byte gives false.
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Preforms a 24 volt vdrive turn on command.
        /// This command will always return response=OK, unless module has blown1 amp VMotor Circuitry Fuse.
        /// </summary>
        /// <param name="serialPort">Port Object</param>
        private bool DoSet24VOn(ICommSerialPort serialPort)
        {
            // 'P' followed by ASCII '1', not the number 1, selects on. DoSet24VOff sends ASCII
            // '0'.
            byte[] commandBuffer = new[] { (byte)PDIMCommandsIDs.PDIM_SET_24V_ON_OFF, (byte)'1', COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "P1",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_24V_ON_OFF],
                CommandType = SerialLogCommandType.SetSignal24V
            };
            // One retry is made after a 100 ms pause and a purge. The retry's result is returned
            // as is, so two failed echoes give false.
            if (!SendRequest(serialPort, commandBuffer, commandMetadata))
            {
                /*
                * It has been shown that Vdrive cannot be turned on without power cycling the modules power.
                * It is assumed that VMotor, VMotor_Fused or PDIM may be bad when seen.
                */
                System.Threading.Thread.Sleep(100);
                serialPort.Purge(PurgeScope.AllBuffers);
                return SendRequest(serialPort, commandBuffer, commandMetadata);
            }
            return true;
        }

        /// <summary>
        /// Preforms a 24 volt vdrive turn off command.
        /// </summary>
        private bool DoSet24VOff(ICommSerialPort serialPort)
        {
            // Unlike DoSet24VOn, the off request is not retried. A single mismatched echo returns
            // false.
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_SET_24V_ON_OFF, (byte)'0', COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "P0",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_24V_ON_OFF],
                CommandType = SerialLogCommandType.SetSignal24V
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Internal polarity of the external motor drive signal and set the drive voltage to the maximum supported by the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoSetPositivePolarityAndMaxVolts(ICommSerialPort serialPort)
        {
            // Frame: 'N', ASCII '+', 0xFF as the amplitude byte, and CR. Success requires an exact
            // four-byte echo.
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE, (byte)'+', (byte)0xFF, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "N+",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE],
                CommandType = SerialLogCommandType.SetPolarityAndMaxPWM
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Internal polarity of the external motor drive signal and set the drive voltage to the maximum supported by the module.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoSetNegativePolarityAndMaxVolts(ICommSerialPort serialPort)
        {
            // The same four-byte frame as the positive variant, with ASCII '-' in the polarity
            // position.
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE, (byte)'-', (byte)0xFF, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "N+",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE],
                CommandType = SerialLogCommandType.SetPolarityAndMaxPWM
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Supports the high speed option. It sets the 8 bit signal to the serial box and this will enable/disable 10ms internal autoPWM update.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="signal">8 bit signal. (bit 0 -- 0= disable AutoPWM, 1= turn on AutoPWM, bit 1 -- 1=9600 band, bit 2 -- 1=4800 baud, bit 3 -- not used).</param>
        private bool DoSetAutoPWM(ICommSerialPort serialPort, short signal)
        {
            // command should always have lsb and msb; msb not included
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_SET_AUTO_PWM, (byte)(signal & 0xFF), (byte)0x50, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "Y",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_AUTO_PWM],
                CommandType = SerialLogCommandType.SetAutoPWM
            };
            // The frame is 'Y', the low byte of signal, a fixed 0x50 byte and CR, and the echo
            // must match exactly. For example, signal 1 sends 'Y', 0x01, 0x50, CR.
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Sets the sets the PWM PDIM step as a percentage of the full 0-100% duty cycle range.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="dutyCycle">Duty cycle value.(0-255), duty cycle is multiply by 99.6/255 in the serial box code.</param>
        private bool DoSetAutoPWMX(ICommSerialPort serialPort, byte dutyCycle)
        {
            // A three-byte frame: 'X', the duty-cycle byte and CR. The duty cycle is sent
            // unscaled, and SendRequest requires an exact echo.
            var txbuf = new[]
                        {
                            (byte) PDIMCommandsIDs.PDIM_APPLY_FQ_SIGNAL, dutyCycle, COMMAND_TERMINATOR
                        };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "X",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_APPLY_FQ_SIGNAL],
                CommandType = SerialLogCommandType.SetAutoPWMX
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Sets the sets the frequency and amplitude.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="frequency">Frequency value.(0-255).</param>
        /// <param name="amplitude">Amplitude value.(0-255).</param>
        private bool DoSetFrequencyAndAmplitude(ICommSerialPort serialPort, byte frequency, byte amplitude)
        {
            // Uses the 'N' command byte, but position 1 holds the frequency byte where the
            // polarity commands put '+' or '-', and position 2 holds the amplitude instead of the
            // fixed 0xFF.
            var txbuf = new[]
            {
                (byte)PDIMCommandsIDs.PDIM_SET_POLARITY_AND_AMPLITUDE,
                frequency,amplitude,
                COMMAND_TERMINATOR
            };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "N",
                TextPlaceholder = "TIB {0} {1}:\t{2}",// This command is undocumented in the Serialbox Access Guide
                CommandType = SerialLogCommandType.SetPolarityAndMaxPWM
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Allows a grouping of two Group1 and Group2 opto isolators.
        /// The opto isolators can be grouped in arbitrary combinations from group 1 (Fan, F+, F-) and Group 2 (PWM, PSG, 24V)  
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="group1">Opto-group no.1 value. One of 0x17, 0x33, 0x66, 0xAA, 0xCC, 0x33.</param>
        /// <param name="group2">Opto-group no.2 value. One of 0x18, 0x34, 0x68, 0xA8, 0xD0, 0x38.</param>
        private bool DoSetOptoGroups(ICommSerialPort serialPort, byte group1, byte group2)
        {
            // A four-byte frame: 'T', group1, group2 and CR. The box must echo all four bytes for
            // a true result.
            var txbuf = new[]
                        {
                            (byte) PDIMCommandsIDs.PDIM_SET_OPTO_GROUPS,
                            group1, group2,
                            COMMAND_TERMINATOR
                        };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "T",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_OPTO_GROUPS],
                CommandType = SerialLogCommandType.SetOptoGroups
            };
            return SendRequest(serialPort, txbuf, commandMetadata);
        }

        /// <summary>
        /// Connections Test. This tests positive signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoTestPositiveDirectionConnections(ICommSerialPort serialPort)
        {
            // Sends 'C' and CR and passes only when the echoed five-byte reply has all four high
            // bits of byte 2 set.
            var txbuf = new[] { (byte)PDIMCommandsIDs.TEST_CONNECTION, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "C",
                TextPlaceholder = _commandText[PDIMCommandsIDs.TEST_CONNECTION],
                CommandType = SerialLogCommandType.TestConnection
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[5];
            // The last argument, 1000, is longer than the 300 used by the RPM and current reads.
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 1000) == rxbuf.Length
                && txbuf[0] == rxbuf[0])
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.ReadCurrentInputs);
                // Only the high nibble is tested. For example, 0xF3 passes (0xF3 & 0xF0 = 0xF0)
                // and 0xE0 fails (0xE0 & 0xF0 = 0xE0).
                return (rxbuf[2] & 0xF0) == 0xF0;
            }
            return false;
        }

        /// <summary>
        /// Connections Test. This tests positive signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="testData">Variable that will hold the test data</param>
        private bool DoTestPositiveDirectionConnections(ICommSerialPort serialPort, out byte testData)
        {
            // Unlike the overload without an out parameter, this returns the raw byte 2 and leaves
            // the pass/fail judgment to the caller. testData stays 0 on a short or non-echoed
            // reply.
            testData = 0;
            var txbuf = new[] { (byte)PDIMCommandsIDs.TEST_CONNECTION, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "C",
                TextPlaceholder = _commandText[PDIMCommandsIDs.TEST_CONNECTION],
                CommandType = SerialLogCommandType.TestConnection
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[5];
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 1000) == rxbuf.Length
                && txbuf[0] == rxbuf[0])
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.ReadCurrentInputs);
                // The value is returned unmasked. For example, a reply byte of 0xF3 gives testData
                // 0xF3, and the method returns true.
                testData = rxbuf[2];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Connections Test. This tests negative signal direction.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        /// <param name="testData">Variable that will hold the test data</param>
        private bool DoTestNegativeDirectionConnections(ICommSerialPort serialPort, out byte testData)
        {
            // Sends the same 'C' frame as the positive overload with an out parameter, and reads
            // and returns byte 2 in the same way.
            testData = 0;
            var txbuf = new[] { (byte)PDIMCommandsIDs.TEST_CONNECTION, COMMAND_TERMINATOR };

            var commandMetadata = new CommandMetadata()
            {
                CommandText = "C",
                TextPlaceholder = _commandText[PDIMCommandsIDs.TEST_CONNECTION],
                CommandType = SerialLogCommandType.TestConnection
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[5];
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 1000) == rxbuf.Length
                && txbuf[0] == rxbuf[0])
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.ReadCurrentInputs);
                // The raw byte 2 is passed out, and true is returned for any valid echoed reply.
                testData = rxbuf[2];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starterkit command.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoTStarterkit(ICommSerialPort serialPort)
        {
            // A two-byte 'r' and CR frame, the same as RunEnterPassthruMode's frame without the
            // inversion byte.
            var rxbuf = new[] { (byte)PDIMCommandsIDs.PDIM_STARTKIT, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "r",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_STARTKIT],
                CommandType = SerialLogCommandType.Startkit
            };
            SendRequest(serialPort, rxbuf, commandMetadata);
            // Always returns true. The echo comparison from SendRequest is ignored, so a failed
            // exchange only shows up in the logs.
            return true;
        }

        /// <summary>
        /// Sets Frequency out to the set values of the module unconnected signal output.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoApplyFrequencySignal(ICommSerialPort serialPort)
        {
            // The five-byte 'X' frame carries three fixed parameter bytes that this method does
            // not change.
            var rxbuf = new[] { (byte)PDIMCommandsIDs.PDIM_APPLY_FQ_SIGNAL, (byte)4, (byte)0xEE, (byte)0xB4, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "X",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_APPLY_FQ_SIGNAL],
                CommandType = SerialLogCommandType.SetAutoPWMX
            };
            SendRequest(serialPort, rxbuf, commandMetadata);
            // Returns true whatever the echo check gave, as with the start-kit command.
            return true;
        }

        /// <summary>
        /// After preforming a set4800 or set9600 command and box _does_ respond with OK, MELVAVEL 2.0 then tries to perform version command f
        /// with a 9600 or 4800 baud command to see if a response comes. before failing, but this never works. it seems that
        /// checking for next command will require a box reset to bring back communication to the box.
        /// This command is not called by iCOMM etc.  It is a way to communicate lower than 9600 speeds when being setup in this mode from high speed commands that take a few seconds.
        /// As communication continues at 2400, change speed back to 2400 and proceed.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoSetBaud4800(ICommSerialPort serialPort)
        {
            // A ten-byte 'q' frame of fixed bytes ending in CR. None of the bytes come from
            // arguments.
            var txbuf = new byte[] {
                (byte)PDIMCommandsIDs.PDIM_SET_BAUD_4800, 10,
                2, 0,
                0xA1, 0x53,
                0xB8, 0x30,
                0xA4, COMMAND_TERMINATOR
            };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "q",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_SET_BAUD_4800],
                CommandType = SerialLogCommandType.SetBaud4800
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[8];
            // Success needs eight bytes whose first byte is ASCII 'd', not an echo of 'q'. The
            // port's own baud rate is not changed here, and the runner restores the caller's rate
            // afterward.
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 500) == rxbuf.Length
                && rxbuf[0] == (byte)'d')
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.ReadCurrentInputs);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opto Test. Cals 24V supply to be turned on and then starts a vibration cycle where the board responds with result.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoPerformOptoTest(ICommSerialPort serialPort)
        {
            // Sends 'B' and CR and accepts any four-byte reply whose first byte echoes 'B'. The
            // result byte is logged but not returned.
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_PERFORM_OPTO_TEST, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "B",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_PERFORM_OPTO_TEST],
                CommandType = SerialLogCommandType.OptoGroupTest
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            var rxbuf = new byte[4];
            // The last argument, 1000, gives the longer wait also used by the connection tests.
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 1000) == rxbuf.Length
                && rxbuf[0] == txbuf[0])
            {
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.OptoGroupTest);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opto Test. Cals 24V supply to be turned on and then starts a vibration cycle where the board responds with result.
        /// </summary>
        /// <param name="serialPort">Serial port object.</param>
        private bool DoPerformOptoTest(ICommSerialPort serialPort, out byte result)
        {
            // result stays 0 unless a full four-byte echoed reply arrives.
            result = 0;
            var txbuf = new[] { (byte)PDIMCommandsIDs.PDIM_PERFORM_OPTO_TEST, COMMAND_TERMINATOR };
            var commandMetadata = new CommandMetadata()
            {
                CommandText = "B",
                TextPlaceholder = _commandText[PDIMCommandsIDs.PDIM_PERFORM_OPTO_TEST],
                CommandType = SerialLogCommandType.OptoGroupTest
            };
            CommHelper.LogTxToSerial(commandMetadata.CommandText, commandMetadata.TextPlaceholder, txbuf, commandMetadata.CommandType);
            var tmpLogVal = txbuf.ToCommaSeparatedHexString(txbuf.Length, 2);
            _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "TX: " + tmpLogVal);
            serialPort.Write(txbuf, txbuf.Length);

            // opto test has returned a 4th byte result, and ignores it.
            var rxbuf = new byte[4];
            if (serialPort.Read(rxbuf, rxbuf.Length, READ_STATUS_COMMAND, 1000) == rxbuf.Length
                && rxbuf[0] == txbuf[0])
            {
                // The test result is reply byte 1. Bytes 2 and 3 go only to the logs.
                result = rxbuf[1];
                tmpLogVal = rxbuf.ToCommaSeparatedHexString(rxbuf.Length, 2);
                _appLogger.Log(LogTypes.File, LogLevels.Debug, "SB", "RX: " + tmpLogVal);
                CommHelper.LogRxToSerial(rxbuf, SerialLogCommandType.OptoGroupTest);
                return true;
            }
            return false;
        }
        #endregion

        #region Auxiliares

        /// <summary>
        /// Shared request path for the set commands. It sends the request through CommHelper,
        /// passing the request length together with the fixed values 0xFF and 200, and then
        /// compares the reply with the request.
        /// </summary>
        private static bool SendRequest(ICommSerialPort serialPort, byte[] requestBuffer, CommandMetadata cmdMetadata = null)
        {
            var responseBuffer = CommHelper.SendRequest(_appLogger, serialPort, requestBuffer, 0xFF, requestBuffer.Length, cmdMetadata, 200);

            // return if there was no response
            if (responseBuffer == null)
            {
                // A null reply from CommHelper gives false rather than an exception.
                return false;
            }

            // The reply must equal the request in length and in every byte, including CR. For
            // example, a request of 'P', '1', CR accepts only 'P', '1', CR, so an extra trailing
            // byte also gives false.
            return requestBuffer.SequenceEqual(responseBuffer);
        }

        #endregion
    }
}
