/*
 * Contract for the serial port wrapper, whose IDisposable releases its device watchers. Open must
 * succeed before Write, Read, Purge or the RTS and DTR calls, which throw when the port is closed.
 * Close and ClearErrors can be called at any time.
 */
using System;
using System.Collections.Generic;

namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// Interface for CommSerialPort class.
    /// </summary>
    public interface ICommSerialPort : IDisposable
    {
        #region Methods

        bool Open(ushort portNumber, int baudRate = int.MaxValue);

        void Close();

        int Write(byte[] dataBuffer, int bytesToWrite);

        /// <summary>
        /// errorMarker lets the read stop early on a five-byte marker reply, and a timeoutMs of 0
        /// keeps the port's current timeout.
        /// </summary>
        int Read(byte[] dataBuffer, int bytesToRead, byte errorMarker, int timeoutMs = 0);

        int Read(byte[] dataBuffer, int bytesToRead, int timeoutMs = 0);

        void ClearErrors();

        bool Purge(PurgeScope scope);

        void RTSOn();

        void RTSOff();

        void DTROn();

        void DTROff();

        IReadOnlyCollection<ushort> PortNumbers { get; }

        IReadOnlyCollection<string> PortNames { get; }

        #endregion

        #region Properties

        bool IsOpen { get; }

        string PortName { get; set; }

        int BaudRate { get; set; }

        int ReadTimeout { get; set; }

        #endregion

        #region Events

        event EventHandler PortsListChangedEvent;

        #endregion
    }
}
