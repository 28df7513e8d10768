/*
 * Contract for a communication manager that opens and closes its selected port, lists available
 * port names and gets or sets the port by name. It also announces when devices are added or
 * removed. Callers choose the port through OpenPortName before calling OpenCommunication.
 */
using System;
using System.Collections.Generic;
using DorsaTra.Utilities.Logging.Interfaces;

namespace MELVAVEL.Shared.Communication.Base
{
    /// <summary>
    /// Comm Manager Interface Class Definition.
    /// </summary>
    public interface ICommManagerBase
    {
        #region Methods

        /// <summary>
        /// Opens communications to port specified in PortNumber.
        /// </summary>
        bool OpenCommunication();

        /// <summary>
        /// Closes communications to port specified in PortNumber.
        /// </summary>
        bool CloseCommunication();

        #endregion

        #region Properties

        /// <summary>
        /// Retrieve list of port names.
        /// </summary>
        IReadOnlyCollection<string> PortNames { get; }

        /// <summary>
        /// Get and set the open port name.
        /// </summary>
        string OpenPortName { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised when a device arrives or is removed, meaning PortNames may now return a different
        /// list.
        /// </summary>
        event EventHandler PortsListChangedEvent;

        #endregion

    }
}
