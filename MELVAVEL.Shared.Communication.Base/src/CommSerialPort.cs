/*
 * Wraps one System.IO.Ports.SerialPort with fixed 8-N-1 framing, timed reads and writes, buffer
 * purging and control-line switching. It also watches WMI device arrival and removal events to
 * report that the port list may have changed. Open sets up and opens the port. Write, Read, Purge
 * and the RTS/DTR methods need the port open and throw CommSerialPortException otherwise. Open,
 * Close, Write, Read, Purge and the port-list properties all wait on one static lock shared by
 * every instance. Dispose stops the watchers, disposes (and so closes) the port and sets a flag so
 * that a read failing after disposal returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Handshake = System.IO.Ports.Handshake;

namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// The constructor starts both WMI watchers at once, so device events can arrive before any
    /// port is opened and keep arriving until Dispose stops them.
    /// </summary>
    public class CommSerialPort : ICommSerialPort, IDisposable
    {
        #region Constants & Static Fields

        /// <summary>
        /// Open applies this as the read timeout, and Read uses it as the whole-loop deadline
        /// unless its timeoutMs argument is positive.
        /// </summary>
        public const int PORT_READ_TIMEOUT = 200; //Timeout while reading port.  (ms)
        /// <summary>
        /// Base of the write timeout; Write adds PER_BYTE_TIMEOUT for every byte sent.
        /// </summary>
        public const int PORT_WRITE_TIMEOUT = 200; //Timeout while writing port.  (ms)
        /// <summary>
        /// The rate stays in place until Open or BaudRate sets another; Open called with
        /// int.MaxValue keeps whatever rate is current.
        /// </summary>
        private const int DEFAULT_BAUD_RATE = 4800;
        /// <summary>
        /// Open puts this in front of the number, so port 3 becomes COM3.
        /// </summary>
        private const string COM_PORT_PREFIX = "COM"; //also e.g. "\\\\.\\COM1"
        private const int PORT_READ_BUFFER_SIZE = 1024; //"No buffer space available" if larger
        private const int PORT_WRITE_BUFFER_SIZE = 512;
        private const int BYTE_SIZE = 8;
        /// <summary>
        /// Extra write time in ms per byte: 100 bytes give 200 + 3 × 100 = 500 ms.
        /// </summary>
        private const int PER_BYTE_TIMEOUT = 3;

        /// <summary>
        /// Static, so every CommSerialPort instance shares this one lock, and calls on different
        /// ports wait for each other.
        /// </summary>
        private static readonly object SyncObject = new object();

        #endregion

        #region Data Members

        private readonly SerialPort _serialPort;
        /// <summary>
        /// Both watchers only log and raise PortsListChangedEvent; they never touch the open port.
        /// </summary>
        private readonly ManagementEventWatcher _insertWatcher, _removeWatcher;
        /// <summary>
        /// Set by Dispose; a Read whose port call throws after this is set returns 0 instead of
        /// logging.
        /// </summary>
        private bool _isDisposed;
        private readonly IAppLogger _logger;

        #endregion

        #region Events

        /// <summary>
        /// Triggered when PortNames property gets a change in list.
        /// </summary>
        public event EventHandler PortsListChangedEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// Object Constructor.
        /// </summary>
        /// <param name="logger">Module logger.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null parameter is passed.</exception>
        public CommSerialPort(IAppLogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException("logger");
            // Starts with the auto-detect placeholder name so that AssertPortOpen can report a
            // port that was never assigned with its own message.
            _serialPort = new SerialPort { BaudRate = DEFAULT_BAUD_RATE, PortName = Constants.COM_PORT_AUTO_DETECT};
            // Matches device arrivals (EventType 2) of any kind, not only serial ports; the
            // handler runs on a WMI background thread, not the caller's.
            _insertWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2"));
            _insertWatcher.EventArrived += DeviceInsertedEvent;
            _insertWatcher.Start();
            // Removals (EventType 3) are watched in the same way and also raise
            // PortsListChangedEvent.
            _removeWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3"));
            _removeWatcher.EventArrived += DeviceRemovedEvent;
            _removeWatcher.Start();
        }

        #endregion

        #region Methods

        /// <summary>
        /// This function opens the specified COM port.
        /// Port and baud rate are as specified.
        /// </summary>
        /// <param name="portNumber">Port Number of COM port.</param>
        /// <param name="baudRate">Optional Baud Rate parameter. Use int.MaxValue not to alter port baud rate which was set earlier.</param>
        /// <returns>True if port successfully opened.</returns>
        public bool Open(ushort portNumber, int baudRate = int.MaxValue)
        {
            lock (SyncObject)
            {
                // Closing first lets the new name and settings take effect, since SerialPort
                // rejects a PortName change while open.
                if (_serialPort.IsOpen)
                    _serialPort.Close();
                _serialPort.PortName = COM_PORT_PREFIX + portNumber;
                _serialPort.ReadBufferSize = PORT_READ_BUFFER_SIZE;
                _serialPort.WriteBufferSize = PORT_WRITE_BUFFER_SIZE;
                // int.MaxValue means keep the current rate: Open(3) on a new object keeps 4800,
                // while Open(3, 9600) switches to 9600.
                _serialPort.BaudRate = baudRate == int.MaxValue ? _serialPort.BaudRate : baudRate; //use saved baude rate unless new is specified
                _serialPort.Parity = Parity.None;
                _serialPort.StopBits = System.IO.Ports.StopBits.One;
                _serialPort.DataBits = BYTE_SIZE;
                // DTR is raised on every open; DTROff can lower it afterwards.
                _serialPort.DtrEnable = true;
                _serialPort.Handshake = System.IO.Ports.Handshake.None;
                // Each open resets the read timeout to 200 ms, replacing any value set earlier
                // through ReadTimeout.
                _serialPort.ReadTimeout = PORT_READ_TIMEOUT;

                try
                {
                    //sometime we get unauthorized access exception. 
                    //this is to retry in that case
                    try
                    {
                        _serialPort.Open();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // One retry after 300 ms covers an UnauthorizedAccessException from a port
                        // that is still held. A second failure falls to the outer catch, which
                        // logs it and returns false.
                        Thread.Sleep(300);
                        _serialPort.Open();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Only failures from the open calls are turned into false here; exceptions
                    // from the property setters above the try still propagate to the caller.
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Close serial port.
        /// </summary>
        public void Close()
        {
            lock (SyncObject)
            {
                try
                {
                    // Closing a port that is already closed does nothing, and errors raised while
                    // closing are logged, never thrown.
                    if (_serialPort.IsOpen)
                        _serialPort.Close();
                }
                catch (Exception ex)
                {
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Writes data to serial port.
        /// </summary>
        /// <param name="dataBuffer">Buffer of data to write to port.</param>
        /// <param name="bytesToWrite">Number of bytes to write.</param>
        /// <returns>Number of bytes written.</returns>
        /// <exception cref="CommSerialPortException">Unable to write data to port.</exception>
        public int Write(byte[] dataBuffer, int bytesToWrite)
        {
            lock (SyncObject)
            {
                // This is outside the try, so a closed port throws its own not-open
                // CommSerialPortException rather than the wrapped write error below.
                AssertPortOpen();
                try
                {
                    //Set a write timeout up.  Shouldn't be that long since input data
                    //should be in the buffer already.
                    //Allow a little more time for more bytes:
                    _serialPort.WriteTimeout = PORT_WRITE_TIMEOUT + PER_BYTE_TIMEOUT * bytesToWrite; //ms
                    //Clear out the input buffer.
                    _serialPort.DiscardInBuffer();
                    // Input was discarded just before this call, so a Read that follows collects
                    // only bytes arriving after the request.
                    _serialPort.Write(dataBuffer, 0, bytesToWrite);
                    // Returns the requested count, not a measured one; a timeout or port error
                    // throws instead.
                    return bytesToWrite;
                }
                catch (Exception ex)
                {
                    // Every write failure, including TimeoutException, is wrapped with the port
                    // name and kept as the inner exception.
                    throw new CommSerialPortException(@"Unable to write to " + _serialPort.PortName, ex);
                }
            }
        }

        /// <summary>
        /// Reads data from serial port. Supports early exit if determines port is in error.
        /// </summary>
        /// <param name="dataBuffer">Buffer to place incoming data.</param>
        /// <param name="bytesToRead">How many bytes to read.</param>
        /// <param name="errorMarker">First byte in buffer to switch read loop on.</param>
        /// <param name="timeoutMs">Timeout (ms) to use for read.</param>
        /// <returns>Number of bytes placed into the buffer.</returns>
        /// <exception cref="CommSerialPortException">Thrown when port not open.</exception>
        public int Read(byte[] dataBuffer, int bytesToRead, byte errorMarker, int timeoutMs = 0)
        {
            lock (SyncObject)
            {
                AssertPortOpen();

                // Saved so that a per-call timeoutMs lasts only for this read; it is restored
                // before the normal return.
                int initTimeout = _serialPort.ReadTimeout;

                // Zero or a negative value keeps the port's current timeout, which is normally 200
                // ms from Open.
                if (timeoutMs > 0)
                    _serialPort.ReadTimeout = timeoutMs;

                int byteCount = 0;
                double msec;
                var t1 = DateTime.Now;
                // Clears the first byte so that a marker left from an earlier read cannot trigger
                // the early exit; this also means the buffer must hold at least one byte.
                dataBuffer[0] = 0;

                do
                {
                    try
                    {
                        // Each call returns at least one available byte or throws TimeoutException
                        // after ReadTimeout. The offset appends new bytes after those already
                        // read.
                        byteCount += _serialPort.Read(dataBuffer, byteCount, bytesToRead - byteCount);
                    }
                    catch (Exception ex)
                    {
                        // After disposal, any failure of the port call ends the read with 0 bytes.
                        if (_isDisposed) return 0;
                        // Timeouts are expected and are ended only by the elapsed-time check
                        // below. Other errors are logged, and the loop tries again.
                        if (!(ex is TimeoutException)) _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                    }

                    // Time since the loop began, compared with ReadTimeout. Example: with
                    // timeoutMs 500, if 3 of 10 bytes arrive and then nothing, the next call waits
                    // 500 ms and times out, msec passes 500 and 3 is returned.
                    msec = (DateTime.Now - t1).TotalMilliseconds;

                    // Early exit happens only when the count is exactly five and the first byte
                    // equals errorMarker, so a five-byte marker reply ends the read without
                    // waiting for the full length.
                    if (byteCount == 5 && dataBuffer[0] == errorMarker) break; //E.g. 5x'-' to detect Port In Use
                } while (byteCount < bytesToRead && msec < _serialPort.ReadTimeout);

                _serialPort.ReadTimeout = initTimeout;

                return byteCount;
            }
        }

        /// <summary>
        /// Reads data from serial port.
        /// </summary>
        /// <param name="dataBuffer">Buffer to place incoming data.</param>
        /// <param name="bytesToRead">How many bytes to read.</param>
        /// <param name="timeoutMs">Timeout (ms) to use for read.</param>
        /// <returns>Number of bytes placed into the buffer.</returns>
        /// <exception cref="CommSerialPortException">Thrown when port not open.</exception>
        public int Read(byte[] dataBuffer, int bytesToRead, int timeoutMs = 0)
        {
            // Same loop as the overload above but without the errorMarker check, so it always
            // waits for bytesToRead bytes or the deadline.
            lock (SyncObject)
            {
                AssertPortOpen();

                int initTimeout = _serialPort.ReadTimeout;

                if (timeoutMs > 0)
                    _serialPort.ReadTimeout = timeoutMs;

                int byteCount = 0;
                double msec;
                var t1 = DateTime.Now;
                dataBuffer[0] = 0;

                do
                {
                    try
                    {
                        byteCount += _serialPort.Read(dataBuffer, byteCount, bytesToRead - byteCount);
                    }
                    catch (Exception ex)
                    {
                        if (_isDisposed) return 0;
                        if (!(ex is TimeoutException)) _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                    }

                    msec = (DateTime.Now - t1).TotalMilliseconds;
                } while (byteCount < bytesToRead && msec < _serialPort.ReadTimeout);

                _serialPort.ReadTimeout = initTimeout;

                return byteCount;
            }
        }

        /// <summary>
        /// Tries to clear any pending comms errors.
        /// </summary>
        public void ClearErrors()
        {
            lock (SyncObject)
            {
                // Purge is skipped on a closed port, so ClearErrors never throws the not-open
                // exception. The lock is re-entrant, so Purge can take SyncObject again on the
                // same thread.
                if (_serialPort.IsOpen)
                    Purge(PurgeScope.TxRx);
            }
        }

        /// <summary>
        /// These four control-line methods take no lock. AssertPortOpen throws
        /// CommSerialPortException on a closed port before the line is changed.
        /// </summary>
        public void RTSOn()
        {
            AssertPortOpen();
            if (_serialPort.IsOpen) _serialPort.RtsEnable = true;
        }

        public void RTSOff()
        {
            AssertPortOpen();
            if (_serialPort.IsOpen) _serialPort.RtsEnable = false;
        }

        public void DTROn()
        {
            AssertPortOpen();
            // Open already raises DTR, so this call matters only after DTROff.
            if (_serialPort.IsOpen) _serialPort.DtrEnable = true;
        }

        public void DTROff()
        {
            AssertPortOpen();
            if (_serialPort.IsOpen) _serialPort.DtrEnable = false;
        }

        /// <summary>
        /// Clears the TX/RX buffers and checks to see if they are empty.
        /// </summary>
        /// <param name="scope">Scope to apply purge to.</param>
        /// <returns>True if all buffers are empty.</returns>
        public bool Purge(PurgeScope scope)
        {
            lock (SyncObject)
            {
                // Stays true when the first discard empties the buffers; only a failed second
                // check or an exception makes it false.
                bool result = true;
                // Inside the lock but outside the try, so a closed port throws instead of
                // returning false.
                AssertPortOpen();

                try
                {
                    // A value outside the three scopes matches no case and returns true with
                    // nothing discarded.
                    switch (scope)
                    {
                        case PurgeScope.RxOnly:
                            _serialPort.DiscardInBuffer();
                            // If bytes remain after the first discard, it discards once more and
                            // reports whether that emptied the buffer.
                            if (_serialPort.BytesToRead > 0)
                            {
                                _serialPort.DiscardInBuffer();
                                result = (_serialPort.BytesToRead == 0);
                            }
                            break;
                        case PurgeScope.TxOnly:
                            _serialPort.DiscardOutBuffer();
                            if (_serialPort.BytesToWrite > 0)
                            {
                                _serialPort.DiscardOutBuffer();
                                result = (_serialPort.BytesToWrite == 0);
                            }
                            break;
                        case PurgeScope.TxRx:
                            _serialPort.DiscardInBuffer();
                            _serialPort.DiscardOutBuffer();
                            // If either buffer is still non-empty, both are discarded again; the
                            // result is true only when both counts are zero afterwards.
                            if ((_serialPort.BytesToRead > 0) || (_serialPort.BytesToWrite > 0))
                            {
                                _serialPort.DiscardInBuffer();
                                _serialPort.DiscardOutBuffer();
                                result = (_serialPort.BytesToRead == 0);
                                if (result)
                                    result = (_serialPort.BytesToWrite == 0);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the driver are logged and reported as false rather than thrown.
                    _logger.Error(LogTypes.Application, Resources.LOGGING_MODULE_NAME, ex.Message, ex);
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Disposer.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Repeat calls return at once, and any exception during disposal is swallowed.
                if (_isDisposed) return;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception) { }
        }

        /// <summary>
        /// Dispose of serial port.
        /// </summary>
        /// <param name="disposing">Whether port is being disposed.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The watchers are stopped before they are disposed, so no further device events
                // are raised.
                _insertWatcher?.Stop();
                _removeWatcher?.Stop();
                _insertWatcher?.Dispose();
                _removeWatcher?.Dispose();
                lock (SyncObject)
                {
                    _serialPort?.Dispose();
                }
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Asserts that the serial port is open.
        /// </summary>
        /// <exception cref="CommSerialPortException">Thrown when port is not open.</exception>
        private void AssertPortOpen()
        {
            if (_serialPort.IsOpen) return;

            // The message names the port, or uses the auto-detect wording while the name is still
            // the placeholder set in the constructor.
            throw new CommSerialPortException(
                _serialPort.PortName.Equals(Constants.COM_PORT_AUTO_DETECT) ? 
                Resources.SerialLog_ComPortNotOpenAutoDetect : string.Format(Resources.SerialLog_ComPortNotOpen, _serialPort.PortName));
        }

        private void DeviceInsertedEvent(object sender, EventArrivedEventArgs e)
        {
            _logger.Info(LogTypes.Application, Resources.LOGGING_MODULE_NAME, "COM DeviceInsertedEvent");
            // Raised with this object as sender and no detail of which device changed; subscribers
            // are expected to read PortNames again.
            PortsListChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            _logger.Info(LogTypes.Application, Resources.LOGGING_MODULE_NAME, "COM DeviceRemovedEvent");
            PortsListChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Comparer (sorter) class for COM port names.
        /// </summary>
        private class ComPortComparer : IComparer<string>
        {
            /// <summary>
            /// Orders names by the number after the first three characters, so COM2 sorts before
            /// COM10, where ordinal string order would put it after. A null, empty or non-numeric
            /// name compares as -1.
            /// </summary>
            public int Compare(string port1, string port2)
            {
                if (string.IsNullOrEmpty(port1) || string.IsNullOrEmpty(port2)) return -1;

                if (!Int32.TryParse(port1.Substring(3), out var num1)) return -1;
                if (!Int32.TryParse(port2.Substring(3), out var num2)) return -1;
                return num1.CompareTo(num2);
            }
        }

        /// <summary>
        /// Generate list of port numbers, as Ushorts. List will typically not be contiguous.
        /// </summary>
        public IReadOnlyCollection<ushort> PortNumbers
        {
            get
            {
                lock (SyncObject)
                {
                    var retList = new List<ushort>();
                    SerialPort.GetPortNames().ToList().ForEach(x =>
                    {
                        // Takes the first run of digits in each name, so COM12 gives 12. Names
                        // without digits, or with numbers over 65535, fail TryParse and are left
                        // out. The list keeps the system's order and is not sorted.
                        if (ushort.TryParse(Regex.Match(x, @"\d+").Value, out ushort number))
                        {
                            retList.Add(number);
                        }
                    });
                    return retList.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Generate list of available port names. List will typically not be contiguous.
        /// </summary>
        public IReadOnlyCollection<string> PortNames
        {
            get
            {
                lock (SyncObject)
                {
                    var retList = SerialPort.GetPortNames().ToList().Distinct().ToList();
                    // Keeps only names ending in a digit, which the comparer needs in order to
                    // parse a number.
                    retList.RemoveAll((port) => !Regex.IsMatch(port, @"(\d+)$"));
                    // Sorts in numeric order, for example COM1, COM3, COM10.
                    retList.Sort(new ComPortComparer());
                    // Returns a read-only wrapper over a new copy, so each call gives callers an
                    // independent list.
                    return retList.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// True if port is open.
        /// </summary>
        public bool IsOpen
        {
            get { return _serialPort.IsOpen; }
        }
        /// <summary>
        /// This property returns/sets the port name (ie, "COM1").
        /// </summary>
        public string PortName
        {
            get { return _serialPort.PortName; }
            // SerialPort throws if this is set while the port is open, and Open overwrites it with
            // COM plus the port number.
            set { _serialPort.PortName = value; }
        }

        /// <summary>
        /// This property returns/sets the COM Ports baud rate.  
        /// </summary>
        public int BaudRate
        {
            get { return _serialPort.BaudRate; }
            set
            {
                // An unchanged value returns here, which also ends the nested set on the next line
                // at once.
                if (value == _serialPort.BaudRate) return;
                _serialPort.BaudRate = value;
                BaudRate = value;
            }
        }

        /// <summary>
        /// Read timeout. ms.
        /// </summary>
        public int ReadTimeout
        {
            get => _serialPort.ReadTimeout;
            // Also the overall deadline of Read's loop; Open resets it to 200 ms.
            set => _serialPort.ReadTimeout = value;
        }

        #endregion
    }
}
