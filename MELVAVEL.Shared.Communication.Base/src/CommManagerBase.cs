/*
 * Base class for communication managers that own one CommSerialPort, pass on its port-list change
 * notices and turn a chosen port name into a port number. The constructor creates the serial port
 * wrapper and subscribes to its device-change event. OnSerialPortsListChangedEvent then raises
 * that event to this class's own subscribers. OpenPortName converts between a name such as COM7
 * and PortNumber, which holds AutoDetectPort until a name containing a number is set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// Communication Base Class Definition.
    /// </summary>
    public abstract class CommManagerBase
    {
        #region Constants

        /// <summary>
        /// Equals ushort.MaxValue and means no port number is chosen yet; OpenPortName shows
        /// Auto-Detect while PortNumber holds it.
        /// </summary>
        public const ushort AutoDetectPort = 65535;
        

        #endregion

        #region Data Members

        protected readonly IAppLogger Logger;
        protected readonly ICommSerialPort SerialPort;
        protected readonly ICommunicationService CommService;

        #endregion

        #region Events

        /// <summary>
        /// Triggered when the PortNames property changes.
        /// </summary>
        public event EventHandler PortsListChangedEvent;

        #endregion


        #region Constructors

        protected readonly object SyncObject = new object();
        protected ushort PortNumber = AutoDetectPort;

        /// <summary>
        /// Object Constructor.
        /// </summary>
        /// <param name="commService">Communication module service instance.</param>
        /// <param name="logger">Module logger.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null parameter is passed to constructor.</exception>
        protected CommManagerBase(ICommunicationService commService, IAppLogger logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            CommService = commService ?? throw new ArgumentNullException(nameof(commService));
            // Each manager creates and owns its own wrapper, so the WMI watchers that wrapper
            // starts belong to this instance.
            SerialPort = new CommSerialPort(logger);
            SerialPort.PortsListChangedEvent += OnSerialPortsListChangedEvent;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Triggered on PortsListChangedEvent.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSerialPortsListChangedEvent(object sender, EventArgs e)
        {
            // The event is passed on with the CommSerialPort as sender, not this manager; derived
            // classes can override to react before or instead of passing it on.
            PortsListChangedEvent?.Invoke(sender, e);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Retrieve list of available serial port names.
        /// Does not indicate whether currently open. Only retrieved comports.
        /// </summary>
        public virtual IReadOnlyCollection<string> PortNames
        {
            get { return SerialPort.PortNames; }
        }

        public virtual string OpenPortName
        {
            get
            { 
                if (SerialPort == null)
                    return string.Empty;
                // This test comes before the port's own name, so the sentinel wins even if
                // SerialPort.PortName holds something else.
                if (PortNumber == AutoDetectPort)
                    return "Auto-Detect";
                return SerialPort.PortName;
            }
            set
            {
                if (SerialPort == null) return;
                // Setting a name closes an open port and does not reopen it, because SerialPort
                // refuses a name change while open.
                if (SerialPort.IsOpen)
                    SerialPort.Close();

                SerialPort.PortName = value;
                // The first run of digits becomes the number: COM7 gives 7. Auto-Detect has no
                // digits, so the empty match fails TryParse and gives 65535. A number too large
                // for ushort also gives 65535.
                PortNumber = ushort.TryParse(Regex.Match(value, @"\d+").Value, out var port) ? port : AutoDetectPort;
            }
        }

        #endregion
    }
}
