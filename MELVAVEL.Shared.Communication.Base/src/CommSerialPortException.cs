/*
 * Thrown by CommSerialPort when the port is not open, with a not-open message, or when a write
 * fails, with the original error as its inner exception. It adds nothing beyond the three standard
 * constructors passed to ExceptionBase.
 */
using DorsaTra.Utilities.ExceptionHandling;
using System;

namespace MELVAVEL.Shared.Communication.Base
{
    public class CommSerialPortException : ExceptionBase
    {
        #region Constructors

        // ReSharper disable once UnusedMember.Global
        public CommSerialPortException()
        { }

        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once UnusedMember.Global
        public CommSerialPortException(string message) : base(message)
        { }

        // ReSharper disable once UnusedMember.Global
        public CommSerialPortException(string message, Exception innerException) : base(message, innerException)
        { }

        #endregion
    }
}
