/*
 * Each public operation first makes sure the serial port is open, then exchanges request and
 * response frames that AldazaProtocol builds, through PortWrite and PortRead. If PortNumber
 * holds the auto-detect value, the port is found by sending a scan command to every port in turn.
 * Command sequences go through RobustTransfer, which retries and accepts a two-frame reply, or
 * through NoRetriesTransfer for a single try. Tag reads and writes run their own retry loops,
 * which can resend the password sequence once. Callers learn the connection state from
 * ConnectedAldazaChangeEvent: null arguments when no device is found, otherwise firmware
 * version, battery percent and whether a tag answered.
 */
namespace MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using Communication.Base;
    using Communication.Nfc.Base;
    using DorsaTra.Common;
    using DorsaTra.Shared.ModulesCommunication.Events;
    using DorsaTra.Shared.ModulesCommunication.Interfaces;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;

    using SerialPort = Communication.Base.SerialPort;

    /// <summary>
    /// All members share one SerialPort and PortNumber, so calls must not overlap. Every exchange
    /// purges the buffers and then expects a reply of a known length.
    /// </summary>
    public class AldazaCommManager : CommManagerBase {
        const int DEFAULT_BAUD_RATE = 115200;

        /// <summary>
        /// ushort.MaxValue is used as a marker meaning "probe every port". It is never opened as a
        /// real port number by OpenCommunication.
        /// </summary>
        const ushort PORT_NUMBER_AUTO_DETECT = 65535;
        const int _delayBetweenReadWriteRetries = 200; //mseconds
        const int _delayAfterPortOpen = 100; //mseconds
        const int _alertNumBeeps = 3;
        const int _infoNumBeeps = 1;
        /// <summary>
        /// Together with the low threshold below, this maps battery millivolts linearly onto 0–100%
        /// in BatteryRemainingLife.
        /// </summary>
        const float HIGH_BATTERY_THRESHOLD_MV = 4200; // 100%
        const float LOW_BATTERY_THRESHOLD_MV = 3300;  // 0%

        readonly AldazaProtocol _protocol = new AldazaProtocol();
        /// <summary>
        /// Updated only when a status reply is accepted. FastReadTagData uses it to limit status
        /// refreshes to one every two seconds. Because it starts at construction time, the first
        /// refresh waits two seconds after the instance is created.
        /// </summary>
        DateTime _lastReadDeviceInfo = DateTime.Now;

        /// <summary>
        /// Makes the firmware and battery info line appear once per instance, not on every status
        /// poll.
        /// </summary>
        bool _aldazaFWVersionLogged = false;

        #region Constructor
        public AldazaCommManager(ICommunicationService commService, IAppLogger logger)
            : base(commService, logger) {
        }
        #endregion

        #region CommManagerBase members
        /// <summary>
        /// Succeeds only when a device answers the scan check. On success the port is left open and
        /// PortNumber holds the number of the port actually found.
        /// </summary>
        public bool OpenCommunication() {
            // With a single attempt the while loop runs at most once; both branches end it.
            int maxAttempts = 1;
            int attempt = 0;
            bool done = false;
            while(!done && attempt++ < maxAttempts) {
                if(PortNumber == PORT_NUMBER_AUTO_DETECT) {
                    // Any() stops at the first port whose scan reply matches. IsAldazaDevice
                    // closes every port that fails, so only the matching port stays open.
                    done = SerialPort.PortNumbers.Any(portNumber => IsAldazaDevice(portNumber));
                } else {
                    // The explicit port is opened and closed once to confirm it can be opened at
                    // all. IsAldazaDevice then opens it again for the scan.
                    if(!SerialPort.Open(PortNumber, DEFAULT_BAUD_RATE)) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,  
                            Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());
                        break;
                    }
                    SerialPort.Close();
                    // do a quick verification it is actually an aldaza device
                    done = IsAldazaDevice(PortNumber);
                    break;
                } // if( PortNumber == 65535 )
            }  // while(!done && attempt++ < maxAttempts)
            if(done) {
                // Takes everything after the first three characters of the port name, e.g. "COM12"
                // gives "12" and so 12. A name whose tail is not a number makes ushort.Parse
                // throw.
                PortNumber = ushort.Parse(SerialPort.PortName
                    .Substring(3, SerialPort.PortName.Length-4+1), CultureInfo.InvariantCulture);
            }
            return done;
        }

        public bool CloseCommunication() {
            return(true);
        }

        public bool IsComPortAutoDetect() {
            return(PortNumber == PORT_NUMBER_AUTO_DETECT);
        }
        #endregion

        #region API Methods

        /// <summary>
        /// The port must already be open, because this method never opens it. The steps run in
        /// order: clear file, end NFC operation (single try), set password, start NFC operation.
        /// Only the result of the last step is returned; failures in earlier steps are ignored. pwd
        /// needs at least four bytes, or indexing throws.
        /// </summary>
        public NfcCommManagerCodes PrepareForProgramming(byte[] pwd) {
            RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_CLEAR_FILE), 7);
            NoRetriesTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_END_NFC_OP), 7);
            // The payload is 0x01 followed by the first four password bytes. Any bytes after index
            // 3 are not sent.
            RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_M24LR_SET_PASSWORD, 
                new byte[] { 0x01, pwd[0], pwd[1], pwd[2], pwd[3] }), 7);
            return RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_START_NFC_OP), 7).Item1;
        }

        /// <summary>
        /// Same as PrepareForProgramming except that the file is not cleared, and the port is
        /// opened here if needed. If opening fails, a null-argument event tells listeners the
        /// device is gone.
        /// </summary>
        public NfcCommManagerCodes UnlockControl(byte[] pwd) {
            if( !SerialPort.IsOpen ) {
                if(!OpenCommunication()) {
                    CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                    return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                }
                Thread.Sleep(_delayAfterPortOpen);  // a delay was necessary after serial port initialization; why?
            }
            // Discards any reply still in the buffers so it cannot be matched to the commands
            // below.
            SerialPort.Purge(PurgeScope.ReadWrite);  //in case the board is already enrolled
            // The result is ignored, so a failure to end a previous NFC operation does not stop
            // the password and start steps.
            NoRetriesTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_END_NFC_OP), 7);
            RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_M24LR_SET_PASSWORD,
                new byte[] { 0x01, pwd[0], pwd[1], pwd[2], pwd[3] }), 7);
            return RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_START_NFC_OP), 7).Item1;
        }

        /// <summary>
        /// Only ends the NFC operation; its result is discarded and NO_ERROR is always returned.
        /// </summary>
        public NfcCommManagerCodes CleanupAfterProgramming() {
            NoRetriesTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_END_NFC_OP), 7);
            return NfcCommManagerCodes.NO_ERROR;
        }

        /// <summary>
        /// Every checksum area is cleared first, then each listed area is added in order. The first
        /// failing add returns its code. An empty list therefore leaves all areas cleared.
        /// </summary>
        public NfcCommManagerCodes SetupChecksummedArea(List<NfcChecksumArea> checksumArea) {

            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());

                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                // ClearAllChecksummedAreas reduces any failure to COMMUNICATION_ERROR, so the
                // exact device code from the clear step is not kept.
                var ret = ClearAllChecksummedAreas();

                if( ret != NfcCommManagerCodes.NO_ERROR ) {
                    return ret;
                }

                foreach(NfcChecksumArea ca in checksumArea) {
                    ret = RobustTransfer(BuildChecksumSetupRequest(ca.Index, ca.StartAddress, ca.Length), 7).Item1;
                    if(ret != NfcCommManagerCodes.NO_ERROR)
                        return ret;
                }

                return NfcCommManagerCodes.NO_ERROR;
            } finally {
                ClosePort();
            }

        } //public NfcCommManagerCodes SetupChecksummedArea(List<NfcChecksumArea> checksumArea)


        /// <summary>
        /// Single-area form of the list overload. It also clears all three areas first, so any area
        /// set up earlier is removed, not only the one at this index.
        /// </summary>
        public NfcCommManagerCodes SetupChecksummedArea(byte index, ushort startAddress, int length) {
            try {
                if (!SerialPort.IsOpen) {
                    if (!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());

                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);
                var ret = ClearAllChecksummedAreas();

                if (ret != NfcCommManagerCodes.NO_ERROR) {
                    return ret;
                }

                return RobustTransfer(BuildChecksumSetupRequest(index, startAddress, length), 7).Item1;
            } finally {
                ClosePort();
            }
        }
       
        /// <summary>
        /// The device file is cleared first, then each verification is sent in order. Any failing
        /// verification returns COMMUNICATION_ERROR rather than the code from the transfer. A
        /// failure to clear the file returns its own code.
        /// </summary>
        public NfcCommManagerCodes SetupDeviceVerifications(IList<AldazaVerification> aldazaVerifications) {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());

                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);
                Logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, Resources.ErrMsg_Clearing_file);
                var ret = RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_CLEAR_FILE), 7).Item1;

                if(ret != NfcCommManagerCodes.NO_ERROR) {
                    return ret;
                }

                Logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, Resources.ErrMsg_Setting_up_verifications);
                foreach(AldazaVerification verif in aldazaVerifications) {
                    ret = RobustTransfer(BuildVerificationSetupRequest(verif), 7).Item1;
                    if( ret != NfcCommManagerCodes.NO_ERROR ) {
                        return(NfcCommManagerCodes.COMMUNICATION_ERROR);
                    }
                }
                return(NfcCommManagerCodes.NO_ERROR);
            } finally {
                ClosePort();
            }
        }

        /// <summary>
        /// First asks for the entry count with a 9-byte reply, then reads each entry by index. All
        /// entries get the same download time stamp. deviceLogs stays null if the count request
        /// fails, and may be partly filled if a later entry fails or an exception is caught.
        /// Exceptions return MEMORY_ERROR.
        /// </summary>
        public NfcCommManagerCodes ReadDeviceLogs(out IList<NfcDeviceLog> deviceLogs) {
            deviceLogs = null;
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());
                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                var cmd = _protocol.BuildRequest(AldazaCommCommand.CMD_GET_ENTRY_COUNT);
                var dataRead = RobustTransfer(cmd, 9);
                if(dataRead.Item1 != NfcCommManagerCodes.NO_ERROR) {
                    Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                        Resources.ErrMsg_Could_not_obtain_logs_from_the_device);
                    return dataRead.Item1;
                }
                if(dataRead.Item2.Length >= 9) {
                    deviceLogs = new List<NfcDeviceLog>();
                    // The count is big-endian in bytes 5 and 6, e.g. 0x01 and 0x02 give 258
                    // entries.
                    int deviceLogCount = (dataRead.Item2[5] << 8 | dataRead.Item2[6]);
                    var now = DateTime.Now;
                    // The time stamp is built by hand as year-month-day, then hour-minute with a
                    // hyphen between them. Month, day, hour and minute are zero-padded to two
                    // digits.
                    string nowStr = $"{now.Year}-{now.Month:00}-{now.Day:00} {now.Hour:00}-{now.Minute:00}";
                    for(int i = 0; i < deviceLogCount; i++) {
                        // The entry index is sent big-endian, e.g. i = 300 gives 0x01, 0x2C.
                        cmd = _protocol.BuildRequest(AldazaCommCommand.CMD_GET_ENTRY,
                            new byte[] { (byte)((i & 0xFF00) >> 8), (byte)(i & 0x00FF )});
                        dataRead = RobustTransfer(cmd, NfcDeviceLogConstants.READ_LOG_MESSAGE_LENGTH);
                        if(dataRead.Item1 != NfcCommManagerCodes.NO_ERROR) {
                            Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                                Resources.ErrMsg_Could_not_obtain_logs_from_the_device);
                            return dataRead.Item1;
                        }
                        NfcDeviceLogCode enumValue;
                        // The status byte is turned into its decimal text and parsed as an
                        // NfcDeviceLogCode. DEVICE_LOG_UNKNOWN is used only when parsing fails.
                        if(!Enum.TryParse(dataRead.Item2[NfcDeviceLogConstants.LOG_STATUS_OFFSET].ToString(), true, out enumValue)) {
                            enumValue = NfcDeviceLogCode.DEVICE_LOG_UNKNOWN;
                        }
                        // The serial number is four little-endian bytes from SERIAL_NUMBER_OFFSET,
                        // e.g. 0x01 0x00 0x00 0x00 gives 1, before base-36 conversion. The program
                        // identifier is the 16 bytes starting at GUID_OFFSET, passed to the Guid
                        // byte-array constructor.
                        deviceLogs.Add(new NfcDeviceLog() {
                            DownloadTime = nowStr,
                            StatusCode = enumValue,
                            MotorSerialNumber = DorsaTra.Common.Utilities.DecToBase36(
                                                 dataRead.Item2[NfcDeviceLogConstants.SERIAL_NUMBER_OFFSET+3] << 24 |
                                                 dataRead.Item2[NfcDeviceLogConstants.SERIAL_NUMBER_OFFSET+2] << 16 |
                                                 dataRead.Item2[NfcDeviceLogConstants.SERIAL_NUMBER_OFFSET+1] << 8 |
                                                 dataRead.Item2[NfcDeviceLogConstants.SERIAL_NUMBER_OFFSET]),
                            ProgramIdentifier = new Guid(dataRead.Item2.Skip(NfcDeviceLogConstants.GUID_OFFSET).Take(16).ToArray()).ToString()
                        });
                    }
                    // Refreshes firmware and battery status and reports a tag in proximity after
                    // all entries were read.
                    GetDeviceInformation(true);
                    return NfcCommManagerCodes.NO_ERROR;
                }
            } catch(Exception e) {
                Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME, 
                    Resources.ErrMsg_An_exception_was_encountered_while_processing_the_data_read_from_the_NFC_device);
                Logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, Resources.ErrMsg_Exception + e.Message);
            }
            return NfcCommManagerCodes.MEMORY_ERROR;
        }

        /// <summary>
        /// Unlike the other operations, publishes no event when the port cannot be opened.
        /// Exceptions are logged and return MEMORY_ERROR.
        /// </summary>
        public NfcCommManagerCodes ClearDeviceLogs() {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                var cmd = _protocol.BuildRequest(AldazaCommCommand.CMD_CLEAR_ENTRY);
                var ret = RobustTransfer(cmd, 7);

                if(ret.Item1 != NfcCommManagerCodes.NO_ERROR) {
                    Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME, Resources.ErrMsg_Could_not_clear_Aldaza_logs);
                }
            
                return ret.Item1;
            } catch(Exception e) {
                Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME, 
                    Resources.ErrMsg_An_exception_was_encountered_while_clearing_Aldaza_device_logs);
                Logger.Error(LogTypes.Debug, Resources.LOGGING_MODULE_NAME, Resources.ErrMsg_Exception + e.Message);
            }
            return(NfcCommManagerCodes.MEMORY_ERROR);
        }

        /// <summary>
        /// Runs a load-file session: start load, one load per data section, a masked write to the
        /// configuration byte at address, then end load. The first failure refreshes status with no
        /// tag in proximity and returns that step's code. Full success refreshes status with the
        /// tag in proximity.
        /// </summary>
        public NfcCommManagerCodes WriteConfiguration(IList<NfcDataSectionEntry> data, int address, byte mask,
            byte value) {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            PortNumber == PORT_NUMBER_AUTO_DETECT ?
                                Resources.ErrMsg_Aldaza_device_not_found :
                                Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());

                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                //Open file
                var ret = RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_START_LOAD_FILE), 7).Item1;

                if(ret != NfcCommManagerCodes.NO_ERROR) {
                    GetDeviceInformation(false);
                    return ret;
                }
                //write data section
                foreach(NfcDataSectionEntry entry in data) {
                    ret = RobustTransfer(BuildLoadFileRequest(entry), 7).Item1;
                    if(ret != NfcCommManagerCodes.NO_ERROR) {
                        GetDeviceInformation(false);
                        return ret;
                    }
                }
                //write to configuration area
                ret = RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_MASK_WRITE,
                    new byte[] {
                        0x00,
                        (byte)((address >> 8) & 0xFF),
                        (byte)(address & 0xFF),
                        mask,
                        value
                    }), 7).Item1;
                if(ret != NfcCommManagerCodes.NO_ERROR) {
                    GetDeviceInformation(false);
                    return ret;
                }
                // Close file
                ret = RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_END_LOAD_FILE), 7).Item1;
                if(ret != NfcCommManagerCodes.NO_ERROR) {
                    GetDeviceInformation(false);
                    return ret;
                }
                GetDeviceInformation(true);
                return NfcCommManagerCodes.NO_ERROR;
                
            } finally {
                ClosePort();
            }
        }


        /// <summary>
        /// Checks that a tag answers a read of nfcSection without copying any data into it. Success
        /// needs one good reply within two tries, then a second good reply to a repeat of the same
        /// request. Any failure publishes a no-tag event and returns MEMORY_ERROR.
        /// </summary>
        public NfcCommManagerCodes FastReadTagData(NfcDataSectionEntry nfcSection) {
            NfcCommManagerCodes ret = NfcCommManagerCodes.MEMORY_ERROR;
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                int readTryCount = 0;
                var request = BuildReadNfcDataRequest(nfcSection);
                byte[] dataRead = null;

                do {
                    PortWrite(request);
                    // A read reply is the 5-byte header, the data, then 2 more bytes, e.g. 16 data
                    // bytes give a 23-byte reply.
                    dataRead = new byte[nfcSection.Data.Length + 7];
                    int bytesRead = PortRead(dataRead);

                    if (bytesRead >= dataRead.Length && _protocol.IsResponseToCommand(dataRead, AldazaCommCommand.CMD_READ_NFC_DATA))
                    {
                        break;
                    }
                    Thread.Sleep(_delayAfterPortOpen);
                } while (++readTryCount < 2);

                // A good reply breaks out with the count at 0 or 1. Two failed tries leave it at
                // 2.
                if (readTryCount >= 2)
                {
                    OnConnectedAldazaChangedEvent(false);
                    return NfcCommManagerCodes.MEMORY_ERROR;
                }

                // Reuses the request and buffer from the loop above. Only this second reply
                // decides the result and the proximity flag.
                PortWrite(request);
                var bytesRead2 = PortRead(dataRead);

                if (bytesRead2 >= dataRead.Length && _protocol.IsResponseToCommand(dataRead, AldazaCommCommand.CMD_READ_NFC_DATA))
                {
                    OnConnectedAldazaChangedEvent(true);
                    ret = NfcCommManagerCodes.NO_ERROR;
                }
                else
                {
                    OnConnectedAldazaChangedEvent(false);
                    return NfcCommManagerCodes.MEMORY_ERROR;
                }
                return ret;
            } 
            finally { 
                 // Polls device status at most every two seconds. ret is NO_ERROR only after the
                 // second reply succeeded, so that becomes the proximity flag.
                 if( SerialPort.IsOpen) {
                    var nextTimeElapsed = _lastReadDeviceInfo.AddSeconds(2);
                    if(DateTime.Now > nextTimeElapsed) {
                        GetDeviceInformation(ret == NfcCommManagerCodes.NO_ERROR);
                    }
                }
            }
        }


        /// <summary>
        /// Reads each section into its Data array in order and stops at the first section that
        /// fails. Each section gets up to three tries, and a password-error reply can trigger the
        /// password sequence once per call. When refreshDeviceInfo is set, status is refreshed
        /// afterwards: tag present on success, absent on failure. An empty list returns NO_ERROR
        /// with no exchange.
        /// </summary>
        public NfcCommManagerCodes ReadTagData(IList<NfcDataSectionEntry> data, bool refreshDeviceInfo = true) {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                // retryCount is shared across sections and reset to 0 after each success. A value
                // of 4 after the loop therefore always means the current section ran out of tries.
                int retryCount = 0, bytesRead = 0;
                bool password_hacked = false;
                foreach(NfcDataSectionEntry nfcSection in data) {
                    var request = BuildReadNfcDataRequest(nfcSection);
                    byte[] dataRead = null;

                    // The pre-increment allows three passes (1, 2, 3). A pass used for the
                    // password sequence also counts.
                    while(++retryCount < 4) {
                        PortWrite(request);
                        dataRead = new byte[nfcSection.Data.Length + 7];
                        bytesRead = PortRead(dataRead);
                        if (bytesRead < dataRead.Length || !_protocol.IsResponseToCommand(dataRead, AldazaCommCommand.CMD_READ_NFC_DATA)) {
                            // Needs at least three bytes so the status byte at index 2 can be
                            // read. password_hacked limits the password sequence to one run for
                            // the whole call, not one per section.
                            if (bytesRead > 2 && !password_hacked) {
                                password_hacked = ApplyPwdHack(dataRead);
                                if (password_hacked) {
                                    // Retries at once, without the retry delay, after the password
                                    // sequence has run.
                                    continue;
                                }
                            }
                            Thread.Sleep(_delayBetweenReadWriteRetries);
                        } else {
                            retryCount = 0;
                            break;
                        }
                    }
                    if(retryCount >= 4) {
                        if(refreshDeviceInfo) {
                            GetDeviceInformation(false);
                        }
                        // Any bytes received point to an unexpected reply; none points to no tag
                        // being in range. The two cases log different messages.
                        if(bytesRead > 0) {
                            Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                                Resources.ErrMsg_Unexpected_response_from_the_connected_device);
                        } else {
                            Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                                Resources.ErrMsg_No_response_Is_there_a_motor_within_range);
                        }
                        return NfcCommManagerCodes.COMMUNICATION_ERROR;
                    }
                    // Skips the 5-byte header and copies exactly Data.Length bytes, leaving the 2
                    // trailing bytes.
                    Array.Copy(dataRead, 5, nfcSection.Data, 0, nfcSection.Data.Length);
                } //foreach( NfcDataSectionEntry nfcSection in data )
            } finally {
                ClosePort();
            }

            if(refreshDeviceInfo) {
                GetDeviceInformation(true);
            }

            return(NfcCommManagerCodes.NO_ERROR);
        } //ReadTagData()

        /// <summary>
        /// Writes each section in order with up to three tries each, and can run the password
        /// sequence once, like ReadTagData. The port is opened straight from PortNumber, without
        /// the scan check or auto-detection that OpenCommunication does, and no event is published.
        /// Status is not refreshed here.
        /// </summary>
        public NfcCommManagerCodes WriteTagData(IList<NfcDataSectionEntry> data) {
            try {
                if(!SerialPort.IsOpen) {
                    if(!SerialPort.Open(PortNumber, DEFAULT_BAUD_RATE)) {
                        return NfcCommManagerCodes.ALDAZA_CONTROL_CANNOT_UNBLOCK;
                    }
                    Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                int retryCount = 0;
                bool password_hacked = false;
                foreach(NfcDataSectionEntry nfcSection in data) {
                    var request = BuildWriteNfcDataRequest(nfcSection);

                    while(++retryCount < 4) {
                        PortWrite(request);
                        // A write is acknowledged by a 7-byte reply to CMD_WRITE_NFC_DATA.
                        var dataRead = new byte[7];
                        int bytesRead = PortRead(dataRead);
                        if(bytesRead < dataRead.Length || !_protocol.IsResponseToCommand(dataRead, AldazaCommCommand.CMD_WRITE_NFC_DATA)) {
                            if (bytesRead > 2 && !password_hacked) {
                                password_hacked = ApplyPwdHack(dataRead);
                                if (password_hacked) {
                                    continue;
                                }
                            }
                            Thread.Sleep(_delayBetweenReadWriteRetries);
                        } else {
                            retryCount = 0;
                            break;
                        }
                    }
                    if(retryCount >= 4) {
                        Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                            Resources.ErrMsg_Unexpected_response_received_from_the_connected_device);
                        return NfcCommManagerCodes.COMMUNICATION_ERROR;
                    }
                } //foreach( NfcDataSectionEntry nfcSection in data )
            } finally {
                ClosePort();
            }
            return NfcCommManagerCodes.NO_ERROR;
        }

        /// <summary>
        /// Sends a status request and expects a 21-byte reply. It returns the firmware version and
        /// battery percent, and publishes them together with tagInProximity. On any failure it
        /// returns (false, null) without publishing an event. A successful reply also resets the
        /// two-second timer used by FastReadTagData.
        /// </summary>
        public (bool, IList<string>) GetDeviceInformation(bool tagInProximity = false) {
            if(!SerialPort.IsOpen) {
                if(!OpenCommunication()) {
                    Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                        PortNumber == PORT_NUMBER_AUTO_DETECT ?
                            Resources.ErrMsg_Aldaza_device_not_found :
                            Resources.ErrMsg_Could_not_open_port_COM + PortNumber.ToString());
                    return (false, null);
                }
                Thread.Sleep(_delayAfterPortOpen); // a delay was necessary after serial port initialization; why?
            }
            SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
            byte[] request = _protocol.BuildRequest(AldazaCommCommand.CMD_GET_STATUS);
            PortWrite(request);
            var responseData = new byte[21];
            var bytesRead = PortRead(responseData);
            // Battery millivolts are big-endian in bytes 5 and 6, e.g. 0x0E, 0xA6 give 3750 mV,
            // which BatteryRemainingLife turns into 50%. This is computed before the reply is
            // checked, but used only if the check passes.
            float batteryLevel = ((float)(responseData[5] << 8) 
                + responseData[6]); // in millivolts
            if(bytesRead == responseData.Length && 
                responseData[1] == 0xB) {
                    _lastReadDeviceInfo = DateTime.Now;
                    // Firmware version is three single-byte parts, e.g. 1, 4, 2 give "1.4.2".
                    string fwVersion = string.Format("{0}.{1}.{2}",
                    responseData[15],
                    responseData[16],
                    responseData[17]);
                OnConnectedAldazaChangedEvent(tagInProximity, fwVersion, $"{BatteryRemainingLife(batteryLevel)}%");
                if (!_aldazaFWVersionLogged) {
                    Logger.Info(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                        Resources.ErrMsg_Aldaza_NFC_FW + fwVersion +
                        Resources.ErrMsg_Battery_level + batteryLevel.ToString());
                    _aldazaFWVersionLogged = true;
                }
                // The list always holds exactly two strings in this order: firmware version, then
                // battery percent with a percent sign.
                return (true, new List<string>() { fwVersion, $"{BatteryRemainingLife(batteryLevel)}%" });
            }
            return (false, null); 
        }

        /// <summary>
        /// Plays three beeps at high volume. The finally block sets the volume back to low and
        /// swallows any exception from that step. It also runs after the early return when the port
        /// cannot be opened, so the low-volume command is attempted even then.
        /// </summary>
        public void AlertUser() {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        return;
                    }
                }
                // Waits 50 ms before purging, shorter than the delay other methods use after
                // opening the port.
                Thread.Sleep(50);
                SerialPort.Purge(PurgeScope.ReadWrite); 
                SetBeepVolume(AldazaVolumeLevel.VOLUME_HIGH);
                Beep(_alertNumBeeps);
            } finally {
            
                try {
                    SetBeepVolume(AldazaVolumeLevel.VOLUME_LOW);
                } catch{}
            } 
        }

        /// <summary>
        /// Same as AlertUser but with a single beep.
        /// </summary>
        public void InformUser() {
            try {
                if(!SerialPort.IsOpen) {
                    if(!OpenCommunication()) {
                        return;
                    }
                }
                Thread.Sleep(50);
                SerialPort.Purge(PurgeScope.ReadWrite); 
                SetBeepVolume(AldazaVolumeLevel.VOLUME_HIGH);
                Beep(_infoNumBeeps);
            } finally {
                try {
                    SetBeepVolume(AldazaVolumeLevel.VOLUME_LOW);
                } catch{}
            } 
        }


        #endregion API Methods



        #region Private Body

        /// <summary>
        /// Clears checksum areas 0, 1 and 2 in that order and stops at the first failure. Any
        /// failure is reported as COMMUNICATION_ERROR.
        /// </summary>
        NfcCommManagerCodes ClearAllChecksummedAreas() {
            for( int i=0; i < 3; i++) {
                if( RobustTransfer(BuildChecksumClearRequest((byte)i), 7).Item1 != NfcCommManagerCodes.NO_ERROR) {
                    return NfcCommManagerCodes.COMMUNICATION_ERROR;
                }
            }
            return NfcCommManagerCodes.NO_ERROR;
        }

        /// <summary>
        /// A reply is accepted only if it fills the buffer and byte 2 is zero. A 7-byte frame with
        /// byte 1 equal to 7 and byte 2 equal to 1 also counts as failure, but is not logged,
        /// because the transfer methods then read a second frame. Other failures log byte 2 in hex,
        /// or "n/a" when fewer than three bytes arrived.
        /// </summary>
        NfcCommManagerCodes VerifyResponse(int bytesReadCount, byte[] dataRead) {
            if(bytesReadCount < dataRead.Length || dataRead[2] != 0) {
                if(bytesReadCount != 7 || dataRead[1] != 7 || dataRead[2] != 1) {
                    string protCode = "n/a";
                    if(bytesReadCount > 2) {
                        protCode = "0x"+dataRead[2].ToString("X2");
                    }
                    Logger.Error(LogTypes.Communication, Resources.LOGGING_MODULE_NAME,
                        Resources.ErrMsg_Unexpected_response_received_from_the_connected_device+
                        Resources.ErrMsg_Comm_protocol_code+protCode);
                }
                return NfcCommManagerCodes.COMMUNICATION_ERROR;
            }
            return NfcCommManagerCodes.NO_ERROR;
        }

        /// <summary>
        /// Payload is the index, then start address and length, each big-endian. For example, index
        /// 1, start 0x0040 and length 300 give 01 00 40 01 2C. Lengths above 65535 lose their upper
        /// bits.
        /// </summary>
        byte[] BuildChecksumSetupRequest(byte index, ushort startAddress, int length) {
            var data = new List<byte>() {
                index, // Index of the memory checksummed area
                (byte)((startAddress >> 8) & 0xFF),
                (byte)(startAddress & 0xFF),
                (byte)((length >> 8) & 0xFF), 
                (byte)(length & 0xFF)
            };

            return(_protocol.BuildRequest(AldazaCommCommand.CMD_ADD_CHECK_AREA, data.ToArray()));
        }
        byte[] BuildChecksumClearRequest(byte index) {
            var data = new List<byte>() {
                index
            };
            return _protocol.BuildRequest(AldazaCommCommand.CMD_DEL_CHECK_AREA, data.ToArray());
        }

        /// <summary>
        /// Builds a 12-byte payload in the order the device reads it. Comparison must hold at least
        /// two bytes. Index is cut to one byte and Address to its low 16 bits.
        /// </summary>
        byte[] BuildVerificationSetupRequest(AldazaVerification verificationData) {
            var data = new List<byte>() {
                (byte)verificationData.Index,
                (byte)((verificationData.Address >> 8) & 0xFF),
                (byte)(verificationData.Address & 0xFF),
                verificationData.Comparison[0],
                verificationData.Comparison[1],
                verificationData.Dependency,
                verificationData.Value0,
                verificationData.Value1,
                verificationData.Value2,
                verificationData.Value3,
                verificationData.Op,
                verificationData.Mask
            };
            
            return _protocol.BuildRequest(AldazaCommCommand.CMD_SET_VERIF_VALUES, data.ToArray());
        }

        /// <summary>
        /// Payload is the big-endian address followed by the section data unchanged.
        /// </summary>
        byte[] BuildLoadFileRequest(NfcDataSectionEntry entry) {
            var data = new List<byte>() {
                (byte)((entry.Address >> 8)&0xFF),
                (byte)(entry.Address&0xFF)
            };
            data.AddRange(entry.Data);
            return _protocol.BuildRequest(AldazaCommCommand.CMD_LOAD_FILE, data.ToArray());
        }

        /// <summary>
        /// Payload is the big-endian address and the big-endian data length, four bytes in all.
        /// That matches the 4 passed as the last argument.
        /// </summary>
        byte[] BuildReadNfcDataRequest(NfcDataSectionEntry entry) {
            var data = new List<byte>() {
                (byte)((entry.Address >> 8)&0xFF),
                (byte)(entry.Address&0xFF),
                (byte)(entry.Data.Length >> 8), (byte)(entry.Data.Length & 0xFF), 
            };
            return _protocol.BuildRequest(AldazaCommCommand.CMD_READ_NFC_DATA, data.ToArray(), 4);
        }

        /// <summary>
        /// The last argument is the payload length: two address bytes plus the data.
        /// </summary>
        byte[] BuildWriteNfcDataRequest(NfcDataSectionEntry entry) {
            var data = new List<byte>() {
                (byte)((entry.Address >> 8)&0xFF),
               (byte)(entry.Address&0xFF),
            };
            data.AddRange(entry.Data);
            return _protocol.BuildRequest(AldazaCommCommand.CMD_WRITE_NFC_DATA, data.ToArray(), entry.Data.Length + 2);
        }

 

        /// <summary>
        /// Purges both buffers before each request, so a late reply to an earlier command cannot be
        /// read as the answer to this one. For the same reason, the second frame in the transfer
        /// methods is read without writing again.
        /// </summary>
        void PortWrite(byte[] request) {
            SerialPort.Purge(PurgeScope.ReadWrite);
            SerialPort.Write(request, request.Length);
            Logger.Log(LogTypes.Debug, LogLevels.Trace, Resources.LOGGING_MODULE_NAME,
                "TX: "+request.ToCommaSeparatedHexString(request.Length, 2));
        }

        /// <summary>
        /// Returns how many bytes actually arrived, which may be fewer than the buffer length.
        /// Callers compare this count with the buffer length to detect short or missing replies.
        /// Only that many bytes are traced.
        /// </summary>
        int PortRead(byte[] response) {
            int bytesRead = SerialPort.Read(response, response.Length, 105*10);
            Logger.Log(LogTypes.Debug, LogLevels.Trace, Resources.LOGGING_MODULE_NAME,
                "RX: "+response.ToCommaSeparatedHexString(bytesRead, 2));
            return bytesRead;
        }


        /// <summary>
        /// Tries up to four times until a full 7-byte reply arrives. The reply content is not
        /// checked, and the method does nothing more if all four tries come up short.
        /// </summary>
        void SetBeepVolume(AldazaVolumeLevel level) {
            byte[] cmd = _protocol.BuildRequest(AldazaCommCommand.CMD_BEEP_MODE, new byte[] { (byte)level });
            for(int retryCount = 0; retryCount < 4; retryCount++) {
                PortWrite(cmd);
                var data = new byte[7];
                int bytesRead = PortRead(data);
                if(bytesRead == data.Length) {
                    break;
                }
            }
        }

        /// <summary>
        /// Sends one beep command per beep and reads each 7-byte reply only to take it out of the
        /// way. The count is not checked.
        /// </summary>
        void Beep(int count) {
            var cmd = _protocol.BuildRequest(AldazaCommCommand.CMD_BEEP);
            while(count-- > 0) {
                PortWrite(cmd);
                var responseData = new byte[7];
                int _ = PortRead(responseData);
            }
        }


        /// <summary>
        /// Opens the port and sends a scan request. The device is accepted only if a 7-byte reply
        /// arrives whose first five bytes match one of the two fixed patterns. On a match the port
        /// is left open for the caller; otherwise it is closed and a null-argument event is
        /// published.
        /// </summary>
        bool IsAldazaDevice(ushort portNumber) {
            bool isAldazaDevice = false;
            try {
                Logger.Debug(LogTypes.Debug, "", Resources.ErrMsg_port_number+portNumber.ToString());
                if(!SerialPort.Open(portNumber, DEFAULT_BAUD_RATE)) {
                    return false;
                }
                SerialPort.Purge(PurgeScope.ReadWrite);  //  clear in case something is already in the buffers
                var request = _protocol.BuildRequest(AldazaCommCommand.CMD_SCAN);
                PortWrite(request);
                var responseData = new byte[7];
                var bytesRead = PortRead(responseData);
                isAldazaDevice = (bytesRead >= responseData.Length) && 
                    (responseData.Take(5).SequenceEqual(new byte[] { _protocol.CMD_PREFFIX, 0x23, 0, 0, 0 }) ||
                     responseData.Take(5).SequenceEqual(new byte[] { _protocol.CMD_PREFFIX, 0x21, 0, 0, 0 }));

                if(!isAldazaDevice) {
                    CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(null);
                }

                return isAldazaDevice;
            } finally {
                if(SerialPort.IsOpen && !isAldazaDevice) {
                    SerialPort.Close();
                }
            }
        }

        (NfcCommManagerCodes, byte[]) RobustTransfer(byte[] req, int bytesExpecting) {
            NfcCommManagerCodes ret = NfcCommManagerCodes.NO_ERROR;
            int retryCount = 0;
            bool expectedResponse = false;
            var dataRead = new byte[bytesExpecting];

            while(++retryCount < 5 && !expectedResponse) {
                PortWrite(req);
                int bytesRead = PortRead(dataRead);
                ret = VerifyResponse(bytesRead, dataRead);
                if(bytesRead == bytesExpecting && dataRead[1] == 7 && dataRead[2] == 1) {
                    bytesRead = PortRead(dataRead);
                    ret = VerifyResponse(bytesRead, dataRead);
                }
                expectedResponse = (ret == NfcCommManagerCodes.NO_ERROR);
            }
            return(ret, dataRead);
        } //RobustTransfer()

        (NfcCommManagerCodes, byte[]) NoRetriesTransfer(byte[] req, int bytesExpecting) {
            var dataRead = new byte[bytesExpecting];
            PortWrite(req);
            int bytesRead = PortRead(dataRead);
            NfcCommManagerCodes ret = VerifyResponse(bytesRead, dataRead);
            if(bytesRead == bytesExpecting && dataRead[1] == 7 && dataRead[2] == 1) {
                bytesRead = PortRead(dataRead);
                ret = VerifyResponse(bytesRead, dataRead);
            }
            return(ret, dataRead);
        } //NoRetriesTransfer()

        /// <summary>
        /// Clamps to 0 and 100 and otherwise interpolates linearly, truncating the result. For
        /// example, 3750 mV gives (450 × 100) / 900 = 50, and 4000 mV gives 77.
        /// </summary>
        int BatteryRemainingLife(float milliVolts) {
            if(milliVolts >= HIGH_BATTERY_THRESHOLD_MV) {
                return 100;
            } else if(milliVolts <= LOW_BATTERY_THRESHOLD_MV) {
                return 0;
            }
            return (int)(((milliVolts - LOW_BATTERY_THRESHOLD_MV) * 100) / (HIGH_BATTERY_THRESHOLD_MV - LOW_BATTERY_THRESHOLD_MV));
        } //public int BatteryRemainingLife(float milliVolts)

        /// <summary>
        /// Empty strings are the defaults, so listeners get non-null text. Battery level is copied
        /// only when a firmware version is given, so a call with just the proximity flag sends
        /// empty strings for both.
        /// </summary>
        void OnConnectedAldazaChangedEvent(bool tagInProximity = false, string fwVersion = null, string batteryLevel = null) {
            var args = new ConnectedAldazaChangeEventArgs { TagInProximity = tagInProximity, NfcFirmwareVersion = string.Empty, BatteryLevel = string.Empty };
            if(!string.IsNullOrEmpty(fwVersion)) {
                args.NfcFirmwareVersion = fwVersion;
                args.BatteryLevel = batteryLevel;
            }
            CommService.PublishEvent<ConnectedAldazaChangeEvent, ConnectedAldazaChangeEventArgs>(args);
        }

        void ClosePort() {
        }

        /// <summary>
        /// Acts only when status byte 2 is 14 or 12. It then ends the NFC operation, sets the
        /// password to a fixed value and starts the NFC operation again, and returns true so the
        /// caller retries without delay. Results of these three steps are not checked.
        /// </summary>
        bool ApplyPwdHack(byte[] rsp) {
            if (rsp[2] == 14 ||
               rsp[2] == 12
            ) {
                // Force a password reset
                NoRetriesTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_END_NFC_OP), 7);
                RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_M24LR_SET_PASSWORD,
                    new byte[] { 0x01, 0x0, 0x0, 0x0, 0x0 }), 7);
                RobustTransfer(_protocol.BuildRequest(AldazaCommCommand.CMD_START_NFC_OP), 7);
                return true;
            }
            return false;
        }


        #endregion
    }
}
