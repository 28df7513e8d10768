/*
 * Drives a motor service session over one serial port. It finds and opens the port where the
 * serial box answers, puts the box into passthru (or RS485 plus motor transparent mode) and the
 * motor into test mode, then forwards reads, writes and tests to the box and motor helpers. Two
 * cached flags, _isPassthruActive and _isTestModeActive, record what the code believes the link
 * state is. Most motor calls run EnsurePasstruAndTestModeActive first and go ahead only when both
 * flags are true, and opening or closing the port clears them. Torque and airflow tests hand the
 * running motor to a background loop that shares torque demand, pause and failure-callback fields
 * with the calling thread and ends through a cancellation token and _torqueEndSema. Development
 * unit speed tests instead queue descriptor commands on a lazily created message processor, and
 * descriptor events keep adding to that queue.
 */
namespace DorsaTra.Shared.Communication.SerialBox.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using global::MELVAVEL.Shared.ApplicationSettings.Base;
    using global::MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using global::MELVAVEL.Shared.Communication.Base;
    using global::DorsaTra.Common;
    using global::DorsaTra.Shared.Communication.SerialBox.Exceptions;
    using global::DorsaTra.Shared.Communication.SerialBox.Implementation.DevUnit;
    using global::DorsaTra.Shared.Communication.SerialBox.Interfaces;
    using global::DorsaTra.Shared.DevelopmentUnitDescriptor;
    using global::DorsaTra.Shared.DevelopmentUnitDescriptor.Interfaces;
    using global::DorsaTra.Shared.ModulesCommunication.Events;
    using global::DorsaTra.Shared.ModulesCommunication.Events.Args;
    using global::DorsaTra.Shared.ModulesCommunication.Interfaces;
    using global::DorsaTra.Utilities.Logging;
    using global::DorsaTra.Utilities.Logging.Interfaces;

    /// <summary>Represents implementation of SerialBox communication services.</summary>
    public class CommManager : CommManagerBase, ICommManager
    {
        /// <summary>
        /// Baud rate passed to every SerialPort.Open call, both when scanning all ports and when
        /// opening a known or overridden port.
        /// </summary>
        private const int DEFAULT_BAUD_RATE = 4800;

        /// <summary>
        /// Milliseconds between MaintainTestMode keep-alive requests while the advanced torque ramp
        /// is paused, so 20000 means one request per 20 seconds of pause.
        /// </summary>
        private const int FREQUENCY_OF_TEST_MODE_REQUEST = 20000;

        /// <summary>
        /// Used as a period in milliseconds, not as a rate. The ramp loop waits this long between
        /// torque steps, the ramp builder divides the slew time by it to size the step list, and
        /// the discrete speeds test passes it with the speed feedback request.
        /// </summary>
        private const int MIN_FREQUENCY_OF_TORQUE_CHANGES = 300;

        /// <summary>
        /// Smallest slew time, in seconds, that TorqueTestVerifyArguments accepts: 4 throws and 5
        /// passes.
        /// </summary>
        private const int MIN_TORQUE_TEST_SLEW_DURATION = 5;

        /// <summary>
        /// Converts slew seconds to milliseconds in the ramp builder, and is passed as the third
        /// RunAtTorque argument in the ramp loop.
        /// </summary>
        private const int MS_PER_SECOND = 1000;

        /// <summary>
        /// Serial box helper, created once in the constructor and used for every box command. It is
        /// also handed to the development unit message processor when a speed test starts.
        /// </summary>
        private readonly Interfaces.ICommSerialBox _serialBox;

        /// <summary>
        /// Motor protocol helper. It is not readonly because RunMotorDSI and StopMotorFromRunning
        /// put an AirKomMotorV2 in place and RunMotor and RunMotorPWM put a CommMotor back, so
        /// every other method talks to whichever instance was set last.
        /// </summary>
        private Interfaces.ICommMotor _motor;

        /// <summary>
        /// Read for MiscellaneousSettings.TransparentModeEnabled, which decides between RS485 plus
        /// motor transparent mode and box passthru whenever passthru is entered.
        /// </summary>
        private readonly IApplicationSettingsServiceBase _appSettingsServiceBase;

        /// <summary>
        /// Set in the finally block of both background torque loops and waited on for up to two
        /// seconds by EndTorqueTest, so the caller can tell when the loop has finished its cleanup.
        /// Because it auto-resets, one Set releases one wait.
        /// </summary>
        private readonly AutoResetEvent _torqueEndSema = new AutoResetEvent(false);

        /// <summary>
        /// Shared by torque tests and development unit tests. Cancelling it ends whichever
        /// background work is running, and OnSerialPortsListChangedEvent cancels it when the open
        /// port disappears. Torque test starts dispose and replace it, and dev unit starts replace
        /// it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// True once passthru or transparent mode has been entered. CloseCommunication, a
        /// known-port open, dev unit stops and port removal clear it, so the next motor command
        /// enters passthru again.
        /// </summary>
        private bool _isPassthruActive;

        /// <summary>
        /// True while the motor is believed to be in test mode. OpenCommunication clears it on
        /// every call and failed motor commands clear it, so EnsurePasstruAndTestModeActive enters
        /// test mode again the next time.
        /// </summary>
        private bool _isTestModeActive;

        /// <summary>
        /// Port number forced by CommPortOverrideEvent. The value ushort.MaxValue - 1 (65534) means
        /// no override, and any other value makes OpenCommunication try only that port. By
        /// contrast, ushort.MaxValue in PortNumber means no port is known yet and every port is
        /// scanned.
        /// </summary>
        private ushort CommPortOverride = ushort.MaxValue - 1;

        /// <summary>
        /// Set by RunMotorDSI so that StopMotorFromRunning takes the AirKomMotorV2 stop path.
        /// StopMotorFromRunning clears it in its finally block.
        /// </summary>
        private bool _runningDSI = false;

        /// <summary>
        /// Supplies the InvertComm setting passed when entering passthru, and the registered and
        /// connected motor records that IsConnectedMotorChanged reads and updates.
        /// </summary>
        private readonly ISharedVariablesService _sharedVariablesService;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CommManager"/> class.
        /// </summary>
        /// <param name="logger">Refernece to an <see cref="IAppLogger"/> that is used for communication module logging.</param>
        /// <param name="appSettingsServiceBase">Reference to this service is made because Express EV turns off the sb.</param>
        public CommManager(ICommunicationService commService, IAppLogger logger, IApplicationSettingsServiceBase appSettingsServiceBase, ISharedVariablesService sharedVariablesService)
            : base(commService, logger)
        {
            _appSettingsServiceBase = appSettingsServiceBase;

            // The box helper and the default CommMotor are built with the same logger. Later
            // methods may replace _motor but never _serialBox.
            _serialBox = new CommSerialBox(logger);
                       
            _motor = new CommMotor(logger);

            // The application closing event disposes the serial port. The override event sets
            // CommPortOverride, which changes how every later OpenCommunication picks its port.
            this.CommService.SubscribeToEvent<ApplicationClosingEvent>(this.OnApplicationClosingEvent);

            this.CommService.SubscribeToEvent<CommPortOverrideEvent, CommPortOverrideEventArgs>(this.OnCommPortOverrideEvent);

            _sharedVariablesService = sharedVariablesService;
        }
        
        /// <summary>Opens communication using all possible ports in the system if no port number is known.</summary>
        public bool OpenCommunication()
        {
            // Retries are on by default, so an open attempt makes up to three rounds before giving
            // up.
            return this.OpenCommunication(true);
        }
        
        /// <summary>Opens communication using all possible ports in the system if no port number is known.</summary>
        /// <returns>true if there is serial box connected; false otherwise.</returns>
        public bool OpenCommunication(bool useRetries)
        {
            //Validate operation
            string msg;

            // During a torque test the port belongs to the background loop, so opening is refused
            // and false returned without touching the port.
            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }

            // The lock keeps two callers from scanning or opening ports at the same time.
            lock (this.SyncObject)
            {
                try
                {
                    // An override takes precedence over both the remembered PortNumber and a full
                    // scan.
                    if (CommPortOverride != ushort.MaxValue - 1)
                    {
                        return DoOpenCommunicationPortOverride(useRetries);
                    }
                    else
                    {
                        return DoOpenCommunication(useRetries);
                    }
                }
                finally
                {
                    // Runs after every open attempt, whether it succeeded or not. A fresh or
                    // reopened port says nothing about the motor, so test mode is forgotten and
                    // EnsurePasstruAndTestModeActive will enter it again. _isPassthruActive is
                    // handled inside the open helpers instead.
                    _isTestModeActive = false;
                }
            }
        }
        
        /// <summary>Closes the communication.</summary>
        /// <returns>true if the communication port has been successfully closed; otherwise - false.</returns>
        public bool CloseCommunication()
        {
            // The default overload exits motor test mode before the box is reset and the port
            // closed.
            return this.CloseCommunication(true);
        }
        
        /// <summary>Closes the communication.</summary>
        /// <param name="exitTestMode">Set to true if we want to exit the test mode.</param>
        /// <returns>true if the communication port has been successfully closed; otherwise - false.</returns>
        public bool CloseCommunication(bool exitTestMode)
        {
            try
            {

                // With the port open, the order is fixed: test mode is exited first, then the box
                // is reset and the passthru flag cleared, then the port is closed. The next motor
                // command therefore has to enter passthru again.
                if (this.SerialPort.IsOpen)
                {
                    if (exitTestMode)
                    {
                        // ExitTestMode returns early without sending anything while a torque test
                        // is in progress, but the reset and close below still happen.
                        this.ExitTestMode();
                    }

                    _serialBox.ResetBox(this.SerialPort);
                    _isPassthruActive = false;
                    SerialPort.Close();
                }
                else
                {
                    // A closed port is logged and turned into an exception so that the shared
                    // catch below logs it as an error too. No exception leaves this method.
                    string msg = $"CloseCommunication: Port '{this.SerialPort.PortName}' is not open.";
                    Logger.Log(
                               LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               msg,
                               null,
                               "");
                    throw new CommMotorException(msg);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                               LogTypes.ServiceTool,
                               Resources.LOGGING_MODULE_NAME,
                               $"{ex.Message}",
                               ex,
                               "");
            }
            return true;

        }
        
        /// <summary>Determines whether a serial box is connected.</summary>
        /// <returns>true if a serial box is connected; otherwise, false.</returns>
        public bool IsSerialBoxConnected()
        {
            //Validate operation
            string msg;

            // Refused during a torque test so the probe cannot interleave with the background
            // loop's commands. The lock then keeps it apart from other callers.
            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }

            lock (this.SyncObject)
            {
                return _serialBox.IsConnected(this.SerialPort);
            }
        }

        /// <summary>Determines whether a motor is connected.</summary>
        /// <returns>true if a motor is connected; otherwise, false.</returns>
        public bool IsMotorConnected()
        {
            try
            {
                // Short-circuit evaluation means OpenCommunication is called only when the port is
                // closed. An already open port is used as it is.
                if (!SerialPort.IsOpen && !OpenCommunication())
                {
                    // PortNumber of ushort.MaxValue means no port was ever found. The log
                    // therefore tells a known port that failed to open apart from no box being
                    // detected at all.
                    if (PortNumber != ushort.MaxValue)
                    {
                        Logger.Log(
                                   LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not open COM port {this.PortNumber} Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    else
                    {
                        Logger.Log(
                                   LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not detect a connected SB. Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    return false;
                }

                // The transparent mode setting decides between RS485 plus motor transparent mode
                // and box passthru. Either way the motor's reply decides the result.
                if (_appSettingsServiceBase.MiscellaneousSettings.TransparentModeEnabled)
                {
                    _serialBox.EnterRS485Mode(SerialPort);
                    return _motor.EnterTransparentMode(this.SerialPort);
                }

                // ExitTestMode serves as the probe here: its success means the motor answered
                // through the link. The passthru flag is set, but the finally block closes the
                // port and clears it again.
                _isPassthruActive = _serialBox.EnterPassthruMode(SerialPort, _sharedVariablesService.InvertComm);
                return _motor.ExitTestMode(this.SerialPort);
            }
            finally
            {
                // Always closes without exiting test mode, even when the port was already open on
                // entry, so callers have to reopen afterwards. If the open itself failed,
                // CloseCommunication logs and swallows the closed-port case.
                CloseCommunication(false);
            }
        }
        
        /// <summary>Exits the test mode.</summary>
        /// <returns>true on success, false otherwise.</returns>
        public bool ExitTestMode()
        {
            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }

            // The open-and-passthru path runs only for a closed port. If the port is already open,
            // the command is sent as it is and relies on passthru already being in place.
            if (!this.SerialPort.IsOpen)
            {
                if (!this.OpenCommunication())
                {
                    return false;
                }

                // Since we opened the communication, ensure passthru but
                // don't force passthru reset if it's already active
                this.EnsurePasstruActive(false);
            }
            
            return _motor.ExitTestMode(this.SerialPort);
        }
        
        /// <summary>Returns Serial Box version or int.MaxValue on failure.</summary>
        /// <returns>The Serial Box version or int.MaxValue on failure.</returns>
        public int GetSerialBoxVersion()
        {
            //Validate operation
            string msg;

            // int.MaxValue is the failure value returned during a torque test, matching the value
            // the summary promises on failure.
            if (!this.IsOperationAllowed(out msg))
            {
                return int.MaxValue;
            }

            lock (this.SyncObject)
            {
                return _serialBox.GetVersion(this.SerialPort);
            }
        }
        
        /// <summary>Requests motors product type.</summary>
        /// <param name="rev">Out param receives motor rev.</param>
        /// <param name="mpt">Out param receives motor type: the return value of this method called with this parameter equal true.</param>
        /// <returns>MotorProductTypeRevision struct or null if the request has failed.</returns>
        public bool GetMotorProductType(out byte rev, out byte mpt)
        {
            // Preset so the out values are defined when the method returns false before the motor
            // is asked.
            rev = 0xFF;
            mpt = SerialBox.Constants.MPT_NOT_READ;

            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }

            // The result is not checked here. The flags this call leaves behind decide below
            // whether the motor is asked.
            this.EnsurePasstruAndTestModeActive();

            try
            {
                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    // Unlike the ProductTypes overload, this one takes the motor out of test mode
                    // in the finally block on every path, including a failed read or a link
                    // failure. Each call therefore pays for a full passthru and test-mode entry.
                    return _motor.GetMotorProductType(this.SerialPort, out rev, out mpt);
                }
                
                return false;
            }
            finally
            {
                // Perform the standard cleanup required for the express methodology
                this.DoExitTestMode();
            }
        }

        /// <summary>Requests motors product type in a manner that is compatible with express EV.</summary>
        /// <param name="mpt">Out param receives motor type: the return value of this method called with this parameter equal true.</param>
        /// <returns>MotorProductTypeRevision struct or null if the request has failed.</returns>
        public bool GetExpressMotorProductType(out byte mpt)
        {
            mpt = SerialBox.Constants.MPT_NOT_READ;
            byte rev = 0xFF;

            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }
        
            // No link setup and no lock: the caller must already have the port open with passthru
            // active and the motor in test mode. Any exception from the motor layer becomes false.
            try
            {
                // Do a single motor request on the already existing connection
                return _motor.GetMotorProductType(this.SerialPort, out rev, out mpt);
            }
            catch (Exception)
            {
                return false;
            }
        }
                
        /// <summary>Requests motors product type.</summary>
        /// <param name="testModeActive">
        /// Flag to indicate if the motor has been placed in test mode, and shouldn't be shut down upon return of the request.TestModeFlagEnable.
        /// </param>
        /// <returns>MotorProductTypeRevision struct or null if the request has failed.</returns>
        public ProductTypes GetMotorProductType(bool testModeActive = false)
        {
            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                // Fail is returned both when the operation is refused during a torque test and for
                // any link failure below.
                return ProductTypes.Fail;
            }

            lock (this.SyncObject)
            {
                // With testModeActive true the caller vouches for the link, but both cached flags
                // must still be true or Fail is returned.
                if (!testModeActive)
                {
                    this.EnsurePasstruAndTestModeActive();
                }

                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    // The lock covers both the link setup and the motor read, so another caller
                    // cannot change modes in between.
                    return RequestMotorType();
                }
            }

            return ProductTypes.Fail;
        }

        /// <summary>Request the motor type.</summary>
        /// <returns>The motor type based on the MPT.</returns>
        private ProductTypes RequestMotorType()
        {
            byte rev, mpt;

            // We retry once in case the motor timed out. A second attempt will confirm that we actually have a connection issue.
            if (!_motor.GetMotorProductType(this.SerialPort, out rev, out mpt))
            {
               _motor.GetMotorProductType(this.SerialPort, out rev, out mpt);
            }

            // The type is built from the mpt byte left by the last attempt made. Enum.ToObject
            // accepts any number, so an mpt with no named ProductTypes member still yields a
            // ProductTypes value holding that number instead of throwing.
            return (ProductTypes)Enum.ToObject(typeof(ProductTypes), Convert.ToInt32(mpt));
        }
        
        /// <summary>Determines whether the connected motor has changed.</summary>
        /// <param name="connectedMotorType">If changed, we populates the connected motor type.</param>
        /// <returns>True if the connected motor is changed; otherwise, false.</returns>
        public bool IsConnectedMotorChanged(out int connectedMotorType)
        {
            // The work runs on a thread-pool task while this thread blocks on Result. A caller
            // that already holds SyncObject would therefore wait forever on the locks taken inside
            // GetMotorProductType. Exceptions reach the caller wrapped in AggregateException.
            var changedTask =  Task.Run(() =>
            {
                int type = (int)this.GetMotorProductType();

                // A Fail result also counts as a change whenever the stored identifier differs,
                // and it marks the connected motor as not connected below.
                bool changed = type != _sharedVariablesService.ConnectedMotor.MotorTypeIdentifier;

                if (changed)
                {
                    string firmwareVersion;

                    // A failed firmware read still publishes the change, with "*" in place of the
                    // version.
                    if (!this.GetMotorFirmwareVersion(out firmwareVersion))
                    {
                        firmwareVersion = "*";
                    }

                    //Update the connected motors.
                    var currentMotor = _sharedVariablesService.RegisteredMotors.FirstOrDefault(m => m.TypeIdentifier == type);
                    // The registered motor with a matching TypeIdentifier supplies the name, and
                    // with no match the name becomes "<not known>". The shared ConnectedMotor is
                    // updated before the event is published, so subscribers read the new values.
                    _sharedVariablesService.ConnectedMotor.MotorTypeIdentifier = type;
                    _sharedVariablesService.ConnectedMotor.MotorName = currentMotor != null ? currentMotor.Title : "<not known>";
                    _sharedVariablesService.ConnectedMotor.IsConnected = type != (int)ProductTypes.Fail;
                    // SerialBoxPresent reports the passthru flag as the firmware read left it, not
                    // a fresh box probe.
                    this.CommService.PublishEvent<UpdateConnectedMotorsAfterMotorChangeEvent, ConnectedMotorChangedArgs>(
                        new ConnectedMotorChangedArgs
                        {
                            MotorFirmwareVersion = firmwareVersion,
                            SerialBoxPresent = _isPassthruActive,
                            MotorProductType = type
                        });
                }

                // The type is returned even when nothing changed, so the caller always learns what
                // was read.
                return new Tuple<bool, int>(changed, type);
            });

            connectedMotorType = changedTask.Result.Item2;
            return changedTask.Result.Item1;
        }


        /// <summary>Refreshes RAM from vEE.</summary>
        /// <param name="enterTestMode">Flag used in Express that allows the comms to enter passthru mode.</param>
        /// <returns>true on success, false otherwise.</returns>
        public bool RefreshRAMFromvEE(bool enterTestMode = false)
        {
            try
            {
                // The link is set up here only when enterTestMode is true. Otherwise the call
                // relies on flags left by an earlier command and returns false if either one is
                // clear.
                if (enterTestMode)
                {
                    EnsurePasstruAndTestModeActive();
                }
                
                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    return _motor.RefreshRAMFromvEE(SerialPort);
                }
                
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Reads a RAM Word.</summary>
        /// <param name="blockID">The RAM block ID to read.</param>
        /// <returns>A tuple containing the success flag and the value</returns>
        public Tuple<bool, ushort> ReadRamWord(byte blockID)
        {
            try
            {
                // Every call runs the link check again. With the port open and the motor answering
                // QuickTestMode, that check also sends StopMotor before the read.
                EnsurePasstruAndTestModeActive();

                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    return _motor.ReadRamWord(SerialPort, blockID);
                }
            }
            catch
            {
            }

            // Any exception, and any failure to reach passthru and test mode, ends in (false, 0).
            // Callers must check Item1, because 0 is also a valid word.
            return new Tuple<bool, ushort>(false, 0);
        }

        /// <summary>Writes a RAM Word.</summary>
        /// <param name="blockID">The RAM block ID to write to.</param>
        /// <param name="value">The value to write</param>
        /// <returns>The success flag</returns>
        public bool WriteRamWord(byte blockID, ushort value)
        {
            try
            {
                // Same link check and swallow-all pattern as ReadRamWord: false covers both a
                // refused write and an exception.
                EnsurePasstruAndTestModeActive();
                
                // Only if comms are active attempt to write the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    return _motor.WriteRamWord(SerialPort, blockID, value);
                }
            }
            catch
            {
            }

            return false;
        }
        
        /// <summary>Writes a RAM Long Word.</summary>
        /// <param name="blockID">The RAM block ID to write to.</param>
        /// <param name="value">The value to write</param>
        /// <returns>The success flag</returns>
        public bool WriteRamLongWord(byte blockID, float value)
        {
            try
            {
                // The float goes through the motor layer's long-word write. Link failures and
                // exceptions both return false.
                EnsurePasstruAndTestModeActive();
                
                // Only if comms are active attempt to write the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    return _motor.WriteRamLongWord(SerialPort, blockID, value);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>Retrieves Control Type and vEE Map revision.</summary>
        /// <param name="controlType">Out param receives the Control Type.</param>
        /// <param name="eeRevL">Out param receives the low of EE revision number.</param>
        /// <param name="eeRevH">Out param receives the High of EE revision number.</param>
        /// <returns>Control Type and vEE Map revision or null if the request has failed.</returns>
        public bool GetControlTypeAndvEEMapRev(out byte controlType, out byte eeRevL, out byte eeRevH)
        {
            // All three out bytes are preset to 0xFF so that a refused call leaves known values in
            // them.
            controlType = 0xFF;
            eeRevL = 0xFF;
            eeRevH = 0xFF;

            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }
            lock (this.SyncObject)
            {
                // The setup and both read attempts happen inside the lock, so no other caller can
                // change the link between them.
                this.EnsurePasstruAndTestModeActive();

                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    try
                    {
                        bool req = _motor.GetControlTypeAndvEEMapRev(this.SerialPort, out controlType, out eeRevL, out eeRevH);

                        // A failed first read is retried once. The second attempt's result and out
                        // values are what the caller gets.
                        if (!req)
                        {
                            req = _motor.GetControlTypeAndvEEMapRev(this.SerialPort, out controlType, out eeRevL, out eeRevH);
                        }

                        return req;
                    }
                    catch
                    {
                        throw;
                    }
                }
            }

            return false;
        }

        /// <summary>Requests motors firmware version.</summary>
        /// <param name="testModeActive">
        /// Flag to indicate if the motor has been placed in test mode, and shouldn't be shut down upon return of the request.TestModeFlagEnable.
        /// </param>
        /// <returns>false if the request has failed; otherwise true with the firmware version string.</returns>
        public bool GetMotorFirmwareVersion(out string version, bool testModeActive = false)
        {
            lock (this.SyncObject)
            {
                // Unlike the other readers, this one checks permission inside the lock, and
                // version is assigned before any return path.
                version = string.Empty;

                //Validate operation
                string msg;

                if (!this.IsOperationAllowed(out msg))
                {
                    return false;
                }

                // When the caller says test mode is already active, only passthru is ensured,
                // without forcing it again. The read still needs the cached test-mode flag to be
                // true, and EnsurePasstruActive never sets that flag.
                if (!testModeActive)
                {
                    this.EnsurePasstruAndTestModeActive();
                }
                else
                {
                    this.EnsurePasstruActive(false);
                }
                
                // Only if comms are active attempt to read the motor
                if (_isPassthruActive && _isTestModeActive)
                {
                    return _motor.GetMotorFirmwareVersion(this.SerialPort, out version);
                }
            } // End Lock

            return false;
        }

        /// <summary>Gets the motor type and its firmware version.</summary>
        /// <returns>True on success, false otherwise</returns>
        public bool GetMotorProductTypeAndFirmwareVersion(out byte rev, out byte mpt, out string version)
        {
            // Preset so the out values are defined when the method returns false before the motor
            // is asked.
            rev = 0xFF;
            mpt = SerialBox.Constants.MPT_NOT_READ;

            version = string.Empty;

            //Validate operation
            string msg;

            if (!this.IsOperationAllowed(out msg))
            {
                return false;
            }

            lock (this.SyncObject)
            {
                this.EnsurePasstruAndTestModeActive();

                // Only if comms are active attempt to read the motor
                if (!_isPassthruActive || !_isTestModeActive)
                {
                    return false;
                }


                // The non-short-circuit & sends the firmware request even when the type request
                // fails. True needs both requests to succeed.
                return _motor.GetMotorProductType(this.SerialPort, out rev, out mpt) 
                               & _motor.GetMotorFirmwareVersion(this.SerialPort, out version);
            } // End Lock
        }

        /// <summary>
        /// Ensures that the communications module is in the correct passthru and test mode in preparation for sending the commands
        /// to read/write to the motor. If the functionality is already in place the command does nothing.
        /// </summary>
        /// <returns>True on success, false otherwise</returns>
        public bool EnsurePasstruAndTestModeActive()
        {
            // If the COM port is open, attempt to confirm that we are still in test mode so we don't need to strobe passthru
            if (this.SerialPort.IsOpen)
            {
                // The quick probe overwrites the cached test-mode flag, so a motor that has
                // dropped out of test mode is noticed even when the flag said otherwise. On
                // success StopMotor is sent and passthru is assumed, since the reply proves the
                // path to the motor works, and this fast path returns without reopening anything.
                _isTestModeActive = _motor.QuickTestMode(this.SerialPort);
                if (_isTestModeActive)
                {
                    _motor.StopMotor(this.SerialPort);
                    _isPassthruActive = true;
                    return true;
                }
            }

            // Reached when the port is closed or the probe failed. OpenCommunication refuses
            // during a torque test, and every call clears the test-mode flag, so after this point
            // test mode is always entered again below.
            if (!this.OpenCommunication())
            {
                if (this.PortNumber != ushort.MaxValue)
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Warn,
                               Resources.LOGGING_MODULE_NAME,
                               $"Could not open COM port {this.PortNumber} Method: {MethodBase.GetCurrentMethod().Name}.");
                }
                else
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Warn,
                               Resources.LOGGING_MODULE_NAME,
                               $"Could not detect a connected SB. Method: {MethodBase.GetCurrentMethod().Name}.");
                }
                return false;
            }
            // Passthru is entered only when the flag is clear. A known-port open in
            // DoOpenCommunication clears it, so a freshly opened known port always goes through
            // this step.
            if (!_isPassthruActive)
            {
                if (_appSettingsServiceBase.MiscellaneousSettings.TransparentModeEnabled)
                {
                    _serialBox.EnterRS485Mode(SerialPort);
                    _isPassthruActive = _motor.EnterTransparentMode(this.SerialPort);
                }
                else
                {
                    _isPassthruActive = _serialBox.EnterPassthruMode(this.SerialPort, _sharedVariablesService.InvertComm);
                }
            }

            
            // Test mode is only attempted over a link whose passthru entry reported success.
            if (_isPassthruActive && !_isTestModeActive)
            {
                _isTestModeActive = _motor.EnterTestMode(this.SerialPort);

                // Fallback on automatic invert comm.
                if (!_isTestModeActive && !_sharedVariablesService.InvertComm)
                {
                    // Reset the sb and try again with the invert flag set to true...
                    _serialBox.ResetBox(this.SerialPort);
                    // The second attempt always uses inverted comms, and only when the shared
                    // InvertComm setting was false, so an inverted setup is never tried twice. The
                    // shared setting itself is left unchanged, so EnsurePasstruActive and later
                    // passthru entries still use the original value.
                    _isPassthruActive = _serialBox.EnterPassthruMode(SerialPort, true);
                    _isTestModeActive = _motor.EnterTestMode(this.SerialPort);
                }
                
                // Passthru is trusted only if test mode followed. A link that cannot reach test
                // mode is marked inactive, so the next call enters passthru again instead of
                // reusing it.
                _isPassthruActive = _isTestModeActive;
            }

            if (!_isPassthruActive || !_isTestModeActive)
            {
                Logger.Warn(
                             LogTypes.ServiceTool,
                             Resources.LOGGING_MODULE_NAME,
                             $"Passthru: {_isPassthruActive}; Test mode: {_isTestModeActive}.");
            }

            // True needs both flags. Several callers ignore this return value and check the flags
            // themselves afterwards.
            return _isPassthruActive && _isTestModeActive;
        }

        /// <summary>
        /// Variant that reports which sections failed. After ensuring the link (unless the caller
        /// says test mode is active), it checks every section instead of stopping at the first
        /// failure. It throws MotorCommunicationException if the link cannot be set up.
        /// </summary>
        public CommManagerCode RequestMotorMemoryChecksumVerification(MemorySectionNumber[] memorySections, out string failedSections, bool testModeActive = false)
        {
            failedSections = string.Empty;
            
            if (!testModeActive && !this.EnsurePasstruAndTestModeActive())
            {
                throw new MotorCommunicationException("There was a problem communicating with the motor.");
            }

            return this.RequestExpressMotorMemoryChecksumVerification(memorySections, out failedSections);
        }

        /// <summary>Request Motor Memory Checksum Verification.</summary>
        /// <param name="memorySections">Memory sections.</param>
        /// <param name="testModeActive">
        /// Flag to indicate if the motor has been placed in test mode, and shouldn't be shut down upon return of the request.
        /// </param>
        /// <returns>The verification result code.</returns>
        public CommManagerCode RequestMotorMemoryChecksumVerification(MemorySectionNumber[] memorySections, bool testModeActive = false)
        {
            // A link failure throws instead of returning a code, so callers see communication
            // problems separately from checksum results.
            if (!testModeActive && !EnsurePasstruAndTestModeActive())
            {
                throw new MotorCommunicationException("There was a problem communicating with the motor.");
            }

            return this.RequestExpressMotorMemoryChecksumVerification(memorySections);
        }

        /// <summary>Requests motor memory checksum verification.</summary>
        /// <param name="memorySections">Memory sections.</param>
        /// <returns>Request result.</returns>
        public CommManagerCode RequestExpressMotorMemoryChecksumVerification(MemorySectionNumber[] memorySections)
        {
            // Pass is the starting value, so an empty section array returns Pass without
            // contacting the motor.
            CommManagerCode res = CommManagerCode.Pass;

            foreach (MemorySectionNumber section in memorySections)
            {
                // Sections are checked in order and the first failure ends the loop. A Timeout is
                // retried once and returned only if the retry also fails; any other code returns
                // at once. Example: Pass, then Timeout followed by Pass, then FailCheckSum returns
                // FailCheckSum after four requests.
                res = _motor.RequestMotorMemoryChecksumVerification(SerialPort, section);
                if (res != CommManagerCode.Pass)
                {
                    if (res == CommManagerCode.Timeout)
                    {
                        res = _motor.RequestMotorMemoryChecksumVerification(SerialPort, section);
                        if (res != CommManagerCode.Pass)
                        {
                            return res;
                        }
                    }
                    else
                    {
                        return res;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Collects failures instead of stopping. Each section gets one retry on Timeout, and any
        /// outcome other than Pass appends the section name, so failures in sections A and C give
        /// "A, C" and FailCheckSum. Specific codes, Timeout included, all collapse into
        /// FailCheckSum, and an empty array gives Pass.
        /// </summary>
        private CommManagerCode RequestExpressMotorMemoryChecksumVerification(MemorySectionNumber[] memorySections, out string failedSections)
        {
            failedSections = string.Empty;
            CommManagerCode res;

            foreach (MemorySectionNumber section in memorySections)
            {
                res = _motor.RequestMotorMemoryChecksumVerification(SerialPort, section);

                // Handle a timeout for this particular section by trying one more time            
                if (res == CommManagerCode.Timeout)
                {
                    res = _motor.RequestMotorMemoryChecksumVerification(SerialPort, section);
                }

                // If the command fails after one internal retry, add it to the list of memory sections that failed
                if (res != CommManagerCode.Pass)
                {
                    if (!string.IsNullOrEmpty(failedSections))
                    {
                        failedSections += ", ";
                    }

                    failedSections += section.ToString();
                }
            }

            if (!string.IsNullOrEmpty(failedSections))
            {
                return CommManagerCode.FailCheckSum;
            }

            return CommManagerCode.Pass;
        }
        
        /// <summary>Reads User Memory.</summary>
        /// <param name="readBytes">The read bytes.</param>
        /// <param name="readBytesLength">The array length.</param>
        /// <param name="offSetLow">The offset low byte.</param>
        /// <param name="offSetHigh">The offset high byte.</param>
        /// <param name="numBytesToWrite">The number of bytes to write.</param>
        /// <returns><c>true</c> if command is successful, <c>false</c> otherwise.</returns>
        public bool ReadUserMemory(out byte[] readBytes, out short readBytesLength, byte offSetLow = 0x00, byte offSetHigh = 40, short numBytesToWrite = 640)
        {
            // No link setup happens here, so the caller must already have passthru and test mode
            // active. The default offsets and length are passed through unchanged.
            return _motor.ReadUserMemory(SerialPort, out readBytes, out readBytesLength, offSetLow, offSetHigh, numBytesToWrite);
        }

        /// <summary>Request motor memory map type.</summary>
        /// <param name="intMemoryMapType">memory map  type.</param>
        /// <param name="bbType">Bar Board type.</param>
        /// <returns>True on success, false otherwise</returns>
        public bool RequestMemoryMapType(ref int intMemoryMapType, ref byte bbType)
        {
            // The link is set up only when a cached flag is clear. Its result is not checked, so
            // the request is sent either way.
            if (!_isPassthruActive || !_isTestModeActive)
            {
                this.EnsurePasstruAndTestModeActive();
            }

            return _motor.RequestMemoryMapType(SerialPort, ref intMemoryMapType, ref bbType);
        }

        /// <summary>
        /// Run torque test
        /// without invoking virtual methods
        /// </summary>
        /// <param name="direction">The direction of the test.</param>
        /// <param name="torquePercentage">The torque in percentage.</param>
        /// <param name="failureDelegate">The delegate method being invoked on failure.</param>
        /// <returns>True on success, false otherwise</returns>
        /// <exception cref="TorqueTestException">If the torque test fails to initialize</exception>
        public bool RunTorqueTest(RotationDirection direction, float torquePercentage, int cutbackSpeed, double cutbackSlope, Action<string> failureDelegate)
        {
           
            // When no test is running, this opens the port, ensures passthru and test mode,
            // disables the test-mode flag and sets the rotation, throwing TorqueTestException on
            // any failure. When a test is running it sends nothing, so the direction of a running
            // test cannot change.
            this.TorqueTestVerifyArguments(direction, this._torqueTestInProgress);

            // A running test is updated instead of restarted. The new percentage and callback are
            // stored under SyncObject, and _newTorqueDemand wakes the simple loop, which sends
            // RunAtTorque with the stored value on its next pass.
            if (this._torqueTestInProgress)
            {
                lock (this.SyncObject)
                {
                    this._torqueTestFailureDelegate = failureDelegate;
                    this._torquePercentage = torquePercentage;
                    _newTorqueDemand.Set();
                }

                return true;
            }


            // Cutback speed and slope are sent before the torque command. Every failure marks test
            // mode as lost, so the next link check enters it again, and throws before
            // _torqueTestInProgress is raised, so no background loop is left running.
            if (!_motor.SetCutbackSpeed(this.SerialPort, cutbackSpeed))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'set cutback speed'.");
            }

            if (!_motor.SetCutbackSlope(this.SerialPort, cutbackSlope))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'set cutback slope'.");
            }

            if (!_motor.DisableTestModeFlag(this.SerialPort))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'disable test mode flag'.");
            }


            if (!_motor.RunAtTorque(this.SerialPort, torquePercentage))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'run at torque'.");
            }

            this._torqueTestFailureDelegate = failureDelegate;
            
            // The in-progress flag is raised only after all setup commands, because
            // OpenCommunication and the other guarded calls inside the setup would otherwise
            // refuse. From here on, IsOperationAllowed blocks other callers until the loop's
            // finally block clears the flag.
            this._torqueTestInProgress = true;
            try
            {
                this._torqueTestFailureDelegate = failureDelegate;
                // The previous token source is disposed before a new one is created. The loop task
                // reads the field when it starts and watches that token.
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                // The task is not awaited, so the method returns true as soon as the loop is
                // scheduled. Later failures reach the caller only through the failure callback.
                Task.Run(() => this.RunSimpleTorqueTestAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);

                this._torqueTestInProgress = false;

                throw new TorqueTestException("Could not run torque test", ex.InnerException);
            }

            return true;
        }
        
        /// <summary>Runs torque test without invoking virtual methods</summary>
        /// <param name="direction">Direction of the test.</param>
        /// <param name="torquePercentage">Torque in percentage.</param>
        /// <param name="failureDelegate">Delegate function to handle failures.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool RunTorqueTest(RotationDirection direction, float torquePercentage, Action<string> failureDelegate)
        {
            // Same flow as the cutback overload without the cutback commands: a fresh start goes
            // straight from the verified link to RunAtTorque.
            this.TorqueTestVerifyArguments(direction, this._torqueTestInProgress);

            if (this._torqueTestInProgress)
            {
                lock (this.SyncObject)
                {
                    this._torqueTestFailureDelegate = failureDelegate;
                    this._torquePercentage = torquePercentage;
                    _newTorqueDemand.Set();
                }

                return true;
            }



            if (!_motor.RunAtTorque(this.SerialPort, torquePercentage))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'run at torque'.");
            }

            this._torqueTestFailureDelegate = failureDelegate;
            
            this._torqueTestInProgress = true;
            try
            {
                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                Task.Run(() => this.RunSimpleTorqueTestAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);

                this._torqueTestInProgress = false;

                throw new TorqueTestException("Could not run torque test", ex.InnerException);
            }

            return true;
        }

        /// <summary>
        /// Run Express torque test
        /// without invoking virtual methods
        /// </summary>
        /// <param name="direction">The direction of the test.</param>
        /// <param name="torquePercentage">The torque in percentage.</param>
        /// <param name="failureDelegate">The delegate method being invoked on failure.</param>
        /// <returns>True on success, false otherwise</returns>
        /// <exception cref="TorqueTestException">If the torque test fails to initialize</exception>
        public bool RunTorqueTestExpress(RotationDirection direction, float torquePercentage, Action<string> failureDelegate)
        {
            // This variant skips TorqueTestVerifyArguments, so it never opens the port or ensures
            // the link, and the caller must already have the motor in test mode. On a fresh start
            // only the test-mode flag and the rotation are set, each throwing on failure.
            if (!this._torqueTestInProgress)
            {
                if (!_motor.DisableTestModeFlag(this.SerialPort))
                {
                    _isTestModeActive = false;
                    throw new TorqueTestException(Resources.TestModeFlgDisableFailure);
                }
                if (!this._motor.SetMotorRotation(this.SerialPort, direction))
                {
                    _isTestModeActive = false;
                    throw new TorqueTestException(Resources.MotorRotationNotSet);
                }
            }

            if (this._torqueTestInProgress)
            {
                // As in the other overloads, a running test only takes the new percentage and
                // callback under the lock and wakes the loop.
                lock (this.SyncObject)
                {
                    this._torqueTestFailureDelegate = failureDelegate;
                    this._torquePercentage = torquePercentage;
                    _newTorqueDemand.Set();
                }

                return true;
            }

            if (!_motor.RunAtTorque(this.SerialPort, torquePercentage))
            {
                _isTestModeActive = false;
                throw new TorqueTestException("Could not command 'run at torque'.");
            }

            this._torqueTestFailureDelegate = failureDelegate;

            this._torqueTestInProgress = true;
            try
            {
                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                Task.Run(() => this.RunSimpleTorqueTestAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);

                this._torqueTestInProgress = false;

                throw new TorqueTestException("Could not run torque test", ex.InnerException);
            }

            return true;
        }
        
        /// <summary>Runs torque test.</summary>
        /// <param name="direction">The direction of the test.</param>
        /// <param name="startTorquePercentage">The start torque percentage.</param>
        /// <param name="endTorquePercentage">The end torque percentage.</param>
        /// <param name="timeSlew">The time slew.</param>
        /// <param name="failureDelegate">The failure delegate called when the torque test failed.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool RunTorqueTest(RotationDirection direction, float startTorquePercentage, float endTorquePercentage, int timeSlew, Action<float, float> progressDelegate, Action<string> failureDelegate)
        {
            // The callback is required because the ramp loop calls it on every step without a null
            // check.
            if (progressDelegate == null)
            {
                throw new ArgumentNullException("progressDelegate");
            }

            // A slew below MIN_TORQUE_TEST_SLEW_DURATION throws first. When no test is running,
            // this opens and prepares the link and throws before the in-progress flag is raised.
            this.TorqueTestVerifyArguments(direction, this._torqueTestInProgress, startTorquePercentage, endTorquePercentage, timeSlew);

            // A running test is left as it is: a second ramp would dispose its token source under
            // its loop and drive the motor beside it.
            if (this._torqueTestInProgress)
            {
                return false;
            }

            // Raised before the ramp is built. The catch lowers it if building or scheduling
            // fails, and the ramp loop's finally block lowers it when the ramp ends.
            this._torqueTestInProgress = true;
           
            try
            {
                // Counts whole-percent steps between start and end, with the fraction truncated:
                // 10 to 35.7 gives (int)25.7 + 1 = 26. A count of 1 means start and end lie within
                // one percent of each other, and a single torque value is sent.
                int numberOfChangesRequired = Math.Abs((int) (endTorquePercentage - startTorquePercentage)) + 1;

                List<float> torqueTestInputs = new List<float>();
                
                if (numberOfChangesRequired > 1)
                {
                    // The slew time caps the ramp at one step per MIN_FREQUENCY_OF_TORQUE_CHANGES
                    // ms, plus the starting point: a 5 s slew gives 5 * 1000 / 300 + 1 = 16 + 1 =
                    // 17 steps, using integer division.
                    int maxNumberOfChangesRequired = timeSlew * CommManager.MS_PER_SECOND / CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES + 1;

                    if (numberOfChangesRequired > maxNumberOfChangesRequired)
                    {
                        // Here the step spreads the change over the capped count: 0 to 50 with a 5
                        // s slew gives 50 / 16 = 3.125 and 17 values 0, 3.125, ..., 50.
                        float torqueChange = (endTorquePercentage - startTorquePercentage) / (maxNumberOfChangesRequired - 1);

                        // The sign of the step decides the clamp. Rising ramps use Math.Min and
                        // falling ramps use Math.Max, so float rounding can never carry a value
                        // past endTorquePercentage.
                        if (torqueChange > 0)
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Min(i * torqueChange + startTorquePercentage, endTorquePercentage));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Max(i * torqueChange + startTorquePercentage, endTorquePercentage));
                            }
                        }
                    }
                    else
                    {
                        // The whole-percent count fits under the cap here, yet the step still uses
                        // maxNumberOfChangesRequired: 0 to 10 with a 5 s slew gives 10 / 16 =
                        // 0.625 and 17 values, one every 300 ms.
                        float torqueChange = (endTorquePercentage - startTorquePercentage) / (maxNumberOfChangesRequired - 1);

                        if (torqueChange > 0)
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Min(startTorquePercentage + torqueChange * i, endTorquePercentage));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Max(startTorquePercentage + torqueChange * i, endTorquePercentage));
                            }
                        }
                    }
                }
                else
                {
                    // Within one percent, the single value sent is the larger of start and end: 40
                    // to 40.5 sends 40.5, and 40.5 to 40 also sends 40.5.
                    torqueTestInputs.Add(endTorquePercentage >= startTorquePercentage
                        ? endTorquePercentage
                        : startTorquePercentage);
                }

                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                // The list is handed over as a read-only collection. The loop sends each value,
                // waits between steps and reports progress, then stops the motor and clears the
                // flags itself.
                Task.Run(() => this.RunAdvancedTorqueTestAsync(this._cancellationTokenSource.Token, torqueTestInputs, progressDelegate));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);
                this._torqueTestInProgress = false;

                // Only setup errors land here and return false. Failures during the ramp go to the
                // failure callback.
                return false;
            }

            return true;
        }

        /// <summary>Runs torque test.</summary>
        /// <param name="direction">The direction of the test.</param>
        /// <param name="startTorquePercentage">The start torque percentage.</param>
        /// <param name="endTorquePercentage">The end torque percentage.</param>
        /// <param name="timeSlew">The time slew.</param>
        /// <param name="failureDelegate">The failure delegate called when the torque test failed.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool RunTorqueTestExpress(RotationDirection direction, float startTorquePercentage, float endTorquePercentage, int timeSlew, Action<float, float> progressDelegate, Action<string> failureDelegate)
        {
            if (progressDelegate == null)
            {
                throw new ArgumentNullException("progressDelegate");
            }

            // There is no TorqueTestVerifyArguments call, so the port and link are assumed ready.
            // Only on a fresh start are the test-mode flag disabled and the rotation set, each
            // throwing on failure.
            if (!this._torqueTestInProgress)
            {
                if (!_motor.DisableTestModeFlag(this.SerialPort))
                {
                    _isTestModeActive = false;
                    throw new TorqueTestException(Resources.TestModeFlgDisableFailure);
                }
                if (!this._motor.SetMotorRotation(this.SerialPort, direction))
                {
                    _isTestModeActive = false;
                    throw new TorqueTestException(Resources.MotorRotationNotSet);
                }
            }

            // As in the non-Express overload, a running test is left as it is.
            if (this._torqueTestInProgress)
            {
                return false;
            }

            // Raised after the motor commands and before the ramp is built.
            this._torqueTestInProgress = true;

            try
            {
                int numberOfChangesRequired = Math.Abs((int)(endTorquePercentage - startTorquePercentage)) + 1;

                List<float> torqueTestInputs = new List<float>();

                if (numberOfChangesRequired > 1)
                {
                    // Ramp sizing matches the non-Express overload. A 10 s slew gives 10000 / 300
                    // + 1 = 34 steps, so 100 to 20 moves by -80 / 33 ≈ -2.424 per step down to 20,
                    // clamped with Math.Max.
                    int maxNumberOfChangesRequired = timeSlew * CommManager.MS_PER_SECOND / CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES + 1;

                    if (numberOfChangesRequired > maxNumberOfChangesRequired)
                    {
                        float torqueChange = (endTorquePercentage - startTorquePercentage) / (maxNumberOfChangesRequired - 1);

                        if (torqueChange > 0)
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Min(i * torqueChange + startTorquePercentage, endTorquePercentage));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Max(i * torqueChange + startTorquePercentage, endTorquePercentage));
                            }
                        }
                    }
                    else
                    {
                        float torqueChange = (endTorquePercentage - startTorquePercentage) / (maxNumberOfChangesRequired - 1);

                        if (torqueChange > 0)
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Min(startTorquePercentage + torqueChange * i, endTorquePercentage));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < maxNumberOfChangesRequired; i++)
                            {
                                torqueTestInputs.Add(Math.Max(startTorquePercentage + torqueChange * i, endTorquePercentage));
                            }
                        }
                    }
                }
                else
                {
                    torqueTestInputs.Add(endTorquePercentage >= startTorquePercentage
                        ? endTorquePercentage
                        : startTorquePercentage);
                }

                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                Task.Run(() => this.RunAdvancedTorqueTestAsync(this._cancellationTokenSource.Token, torqueTestInputs, progressDelegate));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);
                this._torqueTestInProgress = false;

                // Only setup errors return false. Step failures during the ramp reach the failure
                // callback instead.
                return false;
            }

            return true;
        }

        /// <summary>Runs the motor with specified duty cycle and configured frequency and amplitude.</summary>
        /// <returns>true if both commands succeed; otherwise, false.</returns>
        public bool RunMotorPWM(byte dutyCycle)
        {
            try
            {
                // If the last run used the DSI protocol, _motor is switched back to a CommMotor so
                // that ExitTestMode below uses the CommMotor commands.
                if (_motor is AirKomMotorV2)
                {
                    _motor = new CommMotor(Logger);
                }

                // The port is opened only if it is closed, and a failed open returns false.
                if (!this.SerialPort.IsOpen)
                {
                    if (!this.OpenCommunication())
                    {
                        return false;
                    }
                }

                // Test mode is exited and the box quick-reset twice before the PWM settings are
                // sent. The results of these three calls are not checked.
                _motor.ExitTestMode(this.SerialPort);
                _serialBox.QuickResetBox(SerialPort);
                // Frequency 43 and amplitude 255 are the same values StopMotorFromRunning sends,
                // and SendPwmRunCommand sends them as 0x2b and 0xff.
                _serialBox.QuickResetBox(SerialPort);

                //Set frequency and amplitude.
                if (!_serialBox.SetFrequencyAndAmplitude(SerialPort,(byte)43, (byte)255))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set frequency and amplitude (N).");
                    return false;
                }

                //Set duty cycle.
                if (!_serialBox.SetAutoPWMX(SerialPort, dutyCycle))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set duty cycle (X).");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // LogTypes.Client gets a short message for the user, while ServiceTool gets the
                // exception details.
                Logger.Log(LogTypes.Client,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "An exception was encountered while starting the motor. Please see log for exception details.");

                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception while starting the motor. Ex: " + ex.Message,
                              ex);

                return false;
            }
            finally
            {
                // The port is closed on every exit, including success. It is closed directly,
                // without resetting the box or clearing _isPassthruActive, and the next
                // OpenCommunication clears the test-mode flag.
                if (this.SerialPort.IsOpen)
                {
                    this.SerialPort.Close();
                }
            }

            return true;
        }

        /// <summary>Runs the motor with a 60% duty cycle: N43, X60.</summary>
        /// <returns>true if both commands succeed; otherwise, false.</returns>
        public bool RunMotor()
        {
            // Same sequence as RunMotorPWM with a fixed duty cycle of 60.
            try
            {
                if (_motor is AirKomMotorV2)
                {
                    _motor = new CommMotor(Logger);
                }

                if (!this.SerialPort.IsOpen)
                {
                    if (!this.OpenCommunication())
                    {
                        return false;
                    }
                }

                _motor.ExitTestMode(this.SerialPort);
                _serialBox.QuickResetBox(SerialPort);
                _serialBox.QuickResetBox(SerialPort);

                //Set frequency and amplitude.
                if (!_serialBox.SetFrequencyAndAmplitude(SerialPort,(byte)43, (byte)255))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set frequency and amplitude (N).");
                    return false;
                }

                //Set duty cycle.
                if (!_serialBox.SetAutoPWMX(SerialPort, 60))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set duty cycle (X).");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogTypes.Client,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "An exception was encountered while starting the motor. Please see log for exception details.");

                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception while starting the motor. Ex: " + ex.Message,
                              ex);

                return false;
            }
            finally
            {
                if (this.SerialPort.IsOpen)
                {
                    this.SerialPort.Close();
                }
            }

            return true;
        }
        
        /// <summary>Runs the motor with N60 and opto groups 0xDF 0x00.</summary>
        /// <returns>true if both commands succeed; otherwise, false.</returns>
        public bool RunMotorV2()
        {
            // Unlike RunMotor, this keeps whatever _motor is current, uses frequency 60 and sets
            // opto groups 223 (0xDF) and 0 instead of an auto PWM duty cycle. The port is closed
            // on every exit.
            try
            {
                if (!this.SerialPort.IsOpen)
                {
                    if (!this.OpenCommunication())
                    {
                        return false;
                    }
                }

                _motor.ExitTestMode(this.SerialPort);
                _serialBox.QuickResetBox(SerialPort);
                _serialBox.QuickResetBox(SerialPort);
                if (!this._serialBox.SetFrequencyAndAmplitude(SerialPort, 60, 255))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set frequency and amplitude (N).");
                    return false;
                }
                if (!this._serialBox.SetOptoGroups(SerialPort, 223, 0))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set opto groups 0xDF 0x00.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogTypes.Client,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "An exception was encountered while starting the motor. Please see log for exception details.");

                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception while starting the motor. Ex: " + ex.Message,
                              ex);

                return false;
            }
            finally
            {
                if (this.SerialPort.IsOpen)
                {
                    this.SerialPort.Close();
                }
            }

            return true;
        }

        /// <summary>Starts the motor through the DSI protocol.</summary>
        /// <returns>true if the start command succeeds; otherwise, false.</returns>
        public bool RunMotorDSI(bool invertComm)
        {
            // Switches to the AirKomMotorV2 helper before anything else. It stays in place after
            // this call until RunMotor or RunMotorPWM puts a CommMotor back, so other motor
            // commands use it meanwhile.
            if (!(_motor is AirKomMotorV2))
            {
                _motor = new AirKomMotorV2(Logger);
            }

            // Set before the port is opened, so even a failed start sends StopMotorFromRunning
            // down the DSI stop path.
            _runningDSI = true;
            if (!this.SerialPort.IsOpen)
            {
                if (!this.OpenCommunication())
                {
                    return false;
                }
            }
            
            // JustEnterPassthruMode uses the invertComm argument instead of the shared setting,
            // and its result is not checked. The port is left open for the later stop call.
            _serialBox.JustEnterPassthruMode(this.SerialPort, invertComm);
            
            // The cast holds because _motor was replaced with an AirKomMotorV2 above.
            return ((AirKomMotorV2)_motor).StartMotor(this.SerialPort);
        }

        /// <summary>Stops the motor from running</summary>
        /// <returns>True on success, false otherwise</returns>
        public bool StopMotorFromRunning(bool invertComm)
        {
            try
            {
                // If we don't have an open connection
                if (!this.SerialPort.IsOpen)
                {
                    if (!this.OpenCommunication())
                    {
                        return false;
                    }
                }

                // After a DSI start, a fresh AirKomMotorV2 is built whatever helper is current.
                // The null-conditional call yields false instead of throwing if the helper does
                // not implement IAirKomComm.
                if (this._runningDSI)
                {
                    
                    this._motor = new AirKomMotorV2(this.Logger);

                    this._serialBox.JustEnterPassthruMode(this.SerialPort, invertComm);

                    var ret = (this._motor as Interfaces.IAirKomComm)?.StopMotor(this.SerialPort) == true;

                    // The box is quick-reset after the stop whatever the stop returned. The
                    // finally block then clears the DSI flag and closes the port.
                    this._serialBox.QuickResetBox(this.SerialPort);

                    return ret;
                }

                //Set frequency and amplitude.
                if (!_serialBox.SetFrequencyAndAmplitude(SerialPort, (byte)43, (byte)255))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set frequency and amplitude (N).");
                    return false;
                }

                //Stop the motor: set duty cycle to 0.
                if (!_serialBox.SetAutoPWMX(SerialPort, 0))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set duty cycle (X).");
                    return false;
                }

                //Set opto groups 0.
                if (!this._serialBox.SetOptoGroups(SerialPort, 0, 0))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set opto groups 0 0.");
                    return false;
                }

                // The non-DSI stop resends the frequency, sets the duty cycle and opto groups to
                // zero, then switches 24 V off. Each failure returns false at once, and the later
                // steps are not sent.
                if (!this._serialBox.Set24VOff(SerialPort))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not turn 24V off.");
                    return false;
                }
                // Test mode is exited after the box settings, the port is reopened if it has
                // closed, and the box is quick-reset. The result of the reopen is not checked.
                _motor.ExitTestMode(this.SerialPort);
                if (!this.SerialPort.IsOpen)
                {
                    this.OpenCommunication();
                }
                _serialBox.QuickResetBox(SerialPort);
            }
            catch (Exception ex)
            {
                Logger.Log(LogTypes.Client,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "An exception was encountered while stopping the motor. Please see log for exception details.");

                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception while stopping the motor. Ex: " + ex.Message,
                              ex);

                return false;
            }
            finally
            {
                // Cleared on every exit, failures included, so a failed DSI stop does not send the
                // next stop down the DSI path again.
                _runningDSI = false;
                if (this.SerialPort.IsOpen)
                {
                    this.SerialPort.Close();
                }
            }

            return true;
        }

        /// <summary>Runs the airflow test.</summary>
        /// <param name="direction">Motor direction.</param>
        /// <param name="airflowDemand">Airflow demand.</param>
        /// <param name="maxAirflow">Motor max airflow.</param>
        /// <param name="a0">a0 value.</param>
        /// <param name="a1">a1 value.</param>
        /// <param name="a2">a2 value.</param>
        /// <param name="a3">a3 value.</param>
        /// <param name="a4">a4 value.</param>
        /// <param name="a5">a5 value.</param>
        /// <param name="a6">a6 value.</param>
        /// <param name="mpt">MPT value.</param>
        /// <param name="failureDelegate">Failure delegate.</param>
        /// <returns>Success.</returns>
        public bool RunAirflowTest(
            RotationDirection direction, int airflowDemand, int maxAirflow, float a0, float a1, float a2, float a3, float a4,
            float a5, float a6, ProductTypes mpt, Action<string> failureDelegate)
        {
            // While a test runs, this only stores the failure callback under the lock and returns
            // true; during an airflow run it also stores the demand's percentage and wakes the
            // simple loop through _newTorqueDemand, while a torque run keeps its torque demand.
            if (_torqueTestInProgress)
            {
                lock (this.SyncObject)
                {
                    this._airflowTestFailureDelegate = failureDelegate;
                    if (this._airflowTestInProgress)
                    {
                        this._torquePercentage = airflowDemand * 100f / maxAirflow;
                        this._newTorqueDemand.Set();
                    }
                }

                return true;
            }

            // RAM word 11 is read, changed and written back so that bits outside the changed ones
            // keep their values. ReadRamWord and WriteRamWord each run the link check, which opens
            // the port and enters passthru and test mode when needed.
            var ram11 = this.ReadRamWord(11);

            if (!ram11.Item1)
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not read from motor's RAM.");

                return false;
            }

            ushort ram11Value = ram11.Item2;

            // Sets bits 3 and 9 and clears bit 4, so a read value of 0x0010 becomes 0x0208.
            // unchecked is needed because ~ yields a negative int, which does not fit a ushort
            // constant.
            ram11Value |= (ushort)(0x01 << 3);
            ram11Value |= (ushort)(0x01 << 9);
            ram11Value &= unchecked((ushort)~(0x01 << 4));

            if (!this.WriteRamWord(11, ram11Value))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            // The seven float coefficients a0 to a6 go to RAM blocks 47 to 53 for G2 motors and 35
            // to 41 for all others. The first write that fails returns false, and the later blocks
            // are not written.
            if (mpt == ProductTypes.G2)
            {
                if (!this.WriteRamLongWord(47, a0))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(48, a1))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(49, a2))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(50, a3))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(51, a4))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(52, a5))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(53, a6))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }
            }
            else
            {
                if (!this.WriteRamLongWord(35, a0))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(36, a1))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(37, a2))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(38, a3))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(39, a4))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(40, a5))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }

                if (!this.WriteRamLongWord(41, a6))
                {
                    Logger.Error(
                                 LogTypes.Client,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Could not write motor's RAM.");

                    return false;
                }
            }

            // The rotation is set only after all coefficients are written, and the motor is
            // started last.
            if (!_motor.SetMotorRotation(this.SerialPort, direction))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not set motor's rotation.");

                return false;
            }

            // Demand is sent as its percentage of maxAirflow, which RunAtTorque takes: 600 of
            // 1200 gives 50.
            if (!this._motor.RunAtTorque(this.SerialPort, airflowDemand * 100f / maxAirflow))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not start motor.");

                return false;
            }

            // The callback is stored in both the airflow and torque fields, because the loop
            // reports only through the torque one. As in the torque test, the in-progress flag
            // makes a later call update the running test; the airflow flag lets it change the demand.
            this._airflowTestFailureDelegate = failureDelegate;
            this._airflowTestInProgress = true;
            this._torqueTestInProgress = true;

            try
            {
                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                // Monitoring reuses the simple torque loop, which reads the speed and ends through
                // the shared token source like a torque test.
                Task.Run(() => this.RunSimpleTorqueTestAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);

                this._torqueTestInProgress = false;

                throw new TorqueTestException("Could not run torque test", ex.InnerException);
            }

            return true;
        }

        /// <summary>Runs the airflow test.</summary>
        /// <param name="direction">Motor direction.</param>
        /// <param name="airflowDemand">Airflow demand.</param>
        /// <param name="maxAirflow">Motor max airflow.</param>
        /// <param name="a1">a1 value.</param>
        /// <param name="a2">a2 value.</param>
        /// <param name="a3">a3 value.</param>
        /// <param name="a4">a4 value.</param>
        /// <param name="failureDelegate">Failure delegate.</param>
        /// <returns>Success.</returns>
        public bool RunAirflowTest(
            RotationDirection direction, int airflowDemand, int maxAirflow, float a1, float a2, float a3, float a4,
            Action<string> failureDelegate)
        {
            // As in the seven-coefficient overload, a running test only takes the new callback, and
            // an airflow run also the demand, which wakes the loop.
            if (_torqueTestInProgress)
            {
                lock (this.SyncObject)
                {
                    this._airflowTestFailureDelegate = failureDelegate;
                    if (this._airflowTestInProgress)
                    {
                        this._torquePercentage = airflowDemand * 100f / maxAirflow;
                        this._newTorqueDemand.Set();
                    }
                }

                return true;
            }

            var ram11 = this.ReadRamWord(11);

            if (!ram11.Item1)
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not read from motor's RAM.");

                return false;
            }

            ushort ram11Value = ram11.Item2;

            // Sets bit 3 and clears bits 4 and 9, unlike the seven-coefficient overload, which
            // sets bit 9: 0x0210 becomes 0x0008.
            ram11Value |= (ushort)(0x01 << 3);
            ram11Value &= unchecked((ushort)~(0x01 << 4));
            ram11Value &= unchecked((ushort)~(0x01 << 9));

            if (!this.WriteRamWord(11, ram11Value))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            // These coefficients are converted to fixed-point words for blocks 12 to 15. a1 is
            // stored as (a1 - 1) * 255, so 1.2 gives 0.2 * 255 = 51. The float goes to
            // Math.Round's double overload, which rounds halves to even.
            ushort a1Ushort = (ushort)(Math.Round((a1 - 1.0f) * 255.0f));

            if (!this.WriteRamWord(12, a1Ushort))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            // a2 is stored as a2 * 255, so 0.4 gives 102.
            ushort a2Ushort = (ushort)(Math.Round(a2 * 255.0f));

            if (!this.WriteRamWord(13, a2Ushort))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            // a3 is stored as log2(1 / a3) / 2 * 4096: 0.25 gives log2(4) = 2, then 1, then 4096,
            // and a3 = 1 gives 0.
            ushort a3Ushort = (ushort)(Math.Round(Math.Log(1.0 / a3, 2.0) / 2.0 * 4096.0));

            if (!this.WriteRamWord(14, a3Ushort))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            // a4 is stored as a4 * 255 / 2: 2.0 gives 255, and 1.0 gives 127.5, which Math.Round
            // turns into 128.
            ushort a4Ushort = (ushort)(Math.Round(a4 * 255.0f / 2.0f));

            if (!this.WriteRamWord(15, a4Ushort))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not write motor's RAM.");

                return false;
            }

            if (!_motor.SetMotorRotation(this.SerialPort, direction))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not set motor's rotation.");

                return false;
            }

            if (!this._motor.RunAtTorque(this.SerialPort, airflowDemand * 100f / maxAirflow))
            {
                Logger.Error(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not start motor.");

                return false;
            }

            this._airflowTestFailureDelegate = failureDelegate;
            this._airflowTestInProgress = true;
            this._torqueTestInProgress = true;

            try
            {
                this._torqueTestFailureDelegate = failureDelegate;
                this._cancellationTokenSource?.Dispose();
                this._cancellationTokenSource = new CancellationTokenSource();

                // The async lambda only changes how the scheduled task is composed, and the call
                // is still not awaited.
                Task.Run(async () => await this.RunSimpleTorqueTestAsync(_cancellationTokenSource.Token));
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              "Exception: ",
                              ex);

                this._torqueTestInProgress = false;

                throw new TorqueTestException("Could not run torque test", ex.InnerException);
            }

            return true;
        }

        /// <summary>Writes a data block into motor's flash.</summary>
        /// <param name="bytesToWrite">The bytes to write.</param>
        /// <param name="offsetLow">The offset low.</param>
        /// <param name="offsetHigh">The offset high.</param>
        /// <param name="byteToReadWriteLength">The byte to read write length.</param>
        /// <param name="writeUserMemoryErrorCode">Out param recieves error code.</param>
        /// <returns>true if the operation succeed; otherwise - false.</returns>
        public bool WriteMotorFlash(byte[] bytesToWrite, byte offsetLow, byte offsetHigh, short byteToReadWriteLength,
                                    ref string writeErrMessage, out WriteUserMemoryErrorCode writeUserMemoryErrorCode)
        {
            // The result of the link check is not used, and the write goes ahead regardless.
            EnsurePasstruAndTestModeActive();
            return WriteExpressMotorFlash(bytesToWrite, offsetLow, offsetHigh, byteToReadWriteLength, ref writeErrMessage,
                           out writeUserMemoryErrorCode);
        }

        /// <summary>Writes a data block into motor's flash in Express.</summary>
        /// <param name="bytesToWrite">The bytes to write.</param>
        /// <param name="offsetLow">The offset low.</param>
        /// <param name="offsetHigh">The offset high.</param>
        /// <param name="byteToReadWriteLength">The byte to read write length.</param>
        /// <param name="writeUserMemoryErrorCode">Out param recieves error code.</param>
        /// <returns>true if the operation succeed; otherwise - false.</returns>
        public bool WriteExpressMotorFlash(byte[] bytesToWrite, byte offsetLow, byte offsetHigh, short byteToReadWriteLength,
                                             ref string writeErrMessage, out WriteUserMemoryErrorCode writeUserMemoryErrorCode)
        {
            // The manager itself is passed to the motor layer with the port. There is no link
            // setup here, so the caller prepares passthru and test mode.
            return _motor.WriteMotorFlash(this, SerialPort, bytesToWrite, offsetLow, offsetHigh, byteToReadWriteLength, ref writeErrMessage, out writeUserMemoryErrorCode);
        }

        /// <summary>Read data block from the motor</summary>
        /// <param name="startingOffSetLow">Lower address of the read starting address</param>
        /// <param name="startingOffSetHigh">Higher address of the read starting address.</param>
        /// <param name="bytesToReadWrite">The amount of bytes to read</param>
        /// <param name="readBytes">The read bytes</param>
        /// <param name="firmwareVersion">The firmware version</param>
        /// <param name="startingCount">starting count </param>
        /// <param name="errorMessage">error message</param>
        /// <returns>The motor comm success</returns>
        public bool ReadSecondaryUserMemory(byte startingOffSetLow, byte startingOffSetHigh, short bytesToReadWrite, out byte[] readBytes, out string firmwareVersion, out short startingCount, ref string errorMessage)
        {
            // Passes straight through to the motor layer, with no lock, permission check or link
            // setup.
            return _motor.ReadSecondaryUserMemory(this, SerialPort, startingOffSetLow, startingOffSetHigh, bytesToReadWrite, out readBytes, out firmwareVersion, out startingCount, ref errorMessage);
        }

        /// <summary>Read data block from the motor</summary>
        /// <param name="offsetLow">Lower address of the read starting address</param>
        /// <param name="offsetHigh">Higher address of the read starting address.</param>
        /// <param name="bytesToRead">The amount of bytes to read</param>
        /// <param name="readBytes">The read bytes</param>
        /// <returns>The motor comm success</returns>
        public bool ReadSecondaryUserMemory(byte offsetLow, byte offsetHigh, short bytesToRead, out byte[] readBytes)
        {
            // Passes straight through to the motor layer, with no lock, permission check or link
            // setup.
            return _motor.ReadSecondaryUserMemory(this, SerialPort, offsetLow, offsetHigh, bytesToRead, out readBytes);
        }

        /// <summary>Writes a data block into motor's secondary flash in Terrabyte motors</summary>
        /// <param name="startingOffSetLow">The offset low.</param>
        /// <param name="startingOffSetHigh">The offset high.</param>
        /// <param name="bytesToWrite">The number of bytes to write.</param>
        /// <param name="writeBytes">The bytes to write.</param>
        /// <returns>true if the operation succeed; otherwise - false.</returns>
        public bool WriteSecondaryUserMemory(byte startingOffSetLow, byte startingOffSetHigh, short bytesToWrite,
                             byte[] writeBytes)
        {
            // Passes straight through to the motor layer, with no lock, permission check or link
            // setup.
            return _motor.WriteSecondaryUserMemory(this, SerialPort, startingOffSetLow, startingOffSetHigh, bytesToWrite, writeBytes);
        }

        /// <summary>Copies vEE to sEE/NFC</summary>
        /// <returns>Success</returns>
        public bool CopyvEETosEENfc()
        {
            // StopMotor is sent before the copy, and its result does not decide whether the copy
            // is attempted.
            _motor.StopMotor(SerialPort);
            return this._motor.CopyvEETosEENfc(SerialPort);
        }

        /// <summary>Pauses the torque test.</summary>
        /// <returns>True on success, false otherwise</returns>
        public bool PauseTorqueTest()
        {
            // Returns false when no test is running. Only the advanced ramp loop reads
            // _torqueTestPaused, so the constant-torque loop keeps sending as before.
            if (!this._torqueTestInProgress)
            {
                return false;
            }

            // While paused, the ramp loop holds its current torque and sends keep-alives every
            // FREQUENCY_OF_TEST_MODE_REQUEST ms.
            this._torqueTestPaused = true;

            return true;
        }

        /// <summary>Resumes the torque test.</summary>
        /// <returns>True on success, false otherwise</returns>
        public bool ResumeTorqueTest()
        {
            if (!this._torqueTestInProgress)
            {
                return false;
            }

            // The ramp loop polls this flag every MIN_FREQUENCY_OF_TORQUE_CHANGES ms, so resuming
            // takes effect within about 300 ms.
            this._torqueTestPaused = false;

            return true;
        }

        /// <summary>Ends any ongoing torque test.</summary>
        /// <returns>True on success, False otherwise</returns>
        /// <exception cref="TorqueTestException">If an exception occurs while ending the torque test.</exception>
        public bool EndTorqueTest()
        {
            try
            {
                // With no token source yet, the null-conditional skips the cancel. Cancelling
                // makes both loop kinds leave at their next wait.
                this._cancellationTokenSource?.Cancel();

                // Wait a total of two seconds for the thread to exit
                this._torqueEndSema.WaitOne(2000);

                // Returns true whether or not the two-second wait timed out.
                return true;
            }
            catch (Exception ex)
            {
                throw new TorqueTestException("Error While Stopping Torque Test", ex);
            }
        }
        
        /// <summary>
        /// Enters passthru, or RS485 plus transparent mode, when the cached flag is clear or forced
        /// is true, then logs a warning if passthru is still not active. The non-short-circuit |
        /// gives the same result as || here because neither operand has side effects. Unlike
        /// EnsurePasstruAndTestModeActive, it never opens the port or touches test mode.
        /// </summary>
        public bool EnsurePasstruActive(bool forced = false)
        {
            if (!_isPassthruActive | forced)
            {
                if (_appSettingsServiceBase.MiscellaneousSettings.TransparentModeEnabled)
                {
                    _serialBox.EnterRS485Mode(SerialPort);
                    _isPassthruActive = _motor.EnterTransparentMode(SerialPort);
                }
                else
                {
                    _isPassthruActive = _serialBox.EnterPassthruMode(this.SerialPort, _sharedVariablesService.InvertComm);
                }   
            }

            if (!_isPassthruActive)
            {
                Logger.Warn(
                             LogTypes.Client,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not enter passthru mode.");
            }

            return _isPassthruActive;
        }

        /// <summary>Clears all serial comm errors from the SerialPortChannel.</summary>
        public void ClearErrors()
        {
            this.SerialPort.ClearErrors();
        }

        /// <summary>Checks if the service is in the middle of a torque test.</summary>
        /// <returns>true if the operation is allowed</returns>
        public bool IsOperationAllowed(out string message)
        {
            // Only a torque test blocks operations. A running development unit test does not.
            if (this._torqueTestInProgress)
            {
                message = Resources.Msg_WriteToMotor_TorqueTestIsRunning;
                return false;
            }

            message = string.Empty;
            return true;
        }
        /// <summary>Runs the primary opto test (previously called extended opto test).</summary>
        /// <param name="optoPositiveData">Positive polarity opto results. Bits 0-4 mean dio1-dio5 activity.</param>
        /// <param name="optoNegativeData">Negative polarity opto results. Bits 0-4 mean dio1-dio5 activity.</param>
        /// <param name="invertComm">Whether we should reset passthru</param>
        /// <returns>Operation status code.</returns>
        public CommManagerCode RunOptoTest(out byte optoPositiveData, out byte optoNegativeData, bool invertComm)
        {
            // Both results start at 0, so failure paths return them zeroed unless the positive
            // pass has already filled optoPositiveData.
            optoPositiveData = 0;
            optoNegativeData = 0;

            // The port must already be open, because this method never opens it. Every failure
            // after this point closes the port with CloseCommunication, which also exits test
            // mode.
            if (!this.SerialPort.IsOpen)
            {
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - COM port not open.");
                return CommManagerCode.FailUnhandled;
            }
            // Each polarity runs the same four steps. The motor is put into opto test mode through
            // passthru, the box is quick-reset and set to a polarity at max volts, the box runs
            // the opto test, and passthru is entered again so the motor can report the results.
            if (!_motor.EnterOptoTestMode(this.SerialPort))
            {
                CloseCommunication();
                Logger.Log(
                             LogTypes.Client,
                             LogLevels.Debug,
                             Resources.LOGGING_MODULE_NAME,
                             Resources.MsgOptoTestFailure);

                // Failing to enter opto test mode or to run the box test reports LowBattery. A
                // missing result reports MpUnsupported.
                return CommManagerCode.LowBattery;
            }

            _serialBox.QuickResetBox(SerialPort);

            _serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort);

            if (!_serialBox.PerformOptoTest(this.SerialPort))
            {
                CloseCommunication();
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - couldn't perform opto test, positive polarity.");
                return CommManagerCode.LowBattery;
            }

            _serialBox.JustEnterPassthruMode(this.SerialPort, invertComm);

            // Three bytes are requested, but only the first is used as each polarity's result. The
            // buffer is reused for the negative pass.
            byte[] buffer = new byte[3];

            if (!_motor.RequestOptoTestResults(this.SerialPort, buffer))
            {
                CloseCommunication();

                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - no opto test results.");

                return CommManagerCode.MpUnsupported;
            }

            optoPositiveData = buffer[0];
            
            if (!_motor.EnterOptoTestMode(this.SerialPort))
            {
                CloseCommunication();
                Logger.Log(
                             LogTypes.Client,
                             LogLevels.Debug,
                             Resources.LOGGING_MODULE_NAME,
                             Resources.MsgOptoTestFailure);
                return CommManagerCode.LowBattery;
            }

            _serialBox.QuickResetBox(SerialPort);

            _serialBox.SetNegativePolarityAndMaxVolts(this.SerialPort);

            if (!_serialBox.PerformOptoTest(this.SerialPort))
            {
                CloseCommunication();
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - couldn't perform opto test, negative polarity.");
                return CommManagerCode.LowBattery;
            }

            // Polarity is set back to positive before the final result request. On success the
            // port stays open with passthru entered.
            _serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort);

            _serialBox.JustEnterPassthruMode(this.SerialPort, invertComm);

            if (!_motor.RequestOptoTestResults(this.SerialPort, buffer))
            {
                CloseCommunication();
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - no opto test results.");
                return CommManagerCode.MpUnsupported;
            }

            optoNegativeData = buffer[0];

            return CommManagerCode.NoError;
        }

        /// <summary>Runs the version 2 opto test.</summary>
        /// <param name="optoPositiveData">Positive polarity opto results.</param>
        /// <param name="optoNegativeData">Negative polarity opto results.</param>
        /// <returns>Operation status code.</returns>
        public CommManagerCode RunOptoTestV2(out byte optoPositiveData, out byte optoNegativeData)
        {
            optoPositiveData = 0;
            optoNegativeData = 0;

            if (!this.SerialPort.IsOpen)
            {
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - COM port not open.");
                return CommManagerCode.FailUnhandled;
            }
            // The box returns each polarity's result directly, so the motor enters opto test mode
            // only once and passthru is not entered between passes. On success the box is left in
            // negative polarity and the port stays open.
            if (!_motor.EnterOptoTestMode(this.SerialPort))
            {
                CloseCommunication();
                Logger.Log(
                             LogTypes.Client,
                             LogLevels.Debug,
                             Resources.LOGGING_MODULE_NAME,
                             Resources.MsgOptoTestFailure);

                return CommManagerCode.LowBattery;
            }

            _serialBox.QuickResetBox(SerialPort);

            _serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort);

            if (!_serialBox.PerformOptoTest(this.SerialPort, out optoPositiveData))
            {
                CloseCommunication();
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - couldn't perform opto test, positive polarity.");
                return CommManagerCode.LowBattery;
            }

            _serialBox.SetNegativePolarityAndMaxVolts(this.SerialPort);

            if (!_serialBox.PerformOptoTest(this.SerialPort, out optoNegativeData))
            {
                CloseCommunication();
                Logger.Log(LogTypes.ServiceTool,
                           LogLevels.Debug,
                           Resources.LOGGING_MODULE_NAME,
                           "RunOptoTest - couldn't perform opto test, negative polarity.");
                return CommManagerCode.LowBattery;
            }

            return CommManagerCode.NoError;
        }

        /// <summary>
        /// Runs the cable test in both directions as we get two data(one for positive & one for negative) after the cable test.
        /// </summary>
        /// <param name="posDirectionData">matrix of pin state for positive polarity in binary form</param>
        /// <param name="negDirectionData">matrix of pin state for negative polarity in binary form</param>
        /// <returns>
        ///   ErrorCode.NoError -> NO_ERROR, ErrorCode.PortNotOpen -> FAIL_UNHANDLED, ErrorCode.CableTestFailed -> FAIL_CABLE_TEST
        /// </returns>
        public CommManagerCode RunCableTestBothDirections(out byte posDirectionData, out byte negDirectionData)
        {
            posDirectionData = 0;
            negDirectionData = 0;

            if (!this.SerialPort.IsOpen)
            {
                // The result of OpenCommunication is not used. Whether the port is open decides
                // whether to continue.
                this.OpenCommunication();
                if (!this.SerialPort.IsOpen)
                {
                    return CommManagerCode.FailUnhandled;
                }
            }

            try
            {
                _serialBox.QuickResetBox(SerialPort);

                // Check to make sure the serial box supports the negative polarity cabletest
                if (_serialBox.GetVersion(SerialPort) >= 23)
                {
                    // From box version 23 on, negative polarity is tested first, then positive.
                    // Any failure returns FailCableTest with the out values filled only as far as
                    // the test got.
                    if (!_serialBox.SetNegativePolarityAndMaxVolts(this.SerialPort))
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Debug,
                                   Resources.LOGGING_MODULE_NAME,
                                   "Could not set negative polarity.");
                        return CommManagerCode.FailCableTest;
                    }

                    if (!_serialBox.TestNegativeDirectionConnections(this.SerialPort, out negDirectionData))
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Debug,
                                   Resources.LOGGING_MODULE_NAME,
                                   "Could not execute the negative polarity test.");
                        return CommManagerCode.FailCableTest;
                    }
                }
                else
                {
                    // Older boxes skip the negative test. negDirectionData is set to 0xFF and
                    // three raw bytes are sent, followed by a 100 ms pause before the positive
                    // test.
                    negDirectionData = 0xFF;
                    _serialBox.SendRaw(new[] { (byte)'w', (byte)230, (byte)13 }, SerialPort);
                    Thread.Sleep(100);
                }

                if (!_serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set positive polarity.");
                    return CommManagerCode.FailCableTest;
                }

                if (!_serialBox.TestPositiveDirectionConnections(this.SerialPort, out posDirectionData))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not execute the positive polarity test.");
                    return CommManagerCode.FailCableTest;
                }



                return CommManagerCode.NoError;
            }
            finally
            {
                // The port is closed, and test mode exited, on every return path, success
                // included.
                CloseCommunication();
            }
        }

        /// <summary>
        /// Runs the cable test in both directions as we get two data(one for positive & one for negative) after the cable test.
        /// </summary>
        /// <param name="posDirectionData">matrix of pin state for positive polarity in binary form</param>
        /// <param name="negDirectionData">matrix of pin state for negative polarity in binary form</param>
        /// <returns>
        ///   ErrorCode.NoError -> NO_ERROR, ErrorCode.PortNotOpen -> FAIL_UNHANDLED, ErrorCode.CableTestFailed -> FAIL_CABLE_TEST
        /// </returns>
        public CommManagerCode RunExpressCableTestBothDirections(out byte posDirectionData, out byte negDirectionData)
        {
            posDirectionData = 0;
            negDirectionData = 0;

            // Never opens or closes the port, since the caller owns the connection. Positive runs
            // before negative here, the reverse of RunCableTestBothDirections, and no box version
            // check is made. Exceptions become FailCableTest.
            if (!this.SerialPort.IsOpen)
            {
                return CommManagerCode.FailUnhandled;
            }

            try
            {
                _serialBox.QuickResetBox(SerialPort);

                if (!_serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set positive polarity.");
                    return CommManagerCode.FailCableTest;
                }

                if (!_serialBox.TestPositiveDirectionConnections(this.SerialPort, out posDirectionData))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not execute the positive polarity test.");
                    return CommManagerCode.FailCableTest;
                }

                if (!_serialBox.SetNegativePolarityAndMaxVolts(this.SerialPort))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not set negative polarity.");
                    return CommManagerCode.FailCableTest;
                }

                if (!_serialBox.TestNegativeDirectionConnections(this.SerialPort, out negDirectionData))
                {
                    Logger.Log(LogTypes.ServiceTool,
                               LogLevels.Debug,
                               Resources.LOGGING_MODULE_NAME,
                               "Could not execute the negative polarity test.");
                    return CommManagerCode.FailCableTest;
                }

                return CommManagerCode.NoError;
            }
            catch
            {
                return CommManagerCode.FailCableTest;
            }
        }

        /// <summary>
        ///     Performs the cable test in the clockwise direction (positive).
        /// </summary>
        /// <param name="posDirectionData">Pin states returned</param>
        /// <returns>Success code</returns>
        public CommManagerCode RunCableTestPositiveDirectionExpress(out byte posDirectionData)
        {
            posDirectionData = 0;

            // Opens the port if needed but leaves it open afterwards.
            // RunCableTestPositiveDirection wraps this method and closes the port.
            if (!this.SerialPort.IsOpen)
            {
                OpenCommunication();
                if (!this.SerialPort.IsOpen)
                {
                    return CommManagerCode.FailUnhandled;
                }
            }

            _serialBox.QuickResetBox(SerialPort);

            if (!_serialBox.SetPositivePolarityAndMaxVolts(this.SerialPort))
            {
                Logger.Log(
                            LogTypes.ServiceTool,
                             LogLevels.Debug,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not set positive polarity.");
                return CommManagerCode.FailCableTest;
            }

            if (!_serialBox.TestPositiveDirectionConnections(this.SerialPort, out posDirectionData))
            {
                Logger.Log(
                             LogTypes.ServiceTool,
                             LogLevels.Debug,
                             Resources.LOGGING_MODULE_NAME,
                             "Could not execute the positive polarity test.");
                return CommManagerCode.FailCableTest;
            }

            return CommManagerCode.NoError;
        }



        /// <summary>
        ///     Runs the cable test in only one direction as the Dream Series motors (excluding newer wheel boards) do not
        ///     support running motors counter-clockwise, thus the negative polarity cable test would always fail.
        /// </summary>
        /// <param name="posDirectionData">Pin states returned from the sb in binary form</param>
        /// <returns>Success status</returns>
        public CommManagerCode RunCableTestPositiveDirection(out byte posDirectionData)
        {
            try
            {
                // Adds an unconditional CloseCommunication around the Express positive test.
                return this.RunCableTestPositiveDirectionExpress(out posDirectionData);
            }
            finally
            {
                CloseCommunication();
            }
        }

        /// <summary>Runs the product agnostic cable test, that uses 5V signaling instead of 24V opto.</summary>
        /// <returns>Success status.</returns>
        public CommManagerCode RunProductAgnosticCableTest()
        {
            try
            {
                // Opens the port when needed and leaves it open. 0x40 is passed unchanged to the
                // box's cable connection test, and any exception maps to FailUnhandled instead of
                // FailCableTest.
                if (!this.SerialPort.IsOpen)
                {
                    OpenCommunication();
                    if (!this.SerialPort.IsOpen)
                    {
                        return CommManagerCode.FailUnhandled;
                    }
                }
                if (_serialBox.TestCableConnections(this.SerialPort, 0x40))
                {
                    return CommManagerCode.NoError;
                }
                return CommManagerCode.FailCableTest;
            }
            catch
            {
                return CommManagerCode.FailUnhandled;
            }
        }

        /// <summary>Starts the discrete speeds test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool StartDiscreteSpeedsTest(IDevUnitDescriptor devUnitDescriptor, bool requestSpeedAndCFM = false)
        {
            // Stores the descriptor in _devUnitDescriptor, throwing ArgumentNullException on null,
            // subscribes to its events again, then opens the port and queues the descriptor's
            // start commands.
            DevUnitTestVerifyArguments(devUnitDescriptor);
            // The private helper removes earlier handlers first, so calling start twice does not
            // double them.
            this.SubscribeToDevUnitEvents(_devUnitDescriptor);

            return this.StartDevUnitDiscreteSpeedsTest(_devUnitDescriptor, requestSpeedAndCFM);
        }

        /// <summary>Stops the discrete speeds test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool StopDiscreteSpeedsTest(IDevUnitDescriptor devUnitDescriptor)
        {
            // Handlers are removed before the stop commands are queued, so input and duty-cycle
            // events arriving during the stop add nothing to the queue.
            this.DevUnitTestVerifyArguments(devUnitDescriptor);

            this.UnsubscribeFromDevUnitEvents(_devUnitDescriptor);

            return this.StopDevUnitDiscreteSpeedsTest(_devUnitDescriptor);
        }

        /// <summary>Starts the variable speed test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool StartVariableSpeedTest(IDevUnitDescriptor devUnitDescriptor, bool requestSpeed = false)
        {
            this.DevUnitTestVerifyArguments(devUnitDescriptor);

            // Same subscription order as the discrete test: handlers are attached before the
            // processor starts.
            this.SubscribeToDevUnitEvents(_devUnitDescriptor);

            return this.StartDevUnitVariableSpeedTest(_devUnitDescriptor, requestSpeed);
        }

        /// <summary>Stops the variable speed test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool StopVariableSpeedTest(IDevUnitDescriptor devUnitDescriptor)
        {
            this.DevUnitTestVerifyArguments(devUnitDescriptor);

            // Handlers are removed before the stop commands are queued.
            this.UnsubscribeFromDevUnitEvents(_devUnitDescriptor);

            return this.StopDevUnitVariableSpeedTest(_devUnitDescriptor);
        }

        /// <summary>Disposes the engine.</summary>
        public void Dispose()
        {
            // Disposes only the serial port. Event subscriptions and the message processor are
            // left as they are.
            this.SerialPort.Dispose();
        }

        /// <summary>
        /// Fully resets the box, then sends frequency 0x2b and amplitude 0xff, opto groups 0x80 and
        /// 0, and an auto PWM of 0. &amp;&amp; stops at the first command that fails and returns
        /// false. 0x2b is 43, the frequency RunMotor uses. There is no port opening or permission
        /// check here.
        /// </summary>
        public bool SendPwmRunCommand()
        {
            // Reset not sent in assembly code
            this._serialBox.ResetBox(this.SerialPort);

            return this._serialBox.SetFrequencyAndAmplitude(this.SerialPort, 0x2b, 0xff) &&
                   this._serialBox.SetOptoGroups(this.SerialPort, 0x80, 0) &&
                   this._serialBox.SetAutoPWM(this.SerialPort, 0);
        }

        /// <summary>
        /// The SetAutoPWM result is discarded, so this returns true unless the call throws.
        /// </summary>
        public bool ApplyDutyCycle(short dutyCycleValue)
        {
            this._serialBox.SetAutoPWM(this.SerialPort, dutyCycleValue);

            return true;
        }

        public bool GetMotorRPMAndCFM(out uint rbm, out uint cmf)
        {
            // Zeroing first satisfies the compiler's definite-assignment rule. The box call then
            // assigns both values as its own out parameters.
            rbm = 0;
            cmf = 0;
            
            if (!_serialBox.ReadRPMAndCFM(this.SerialPort, out rbm, out cmf))
            {
                return false;
            }

            return true;
        }


        #region Private methods ..................

        /// <summary>
        /// Exits the test mode, no questions asked
        /// Kind of a cleanup method called at the end of other sequences
        /// </summary>
        private void DoExitTestMode()
        {
            // The flag is cleared before the command is sent and the command result is ignored, so
            // even a failed exit leaves the manager treating test mode as gone.
            this._isTestModeActive = false;
            this._motor.ExitTestMode(this.SerialPort);
        }

        /// <summary>Stops the motor</summary>
        /// <returns>Success</returns>
        private bool StopMotor()
        {
            // The link check runs first. With the motor answering the quick probe, that check
            // already sends StopMotor, so the motor can receive two stop commands. A failed stop
            // clears the test-mode flag.
            this.EnsurePasstruAndTestModeActive();

            if (!this._motor.StopMotor(this.SerialPort))
            {
                this._isTestModeActive = false;
                return false;
            }

            return true;
        }

        /// <summary>Runs the torque test asynchronously.</summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        private async Task RunSimpleTorqueTestAsync(CancellationToken cancellationToken)
        {
            // The caller's Task.Run and this inner Task.Run both run on the thread pool, and the
            // loop body runs on the inner task.
            await Task.Run(() =>
            {
                try
                {
                    // Each pass waits up to 500 ms on the token, then up to 10 ms for a new
                    // demand, then reads the speed. Speed is therefore sampled about twice a
                    // second, and a cancel is seen within one pass.
                    while (true)
                    {
                        // We are cancelling the torque test.
                        cancellationToken.WaitHandle.WaitOne(500);
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Tell the motor to run at new torque percentage
                        if (this._newTorqueDemand.WaitOne(10))
                        {
                            // We have a new torque demand, let's send 'run at torque' to the motor.
                            float torquePercentage = 0;

                            // The percentage is copied under SyncObject because RunTorqueTest
                            // writes it from the calling thread while this loop runs.
                            lock (this.SyncObject)
                            {
                                torquePercentage = this._torquePercentage;
                            }

                            if (!this._motor.RunAtTorque(this.SerialPort, torquePercentage))
                            {
                                // The throw routes a failed torque command to the catch below,
                                // which logs it and reports through the failure callback.
                                throw new TorqueTestException(
                                                              "Torque test ended because we could not command 'run at torque'.");
                            }
                        }

                        // LastSpeed publishes LastSpeedChangedEvent on this background thread
                        // whenever the speed changes.
                        this.LastSpeed = this._motor.GetSpeed(this.SerialPort);
                    }

                    // in order to stop the motor, we need to make sure
                    // that we haven't been disconnected in the meantime
                    if (this.SerialPort.IsOpen)
                    {
                        // StopMotor runs the link check before its stop command. While
                        // _torqueTestInProgress is still true, any OpenCommunication that check
                        // needs is refused.
                        this.StopMotor();
                    }
                    else
                    {
                        this._torqueTestFailureDelegate?.Invoke("Lost communication with the COM port.");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(
                                  LogTypes.ServiceTool,
                                  Resources.LOGGING_MODULE_NAME,
                                  "Exception: ",
                                  ex);

                    // if an exception is encountered, we will be testing for disconnections 
                    // so it is appropriate to notify the consuming module for a disconnection message
                    this._torqueTestFailureDelegate?.Invoke($"An exception was encountered during the torque test.");
                }
                finally
                {
                    // CloseCommunication runs while _torqueTestInProgress is still true, so its
                    // ExitTestMode call returns early through IsOperationAllowed, while the box is
                    // still reset and the port closed. The flags are cleared afterwards and
                    // _torqueEndSema is set last, so a waiting EndTorqueTest wakes after the port
                    // is closed.
                    CloseCommunication();

                    this._isTestModeActive = false;

                    this._airflowTestInProgress = false;

                    this._torqueTestInProgress = false;

                    this._torqueEndSema.Set();
                }
            });
        }

        /// <summary>Runs the advanced torque test asynchronously.</summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="torqueTestInputs">Queue of torque test inputs, moving towards the thread.</param>
        /// <param name="progressDelegate">... to send feedback on each torque change injected to motor.</param>
        private async Task RunAdvancedTorqueTestAsync(CancellationToken cancellationToken, IReadOnlyCollection<float> torqueTestInputs, Action<float, float> progressDelegate)
        {
            await Task.Run(() =>
            {
                try
                {
                    var maximumTestCount = torqueTestInputs.Count;
                    var currentTestCount = 0;

                    foreach (var torqueValue in torqueTestInputs)
                    {
                        // Step timing starts before the command so that its duration comes out of
                        // the wait. If RunAtTorque takes 120 ms, the loop waits 300 - 120 = 180
                        // ms, and a step slower than 300 ms waits 0.
                        var startTime = DateTime.Now;

                        // send next torque change command to the motor.
                        if (!this._motor.RunAtTorque(this.SerialPort, torqueValue, MS_PER_SECOND))
                        {
                            // A refused step ends the ramp. The finally block still stops the
                            // motor and clears the flags.
                            this._torqueTestFailureDelegate?.Invoke("Could not command 'run at torque'.");
                            return;
                        }
                        
                        // Progress is reported on its own task so a slow callback cannot delay the
                        // ramp. The time is whole seconds from integer division: a step count of 4
                        // gives 4 * 300 / 1000 = 1.
                        Task.Run(() => {progressDelegate((float)(currentTestCount * CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES / CommManager.MS_PER_SECOND), torqueValue);});

                        // don't wait if this was the last change command:
                        if (++currentTestCount < maximumTestCount)
                        {
                            // Perform delay between change commands:
                            // the delay includes code execution delay.
                            cancellationToken.WaitHandle.WaitOne(Math.Max(0, CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES - (int)(DateTime.Now - startTime).Duration().TotalMilliseconds));

                            // check for cancellation requests
                            if (cancellationToken.IsCancellationRequested)
                            {
                                // Cancellation comes from EndTorqueTest or
                                // OnSerialPortsListChangedEvent. A closed port is reported as lost
                                // communication, and an open one ends quietly.
                                if (!this.SerialPort.IsOpen)
                                {
                                    this._torqueTestFailureDelegate?.Invoke("Lost communication with the COM port.");
                                }

                                return;
                            }

                            // While paused, no new steps are sent. The loop polls every 300 ms for
                            // cancellation and sends MaintainTestMode once per 20 s of pause,
                            // counted from when the pause was first seen or from the last
                            // keep-alive.
                            var resumeMaintainAliveTime = DateTime.Now;

                            while (this._torqueTestPaused)
                            {
                                // check for cancellation requests
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    if (!this.SerialPort.IsOpen)
                                    {
                                        this._torqueTestFailureDelegate?.Invoke("Lost communication with the COM port.");
                                    }
                                    
                                    return;
                                }

                                // only bother if 20 seconds have elapsed from last update
                                if (DateTime.Now - resumeMaintainAliveTime > TimeSpan.FromMilliseconds(CommManager.FREQUENCY_OF_TEST_MODE_REQUEST))
                                {
                                    // A failed keep-alive gets one retry after 2 s. A second
                                    // failure reports through the callback and ends the ramp.
                                    if (!this._motor.MaintainTestMode(this.SerialPort))
                                    {
                                        #pragma warning disable S2925 // "Thread.Sleep" should not be used in tests
                                        Thread.Sleep(2000);
                                        #pragma warning restore S2925 // "Thread.Sleep" should not be used in tests
                                        if (!this._motor.MaintainTestMode(this.SerialPort))
                                        {
                                            this._torqueTestFailureDelegate?.Invoke("Could not maintain test mode");
                                            return;
                                        }
                                    }

                                    resumeMaintainAliveTime = DateTime.Now;
                                }

                                cancellationToken.WaitHandle.WaitOne(CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(
                                 LogTypes.ServiceTool,
                                 Resources.LOGGING_MODULE_NAME,
                                 "Exception: ",
                                 ex);

                    // if an exception is encountered, we will be testing for disconnections 
                    // so it is appropriate to notify the consuming module for a disconnection message
                    this._torqueTestFailureDelegate?.Invoke("An exception was encountered during the torque test");
                }
                finally
                {
                    // in order to stop the motor, we need to make sure
                    // that we haven't been disconnected in the meantime
                    try
                    {
                        // StopMotor is attempted only on an open port, and its exceptions are
                        // swallowed so the flags below are always reset. Unlike the simple loop,
                        // this one does not close the port.
                        if (this.SerialPort.IsOpen)
                        {
                            this.StopMotor();
                        }
                    }
                    catch
                    {
                        // Swallow the exception as the logic to handle non 
                        // existant comm channels is further up the chain
                    }

                    // Pause is cleared so that a later ramp does not start paused, and
                    // _torqueEndSema is set last for EndTorqueTest.
                    this._torqueTestPaused = false;

                    this._isTestModeActive = false;

                    this._torqueTestInProgress = false;

                    this._torqueEndSema.Set();
                }
            });
        }
        #region Verification methods

        /// <summary>Verifies the torque test arguments.</summary>
        /// <param name="direction">Direction of rotation.</param>
        /// <param name="torqueTestInProgress">Whether a torque test is already running.</param>
        /// <param name="startTorquePercentage">The start torque percentage.</param>
        /// <param name="endTorquePercentage">The end torque percentage.</param>
        /// <param name="timeSlew">The time slew.</param>
        /// <exception cref="TorqueTestException">If torque test wrong arguments.</exception>
        private void TorqueTestVerifyArguments(RotationDirection direction, bool torqueTestInProgress, float startTorquePercentage = 0, float endTorquePercentage = 100, int timeSlew = 5)
        {
            // cleanup marks failures that happen after a successful open, so the finally block
            // closes the port. A failed open throws without cleanup.
            bool cleanup = false;

            // The slew check runs before any port access, so a short slew throws with no side
            // effects.
            if (timeSlew < CommManager.MIN_TORQUE_TEST_SLEW_DURATION)
            {
                throw new TorqueTestException(
                                              string.Format(
                                                            CultureInfo.InvariantCulture,
                                                            "Torque time slew cannot be smaller than {0} seconds.",
                                                            CommManager.MIN_TORQUE_TEST_SLEW_DURATION));
            }

            try
            {
                // When a test is already running nothing is sent, so the running test keeps its
                // rotation and link. Only a fresh start opens the port and prepares the motor.
                if (!torqueTestInProgress)
                {
                    // The open has to happen before the caller raises the in-progress flag,
                    // because OpenCommunication refuses during a torque test.
                    if (!this.OpenCommunication())
                    {
                        throw new TorqueTestException(
                                                      "The torque test could not be executed because the presence of a Serial Box could not be detected.");
                    }

                    if (!this.EnsurePasstruAndTestModeActive())
                    {
                        cleanup = true;
                        throw new
                            TorqueTestException(
                                                "The torque test could not be executed because the Serial box is not in passthru or motor not in test mode.");
                    }

                    // The motor's test-mode flag is disabled and the rotation set only after the
                    // link is up. Each failure marks test mode as lost and closes the port.
                    if (!this._motor.DisableTestModeFlag(this.SerialPort))
                    {
                        _isTestModeActive = false;
                        cleanup = true;
                        throw new TorqueTestException(Resources.TestModeFlgDisableFailure);

                    }
                    if (!this._motor.SetMotorRotation(this.SerialPort, direction))
                    {
                        _isTestModeActive = false;
                        cleanup = true;
                        throw new TorqueTestException(Resources.MotorRotationNotSet);
                    }
                }

            }
            finally
            {
                if (cleanup && this.SerialPort.IsOpen)
                {
                    this.CloseCommunication();
                }
                
            }
        }

        /// <summary>Verifies the development unit test arguments.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        private void DevUnitTestVerifyArguments(IDevUnitDescriptor devUnitDescriptor)
        {
            // Stores the descriptor in the field that the event handlers and stop methods read, so
            // each start or stop call replaces the descriptor earlier calls stored.
            this._devUnitDescriptor = devUnitDescriptor ?? throw new ArgumentNullException("devUnitDescriptor");
        }

        #endregion

        #region Dev unit time-critical messaging handling: pulling it out of Winforms scope.

        /// <summary>Subscribes to the events for the specific device unit.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor.</param>
        private void SubscribeToDevUnitEvents(IDevUnitDescriptor devUnitDescriptor)
        {
            // Removing first leaves exactly one of each handler attached, since removing a handler
            // that is not attached does nothing for standard events.
            this.UnsubscribeFromDevUnitEvents(devUnitDescriptor);

            devUnitDescriptor.InputLinesChanged += this.OnInputLinesChanged;
            devUnitDescriptor.DutyCycleChanged += this.OnDutyCycleChanged;
            devUnitDescriptor.DevUnitTestAborted += this.OnDevUnitTestAborted;
        }

        /// <summary>Unsubscribes from the events for the specific device unit.</summary>
        /// <param name="devUnitDescriptor">Reference to a device decriptor.</param>
        private void UnsubscribeFromDevUnitEvents(IDevUnitDescriptor devUnitDescriptor)
        {
            devUnitDescriptor.InputLinesChanged -= this.OnInputLinesChanged;
            devUnitDescriptor.DutyCycleChanged -= this.OnDutyCycleChanged;
            devUnitDescriptor.DevUnitTestAborted -= this.OnDevUnitTestAborted;
        }

        /// <summary>Starts the device unit discrete speeds test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        private bool StartDevUnitDiscreteSpeedsTest(IDevUnitDescriptor devUnitDescriptor, bool requestSpeedAndCFM = false)
        {
            try
            {
                // A processor left running by an earlier test is stopped before the port is opened
                // again.
                if (this._devUnitTestInProgress)
                {
                    this.DevUnitMsgProcessor.Stop();
                }

                // OpenCommunication clears the test-mode flag. Dev unit tests drive the box
                // through the message processor, not the motor helper.
                if (!this.OpenCommunication())
                {
                    if (this.PortNumber != ushort.MaxValue)
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not open COM port {this.PortNumber} Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    else
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not detect a connected SB. Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    return false;
                }

                // Raised before the processor starts, so descriptor events that arrive during
                // start-up are queued.
                this._devUnitTestInProgress = true;

                // The processor receives this source, and OnSerialPortsListChangedEvent cancels it
                // when the port disappears.
                this._cancellationTokenSource = new CancellationTokenSource();

                this.DevUnitMsgProcessor.Start(this._serialBox, this.SerialPort, this._cancellationTokenSource);

                // Start commands are queued in descriptor order, each with its post-processing
                // delay, ahead of the feedback request.
                foreach (PDIMCommandEntry pdimCommandEntry in devUnitDescriptor.DiscreteSpeedsTestStartCommandsRequired)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(
                                                                             pdimCommandEntry.CmdId,
                                                                             pdimCommandEntry.PostProcessingDelay,
                                                                             devUnitDescriptor));
                }

                // The feedback request is queued last. Its third DevUnitMessage argument is 500
                // when speed and CFM are requested and MIN_FREQUENCY_OF_TORQUE_CHANGES (300) for
                // speed alone.
                if (requestSpeedAndCFM)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(PDIMCommands.ReadSpeedAndCFMFeedback,
                                                                             devUnitDescriptor,
                                                                             500));
                }
                else
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(PDIMCommands.ReadSpeedFeedback,
                                                                             devUnitDescriptor,
                                                                             CommManager.MIN_FREQUENCY_OF_TORQUE_CHANGES));
                }
            }
            catch (Exception)
            {
                // Exceptions become false and are not logged.
                return false;
            }

            return true;
        }

        /// <summary>Stops the device unit discrete speeds test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        private bool StopDevUnitDiscreteSpeedsTest(IDevUnitDescriptor devUnitDescriptor)
        {
            try
            {
                // When no test is running nothing is sent, and the method still returns true.
                if (this._devUnitTestInProgress)
                {
                    foreach (PDIMCommandEntry pdimCommandEntry in devUnitDescriptor.DiscreteSpeedsTestStopCommandsRequired)
                    {
                        this.DevUnitMsgProcessor.QueueRequest(
                                                              new DevUnitMessage(
                                                                                 pdimCommandEntry.CmdId,
                                                                                 pdimCommandEntry.PostProcessingDelay,
                                                                                 devUnitDescriptor));
                    }

                    // The 500 ms sleep gives the queued stop commands time before the processor is
                    // stopped.
                    Thread.Sleep(500);

                    this.DevUnitMsgProcessor.Stop();

                    // The port is closed directly, so passthru is marked inactive here to make the
                    // next motor command enter it again.
                    this._isPassthruActive = false;

                    this.SerialPort.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                             LogTypes.ServiceTool,
                             Resources.LOGGING_MODULE_NAME,
                             ex.Message,
                             ex);

                // Swallow the exception
            }
            finally
            {
                // Cleared even when stopping threw, so later input or duty-cycle events queue
                // nothing.
                this._devUnitTestInProgress = false;
            }

            return true;
        }

        /// <summary>Starts the device unit variable speed test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        private bool StartDevUnitVariableSpeedTest(IDevUnitDescriptor devUnitDescriptor, bool requestSpeed = false)
        {
            try
            {
                // Same start sequence as the discrete test. The feedback request is queued only
                // when requestSpeed is true, with 500 as its third argument.
                if (this._devUnitTestInProgress)
                {
                    this.DevUnitMsgProcessor.Stop();
                }

                if (!this.OpenCommunication())
                {
                    if (this.PortNumber != ushort.MaxValue)
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not open COM port {this.PortNumber}. Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    else
                    {
                        Logger.Log(LogTypes.ServiceTool,
                                   LogLevels.Warn,
                                   Resources.LOGGING_MODULE_NAME,
                                   $"Could not detect a connected SB. Method: {MethodBase.GetCurrentMethod().Name}.");
                    }
                    return false;
                }

                this._devUnitTestInProgress = true;

                this._cancellationTokenSource = new CancellationTokenSource();

                this.DevUnitMsgProcessor.Start(this._serialBox, this.SerialPort, this._cancellationTokenSource);

                foreach (PDIMCommandEntry pdimCommandEntry in devUnitDescriptor.VariableSpeedTestStartCommandsRequired)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(
                                                                             pdimCommandEntry.CmdId,
                                                                             pdimCommandEntry.PostProcessingDelay,
                                                                             devUnitDescriptor));
                  
                }

                if (requestSpeed)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(PDIMCommands.ReadVariableSpeedFeedback, devUnitDescriptor, 500));
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>Stops the device unit variable speed test.</summary>
        /// <param name="devUnitDescriptor">Reference to a device descriptor object.</param>
        /// <returns>True on success, false otherwise.</returns>
        private bool StopDevUnitVariableSpeedTest(IDevUnitDescriptor devUnitDescriptor)
        {
            try
            {
                if (this._devUnitTestInProgress)
                {
                    // Same stop sequence as the discrete test, using the variable speed stop
                    // commands.
                    foreach (PDIMCommandEntry pdimCommandEntry in devUnitDescriptor.VariableSpeedTestStopCommandsRequired)
                    {
                        this.DevUnitMsgProcessor.QueueRequest(
                                                              new DevUnitMessage(
                                                                                 pdimCommandEntry.CmdId,
                                                                                 pdimCommandEntry.PostProcessingDelay,
                                                                                 devUnitDescriptor));
                    }

                    Thread.Sleep(500);

                    this.DevUnitMsgProcessor.Stop();

                    this._isPassthruActive = false;

                    this.SerialPort.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(
                              LogTypes.ServiceTool,
                              Resources.LOGGING_MODULE_NAME,
                              ex.Message,
                              ex);

                // Swallow the exception
            }
            finally
            {
                this._devUnitTestInProgress = false;
            }

            return true;
        }
        #endregion
        #region Communication initialization methods
        /// <summary>
        /// Makes up to three rounds, or one without retries. With PortNumber unknown
        /// (ushort.MaxValue), each round walks SerialPort.PortNumbers lazily: Where opens each port
        /// in turn, and Any stops at the first one where the box answers. With a known port only
        /// that port is tried, and passthru is marked inactive after a successful open.
        /// </summary>
        private bool DoOpenCommunication(bool useRetries)
        {
            var retries = useRetries ? 3 : 1;
            var currentCount = 0;
            var successOpening = false;

            while (!successOpening && currentCount < retries)
            {
                if (this.PortNumber == ushort.MaxValue)
                {
                    successOpening = SerialPort.PortNumbers
                                               .Where(portNumber => SerialPort.Open(portNumber, DEFAULT_BAUD_RATE))
                                               .Any(portNumber => _serialBox.IsConnected(this.SerialPort));
                }
                else
                {
                    if (this.SerialPort.Open(this.PortNumber, DEFAULT_BAUD_RATE))
                    {
                        successOpening = _serialBox.IsConnected(SerialPort);
                        _isPassthruActive = false;
                    }
                }

                currentCount++;
            }

            if (successOpening)
            {
                // PortName is expected to carry a three-character prefix before the number, so
                // "COM7" becomes 7. The remembered number makes later opens skip the scan.
                this.PortNumber = ushort.Parse(
                                               this.SerialPort.PortName.Substring(startIndex: 3,
                                                                                  length: this.SerialPort.PortName.Length - 3),
                                               CultureInfo.InvariantCulture);
            }
            return successOpening;
        }
        /// <summary>
        /// Same rounds as DoOpenCommunication, but only the override port is tried. On success it
        /// becomes PortNumber, and passthru is marked inactive after each successful open.
        /// </summary>
        private bool DoOpenCommunicationPortOverride(bool useRetries)
        {
            var retries = useRetries ? 3 : 1;
            var currentCount = 0;
            var successOpening = false;

            while (!successOpening && currentCount < retries)
            {
                if (this.SerialPort.Open(CommPortOverride, DEFAULT_BAUD_RATE))
                {
                    successOpening = _serialBox.IsConnected(SerialPort);
                    _isPassthruActive = false;
                }

                currentCount++;
            }

            if (successOpening)
            {
                this.PortNumber = CommPortOverride;
            }
            return successOpening;
        }
        #endregion
        private ushort _lastSpeed;
        /// <summary>
        /// The setter publishes LastSpeedChangedEvent only when the value actually changes, so
        /// repeated equal readings from the torque loop raise no event. The event carries no
        /// payload, so handlers read LastSpeed.
        /// </summary>
        public ushort LastSpeed
        {
            get { return _lastSpeed; }
            set
            {
                if (_lastSpeed == value)
                {
                    return;
                }
                _lastSpeed = value;
                CommService.PublishEvent<LastSpeedChangedEvent>(null);

            }
            

        }
        /// <summary>
        /// Callback the background loops invoke with a message when a test fails or communication
        /// is lost. It is replaced by each torque or airflow call, including calls made while a
        /// test is running.
        /// </summary>
        private Action<string> _torqueTestFailureDelegate;

        /// <summary>
        /// Raised by the torque test starters after setup and cleared only by the background loops'
        /// finally blocks and the setup catch blocks. While it is true, IsOperationAllowed refuses
        /// most operations and RunTorqueTest calls update the running test.
        /// </summary>
        private bool _torqueTestInProgress;

        /// <summary>
        /// Raised by RunAirflowTest when it starts a run and cleared when the simple loop ends. Only
        /// while it is true does a new airflow demand replace the running demand.
        /// </summary>
        private bool _airflowTestInProgress;

        /// <summary>
        /// Set by PauseTorqueTest and ResumeTorqueTest and read only by the advanced ramp loop,
        /// which clears it when it ends.
        /// </summary>
        private bool _torqueTestPaused;

        /// <summary>
        /// Written by RunTorqueTest callers and read by the simple loop, both under SyncObject.
        /// </summary>
        private float _torquePercentage;
        
        /// <summary>
        /// Auto-reset, so each Set wakes the simple loop for exactly one RunAtTorque. Several
        /// updates made before the loop checks collapse into one send of the latest percentage.
        /// </summary>
        private readonly AutoResetEvent _newTorqueDemand = new AutoResetEvent(false);

        /// <summary>
        /// Stored by RunAirflowTest. The loops report failures through _torqueTestFailureDelegate
        /// instead.
        /// </summary>
        private Action<string> _airflowTestFailureDelegate;

        /// <summary>Device Unit Descriptor.</summary>
        private IDevUnitDescriptor _devUnitDescriptor;

        /// <summary>Flag indicating if we are doing a device unit test.</summary>
        private bool _devUnitTestInProgress;

        /// <summary>
        /// Backing field for DevUnitMsgProcessor, created on first use and reused for every later
        /// dev unit test.
        /// </summary>
        private DevUnitMessageProcessor _devUnitMsgProcessor;
  
        /// <summary>Gets the development unit messages processor, instantiating if necessary.</summary>
        private DevUnitMessageProcessor DevUnitMsgProcessor { 
            get {
                    return _devUnitMsgProcessor ?? (_devUnitMsgProcessor = new DevUnitMessageProcessor()); 
                } 
            }

        #endregion
        /// <summary>Called when [serial ports list changed event].</summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnSerialPortsListChangedEvent(object sender, EventArgs e)
        {
            // When the remembered port is no longer in the system's port list, both cached flags
            // are cleared and any running torque or dev unit test is cancelled, which makes the
            // loops run their cleanup. An unknown port (ushort.MaxValue) is never in the list, so
            // the flags are also cleared before any port has been found.
            if (!this.SerialPort.PortNumbers.AsEnumerable().Contains(this.PortNumber))
            {
                this._isPassthruActive = false;
                this._isTestModeActive = false;

                if (this._torqueTestInProgress || this._devUnitTestInProgress)
                {
                    this._cancellationTokenSource.Cancel();
                }
            }

            // The base handler runs after the local state has been reset.
            base.OnSerialPortsListChangedEvent(sender, e);
        }

        /// <summary>Called when [application closing event].</summary>
        /// <param name="args">The arguments.</param>
        private void OnApplicationClosingEvent(CommunicationEventArgsBase args)
        {
            // Disposes the port without exiting test mode or resetting the box.
            this.SerialPort.Dispose();
        }

        /// <summary>Called when [communication port override event].</summary>
        /// <param name="args">The arguments.</param>
        private void OnCommPortOverrideEvent(CommPortOverrideEventArgs args)
        {
            // Takes effect on the next OpenCommunication, and a port that is already open stays
            // open. Nothing in this class resets the override.
            CommPortOverride = args.PortNumber;
        }

        /// <summary>Called when [input lines changed].</summary>
        /// <param name="sender">The sender device descriptor object.</param>
        /// <param name="e"> <see cref="EventArgs"/> object.</param>
        private void OnInputLinesChanged(object sender, EventArgs e)
        {
            // Events outside a running test are ignored. The commands come from the descriptor
            // stored by the last start or stop call, not from the sender.
            if (this._devUnitTestInProgress)
            {
                foreach (PDIMCommandEntry pdimCommandEntry in this._devUnitDescriptor.InputLinesChangedCommandsRequired)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(
                                                                             pdimCommandEntry.CmdId,
                                                                             pdimCommandEntry.PostProcessingDelay,
                                                                             this._devUnitDescriptor));
                }
            }
        }

        /// <summary>Called when [duty cycle changed].</summary>
        /// <param name="sender">The sender device descriptor object.</param>
        /// <param name="e"> <see cref="EventArgs"/> object.</param>
        private void OnDutyCycleChanged(object sender, EventArgs e)
        {
            // Same rule as input line changes: commands are queued only during a test, from the
            // stored descriptor.
            if (this._devUnitTestInProgress)
            {
                foreach (PDIMCommandEntry pdimCommandEntry in this._devUnitDescriptor.DutyCycleChangedCommandsRequired)
                {
                    this.DevUnitMsgProcessor.QueueRequest(
                                                          new DevUnitMessage(
                                                                             pdimCommandEntry.CmdId,
                                                                             pdimCommandEntry.PostProcessingDelay,
                                                                             this._devUnitDescriptor));
                }
            }
        }

        /// <summary>Called when [dev unit test aborted].</summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The <see cref="DevUnitTestAbortedEventArgs"/> instance containing the event data.</param>
        private void OnDevUnitTestAborted(object sender, DevUnitTestAbortedEventArgs e)
        {
            // Only the flag is cleared. The processor keeps running and the port stays open until
            // a start or stop call deals with them, and later input or duty-cycle events queue
            // nothing.
            this._devUnitTestInProgress = false;
        }
    }
}
