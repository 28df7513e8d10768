/*
 * Routes every tag operation to one of two reader managers, picked anew on each call by the comm
 * interface chosen in the application settings, and runs a background timer that polls for a tag
 * in range. Both managers are built lazily on first use and share the injected communication
 * service and logger. All public calls and the polling probe take one static lock, so reader
 * access is serialized across threads and across instances. The timer tick probes quickly,
 * compares the result with the last reported tag state and raises NFCTagInRangeChangeEvent only
 * when that state changes. A settings-change event clears the remembered state and turns polling
 * on or off.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Feig.Implementation;
using System;
using MELVAVEL.Shared.Comm.Nfc.Aldaza.Implementation;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using System.Collections.Generic;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.Communication.Nfc.Base;
using System.Threading;
using System.Timers;

namespace MELVAVEL.Shared.Communication.Nfc.Base.Implemenation
{
    /// <summary>
    /// Operations that only AldazaManager implements return NfcCommManagerCodes.NotYetSupported
    /// when the other reader type is selected, so callers must handle that code as well as Ok and
    /// Error.
    /// </summary>
    public class NfcCommManager : INfcCommManager
    {
        #region Constructors

        /// <summary>
        /// Subscribes to miscellaneous and comm interface settings changes first, then builds the polling timer; the
        /// timer starts only if proximity notification is on and an interface other than None is
        /// selected.
        /// </summary>
        public NfcCommManager(ICommunicationService commService,
            IApplicationSettingsServiceBase settingsService,
            IAppLogger logger)
        {
            _commService = commService;
            _commService.SubscribeToEvent<MiscellaneousSettingsChangedEvent, MiscellaneousSettingsChangedEventArgs>
                (OnMiscellaneousSettingsChangeEvent);
            // Polling kept off while no interface is selected starts when one is selected.
            _commService.SubscribeToEvent<CommInterfaceSettingsChangedEvent>(args => OnMiscellaneousSettingsChangeEvent(null));

            ApplicationSettingsService = settingsService;
            _logger = logger;

            //Launch a tag proximity timer
            _detectTagProximity = ApplicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity;

            // With DelayToStartTagProbingSec at 1, the first tick comes 1 × 1000 = 1000 ms after
            // enabling; the tick handler later drops the interval to 300 ms.
            _nfcProximityTimer = new System.Timers.Timer {Interval = DelayToStartTagProbingSec*1000};
            // Hook up the event handler for the Elapsed event.
            _nfcProximityTimer.Elapsed += OnNfcProximityTimerElapsed;

            _nfcProximityTimer.Enabled = _detectTagProximity && ApplicationSettingsService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.None;
        }

        #endregion Constructors

        #region Interface Members

        #region Public Methods

        /// <summary>
        /// Same probe with no cancellation; it shares the lock and retry loop of the overload
        /// below.
        /// </summary>
        public NfcCommManagerCodes ProbeTagPresence(int timeoutMsSec)
        {
            return ProbeTagPresence(timeoutMsSec, null);
        }

        /// <summary>
        /// Repeatedly reads the first four bytes of the tag until a read returns Ok or the timeout
        /// passes, and returns the last read's code.
        /// </summary>
        public NfcCommManagerCodes ProbeTagPresence(int timeoutMsSec,
            CancellationTokenSource cancellationTokenSource)
        {
            lock(_syncObject)
            {
                _logger.Info(LogTypes.CommunicationInfo, "NFC Manager",
                    "Checking for Near Field Communication-enabled motor within range...", "");

                var nfcData = new List<NfcDataSectionEntry>();

                // One 4-byte entry at address 0 is enough to tell whether a tag answers.
                nfcData.AddRange(new[]
                {
                    new NfcDataSectionEntry {Address = 0, Data = new byte[4]}
                });

                // With timeoutMsSec 0 or negative the loop never runs and the method returns Error
                // without touching the reader.
                var stopTime = DateTime.Now.AddMilliseconds(timeoutMsSec);

                var result = NfcCommManagerCodes.Error;
                while (result != NfcCommManagerCodes.Ok && DateTime.Now < stopTime) //Give it a few chances to clear up
                {
                    if (cancellationTokenSource != null)
                    {
                        if (cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            // Returns whatever the last attempt gave, which is Error if
                            // cancellation was requested before the first read.
                            return result;
                        }
                    }

                    // AldazaManager is called with false here, while ReadTagData below passes
                    // true for the same read.
                    result = IsAldazaComm ?
                        AldazaManager.ReadTagData(nfcData, false) :
                        FeigManager.ReadTagData(nfcData);

                }

                return result;
            }
        }

        public bool OpenCommunication()
        {
            lock(_syncObject)
            {
                // For FeigManager the true argument is passed on every open.
                return IsAldazaComm ?
                AldazaManager.OpenCommunication() :
                FeigManager.OpenCommunication(true); //Feig automatically opens when it finds a reader, after being initialized
            }
        }

        public bool CloseCommunication()
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.CloseCommunication() :
                FeigManager.CloseCommunication();
            }
        }

        public NfcCommManagerCodes PrepareForProgramming()
        {
            lock(_syncObject)
            {
                // The Feig path takes the four password bytes as one uppercase hex string of two
                // digits per byte, so bytes 0x1A, 0x02, 0xFF, 0x30 become "1A02FF30".
                return IsAldazaComm ?
                AldazaManager.PrepareForProgramming(_pwd) :
                FeigManager.PrepareForProgramming(_pwd[0].ToString("X2") + _pwd[1].ToString("X2") + _pwd[2].ToString("X2") + _pwd[3].ToString("X2")); //Feig needs this conversion
            }
        }

        public NfcCommManagerCodes UnlockControl()
        {
            lock(_syncObject)
            {
                // Same byte-to-hex conversion as PrepareForProgramming, so both readers receive
                // the same password.
                return IsAldazaComm ?
                AldazaManager.UnlockControl(_pwd) :
                FeigManager.UnlockControl(_pwd[0].ToString("X2") + _pwd[1].ToString("X2") + _pwd[2].ToString("X2") + _pwd[3].ToString("X2"));
            }
        }

        public NfcCommManagerCodes CleanupAfterProgramming()
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.CleanupAfterProgramming() :
                FeigManager.CleanupAfterProgramming();
            }
        }

        /// <summary>
        /// Only AldazaManager can write configuration; any exception thrown inside is turned
        /// into Error rather than passed to the caller.
        /// </summary>
        public NfcCommManagerCodes WriteConfiguration(IList<NfcDataSectionEntry> data,
            int address, byte mask, byte value)
        {
            try
            {
                lock(_syncObject)
                {
                    return IsAldazaComm ?
                    AldazaManager.WriteConfiguration(data, address, mask, value) :
                    NfcCommManagerCodes.NotYetSupported;
                }
            }
            catch (Exception)
            {
                return (NfcCommManagerCodes.Error); //We really didn't get communications.
            }
        }

        public NfcCommManagerCodes SetupChecksummedArea(byte index, ushort startAddress,
            int length)
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.SetupChecksummedArea(index, startAddress, length) :
                NfcCommManagerCodes.NotYetSupported;
            }
        }

        public NfcCommManagerCodes SetupChecksummedArea(List<NfcChecksumArea> checksumAreas)
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.SetupChecksummedArea(checksumAreas) :
                NfcCommManagerCodes.NotYetSupported;
            }
        }

        public NfcCommManagerCodes SetupDeviceVerifications(IList<AldazaVerification> aldazaVerification)
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.SetupDeviceVerifications(aldazaVerification) :
                NfcCommManagerCodes.NotYetSupported;
            }
        }

        public NfcCommManagerCodes ReadDeviceLogs(out IList<NfcDeviceLog> deviceLogs)
        {
            lock(_syncObject)
            {
                // Set before the call so the out parameter is assigned on the path that returns
                // NotYetSupported.
                deviceLogs = null;
                return IsAldazaComm ?
                AldazaManager.ReadDeviceLogs(out deviceLogs) :
                NfcCommManagerCodes.NotYetSupported;
            }
        }

        public NfcCommManagerCodes ClearDeviceLogs()
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.ClearDeviceLogs() :
                NfcCommManagerCodes.NotYetSupported;
            }
        }

        /// <summary>
        /// Reads with the flag set to true for AldazaManager; like WriteConfiguration,
        /// exceptions become Error, whereas WriteTagData lets them propagate.
        /// </summary>
        public NfcCommManagerCodes ReadTagData(IList<NfcDataSectionEntry> data)
        {
            try
            {
                lock(_syncObject)
                {
                    return IsAldazaComm ?
                    AldazaManager.ReadTagData(data, true) :
                    FeigManager.ReadTagData(data);
                }
            }
            catch (Exception)
            {
                return (NfcCommManagerCodes.Error); //We really didn't get communications.
            }

        }

        public NfcCommManagerCodes WriteTagData(IList<NfcDataSectionEntry> data)
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.WriteTagData(data) :
                FeigManager.WriteTagData(data);
            }
        }

        /// <summary>
        /// On the Feig path two 500 ms beeps at 6000 Hz from the console stand in for the reader's
        /// own sounder, and take about a second while the lock is held.
        /// </summary>
        public void AlertUser()
        {
            lock(_syncObject)
            {
                if (!IsAldazaComm)
                {
                    //Feig doesn't offer an ability to sound its internal like Aldaza.
                    //this is the easiest way to approximate it.
                    Console.Beep(6000, 500);
                    Console.Beep(6000, 500);
                    return;
                }

                AldazaManager.AlertUser();
            }
        }

        /// <summary>
        /// One 400 ms beep at 3000 Hz on the Feig path; AldazaManager sounds its own signal
        /// otherwise.
        /// </summary>
        public void InformUser()
        {
            lock(_syncObject)
            {
                if (!IsAldazaComm)
                {
                    //Feig doesn't offer an ability to sound its internal like Aldaza.
                    //this is the easiest way to approximate it.
                    Console.Beep(3000, 400);
                    return;
                }

                AldazaManager.InformUser();
            }
        }

        /// <summary>
        /// Always beeps through the console for 100 ms, whichever reader is selected.
        /// </summary>
        public void InformUserStartOp()
        {
            lock(_syncObject)
            {
                Console.Beep(3000, 100);
            }
        }

        public (bool isSucess, IList<string> deviceInformation) GetDeviceInformation()
        {
            lock(_syncObject)
            {
                return IsAldazaComm ?
                AldazaManager.GetDeviceInformation(false) :
                FeigManager.GetDeviceInformation();
            }
        }

        /// <summary>
        /// Returns false for the Feig path without taking the lock or creating a manager.
        /// </summary>
        public bool IsComPortAutoDetect()
        {
            bool toReturn;
            if (IsAldazaComm)
            {
                lock(_syncObject)
                {
                    toReturn = AldazaManager.IsComPortAutoDetect();
                }
            }
            else
            {
                return false;
            }

            return toReturn;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Reflects only the currently selected manager; switching the interface setting changes
        /// which list is returned.
        /// </summary>
        public IReadOnlyCollection<string> PortNames
        {
            get
            {
                lock(_syncObject)
                {
                    return IsAldazaComm ?
                    AldazaManager.PortNames :
                    FeigManager.PortNames;
                }
            }
        }

        public string OpenPortName
        {
            get
            {
                lock(_syncObject)
                {
                    return IsAldazaComm ?
                    AldazaManager.OpenPortName :
                    FeigManager.OpenPortName;
                }
            }
            // Writes only to the manager selected at the time of the call, so a name set before
            // switching interfaces is not carried over.
            set
            {
                lock(_syncObject)
                {
                    if (IsAldazaComm)
                    {
                        AldazaManager.OpenPortName = value;
                    }
                    else
                    {
                        FeigManager.OpenPortName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Raised only through AldazaManager's forwarding handler below; FeigManager is created
        /// without any event hookup.
        /// </summary>
        public event EventHandler PortsListChangedEvent;


        /// <summary>
        /// Raised from the timer thread, not the caller's thread, whenever the tag-in-range state
        /// flips or is first learned.
        /// </summary>
        public event EventHandler<NFCTagInRangeChangeEventArgs> NFCTagInRangeChangeEvent;
        #endregion Public Properties

        #endregion Interface Members

        #region Private Properties
        /// <summary>
        /// Created on first access and reused; the forwarding handler is attached once at creation,
        /// replacing the sender with this manager.
        /// </summary>
        private AldazaCommManager AldazaManager
        {
            get
            {
                if (_aldazaManager != null)
                {
                    return _aldazaManager;
                }

                _aldazaManager = new AldazaCommManager(_commService, _logger);
                _aldazaManager.PortsListChangedEvent += (s, e) =>
                {
                    PortsListChangedEvent?.Invoke(this, e);
                };

                return _aldazaManager;
            }
        }

        #endregion Private Properties

        #region Private Methods

        /// <summary>
        /// Clearing the remembered state makes the next probe raise the event whatever it finds, so
        /// listeners resynchronise after a settings change.
        /// </summary>
        private void OnMiscellaneousSettingsChangeEvent(MiscellaneousSettingsChangedEventArgs args)
        {
            _tagInProxityNotification = null;
            _nfcProximityTimer.Enabled = ApplicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity &&
                                         ApplicationSettingsService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.None;
        }

        /// <summary>
        /// Runs on a thread-pool thread; the flag check and the disabled timer keep ticks from
        /// overlapping while a probe is running.
        /// </summary>
        private void OnNfcProximityTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Skips the tick while a previous one is still running or the connected motor is busy,
            // so polling does not compete with motor operations.
            if (!_returnedFromCallback || SharedVariablesService.ConnectedMotor.IsBusy)
            {
                //Busy right now
                return;
            }

            try
            {
                _returnedFromCallback = false;
                _nfcProximityTimer.Enabled = false;

                // After the first one-second delay, later ticks come every 300 ms.
                _nfcProximityTimer.Interval = 300;

                // Each probe is allowed 300 ms of retries, matching the tick interval.
                if (FastProbeTagPresence(300) == NfcCommManagerCodes.Ok)
                {
                    // A null state counts as unknown, so the first result is always reported; an
                    // unchanged state returns early and the finally block still restarts the
                    // timer.
                    if (_tagInProxityNotification != null && (bool)_tagInProxityNotification)
                    {
                        return;
                    }

                    _tagInProxityNotification = true;
                    NFCTagInRangeChangeEvent?.Invoke(this,
                        new NFCTagInRangeChangeEventArgs {TagInRange = (bool)_tagInProxityNotification});
                }
                else
                {
                    if (_tagInProxityNotification != null && !(bool)_tagInProxityNotification)
                    {
                        return;
                    }

                    _tagInProxityNotification = false;
                    NFCTagInRangeChangeEvent?.Invoke(this,
                        new NFCTagInRangeChangeEventArgs {TagInRange = (bool)_tagInProxityNotification});
                }
            }
            finally
            {
                // Re-enables polling on every exit path, including the early returns, so changing
                // either setting stops or resumes polling at the next tick.
                _nfcProximityTimer.Enabled = ApplicationSettingsService.MiscellaneousSettings.NotifyOfNfcDeviceProximity &&
                                         ApplicationSettingsService.CommInterface.SelectedCommInterfaceType != CommInterfaceEnum.None;
                _returnedFromCallback = true;
            }

        }

        /// <summary>
        /// Mirrors ProbeTagPresence but uses a single entry, the managers' FastReadTagData calls
        /// and no cancellation; it returns Error at once for a timeout of zero or less.
        /// </summary>
        private NfcCommManagerCodes FastProbeTagPresence(int timeoutMs)
        {
            lock(_syncObject)
            {
                var nfcData = new NfcDataSectionEntry {Address = 0, Data = new byte[4]
                };

                var stopTime = DateTime.Now.AddMilliseconds(timeoutMs);

                var result = NfcCommManagerCodes.Error;
                while (result != NfcCommManagerCodes.Ok && DateTime.Now < stopTime) //Give it a few chances to clear up
                {
                    result = IsAldazaComm ?
                        AldazaManager.FastReadTagData(nfcData) :
                        FeigManager.FastReadTagData(nfcData);
                }

                return result;
            }
        }

        /// <summary>
        /// Built lazily with the same communication service and logger as AldazaManager.
        /// </summary>
        private FeigCommManager FeigManager
        {
            get
            {
                return _feigManager ??
                    (_feigManager = new FeigCommManager(_commService, _logger));
            }
        }

        /// <summary>
        /// Resolved through the service locator on first use, during the first timer tick that
        /// passes the callback flag check.
        /// </summary>
        private ISharedVariablesService SharedVariablesService
        {
            get
            {
                return _sharedVariablesService ??
                    (_sharedVariablesService = ServiceLocator.Current.GetInstance<ISharedVariablesService>());
            }
        }

        /// <summary>
        /// Read from settings on every call, so any value other than Aldaza, including None,
        /// sends the call to FeigManager.
        /// </summary>
        private bool IsAldazaComm
        {
            get { return ApplicationSettingsService.CommInterface.SelectedCommInterfaceType == CommInterfaceEnum.Aldaza; }
        }

        #endregion Private Methods

        #region Private Fields

        protected readonly IApplicationSettingsServiceBase ApplicationSettingsService;
        private readonly ICommunicationService _commService;
        private readonly IAppLogger _logger;

        /// <summary>
        /// Set once in the constructor; the timer code reads the setting directly instead.
        /// </summary>
        private bool _detectTagProximity;
        private const int DelayToStartTagProbingSec = 1;
        /// <summary>
        /// Four bytes passed as-is to AldazaManager and hex-encoded for FeigManager.
        /// </summary>
        private byte[] _pwd = new byte[] { 0x00, 0x00, 0x00, 0x00 };
        /// <summary>
        /// True when no tick handler is running; cleared at the start of a probe and set again in
        /// its finally block.
        /// </summary>
        private bool _returnedFromCallback = true;
        private System.Timers.Timer _nfcProximityTimer;
        private AldazaCommManager _aldazaManager;
        /// <summary>
        /// Last tag state reported to listeners; null means none reported yet.
        /// </summary>
        private bool? _tagInProxityNotification;
        private FeigCommManager _feigManager;
        /// <summary>
        /// Static, so every NfcCommManager instance shares one lock and reader calls never run at
        /// the same time even across instances.
        /// </summary>
        private static object _syncObject = new object();
        private ISharedVariablesService _sharedVariablesService;


        #endregion //Private Fields
    }
}
