/*
 * Tracks the connected motor for data binding and hands out a single busy token for motor access.
 * Connected and Disconnected set or clear the type identifier and name together, with -1 meaning
 * no motor. A caller takes the token with SetBusy or SetBusyWithWait, receives a fresh Guid, and
 * must pass that same Guid to ReleaseBusy; any other Guid is ignored, so only the holder can free
 * it. With isInternalOnly the token is taken or released without touching the bound IsBusy flag.
 */
using System;
using System.Threading;
using DorsaTra.Common.Models;

namespace DorsaTra.Common
{
    public class ConnectedMotor : ModelBindableBase
    {
        private readonly object _locker = new object();

        private Guid _busyLock;

        private int _motorTypeIdentifier = -1; // not connected
        public bool IsBusy
        {
            get
            {
                lock (_locker)
                {
                    return _isBusy;
                }
            }
            set
            {
                lock (_locker)
                {
                    SetProperty(ref _isBusy, value);
                }
            }
        }
        private bool _isBusy = false;

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                SetProperty(ref _isConnected, value);
            }
        }
        private bool _isConnected;

        public int MotorTypeIdentifier
        {
            get { return _motorTypeIdentifier; }
            set
            {
                SetProperty(ref _motorTypeIdentifier, value);
            }
        }

        public string MotorName
        {
            get { return _motorName; }
            set
            {
                SetProperty(ref _motorName, value);
            }
        }
        private string _motorName;

        public void Connected(int motorTypeIdentifier, string motorName)
        {
            MotorTypeIdentifier = motorTypeIdentifier;
            MotorName = motorName;
            IsConnected = true;
        }

        public void Disconnected()
        {
            MotorTypeIdentifier = -1;
            MotorName = string.Empty;
            IsConnected = false;
        }

        public bool IsKnownMotorType()
        {
            // Known means a non-negative identifier other than 255, so both the -1 set by
            // Disconnected and 255 count as unknown.
            return (MotorTypeIdentifier >= 0 && MotorTypeIdentifier != 255);
        }

        public Guid SetBusyWithWait(int recheckInterval, bool isInternalOnly = false)
        {
            Guid busyLock;
            // Polls every recheckInterval milliseconds and blocks the calling thread until the
            // token is free; there is no timeout.
            while (!SetBusy(out busyLock, isInternalOnly))
            {
                Thread.Sleep(recheckInterval);
            }
            return busyLock;
        }

        public bool SetBusy(out Guid busyLock, bool isInternalOnly = false)
        {
            // While a token is held this returns false at once, with Guid.Empty in busyLock.
            if (_busyLock != Guid.Empty)
            {
                busyLock = Guid.Empty;
                return false;
            }

            bool lockWasTaken = false;
            System.Threading.Monitor.Enter(_locker, ref lockWasTaken);
            try
            {
                if (_busyLock != Guid.Empty)
                {
                    busyLock = Guid.Empty;
                    return false;
                }

                // The new Guid is both stored as the current token and handed back; IsBusy's
                // setter takes _locker again, which Monitor allows because it is re-entrant on the
                // same thread.
                _busyLock = busyLock = Guid.NewGuid();

                if (!isInternalOnly)
                {
                    IsBusy = true;
                }
                return true;
            }
            finally
            {
                if (lockWasTaken)
                {
                    System.Threading.Monitor.Exit(_locker);
                }
            }
        }

        public void ReleaseBusy(Guid busyLock, bool isInternalOnly = false)
        {
            // A Guid that isn't the current token, such as the Guid.Empty returned by a failed
            // SetBusy while another caller holds it, leaves the token in place.
            if (_busyLock != busyLock)
            {
                return;
            }
            _busyLock = Guid.Empty;

            // Pass the same isInternalOnly used when the token was taken; a different value leaves
            // IsBusy out of step with the token.
            if (!isInternalOnly)
            {
                IsBusy = false;
            }
        }
    }
}
