/*
 * Contract of the NFC communication manager that the modules resolve from the container: tag
 * reads and writes, programming of the Aldaza handheld, its logs, user signals and port choice,
 * whichever reader the settings select.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DorsaTra.Shared.ModulesCommunication.Events;

namespace MELVAVEL.Shared.Communication.Nfc.Base
{
    public interface INfcCommManager
    {
        /// <summary>
        /// Returns a value of NfcCommManagerCodes rather than a bool; the overload below takes the
        /// same timeout and also the caller's CancellationTokenSource.
        /// </summary>
        NfcCommManagerCodes ProbeTagPresence(int timeoutMsSec);

        NfcCommManagerCodes ProbeTagPresence(int timeoutMsSec, CancellationTokenSource cancellationTokenSource);

        /// <summary>
        /// Opening and closing report success as a plain bool, not as one of the
        /// NfcCommManagerCodes.
        /// </summary>
        bool OpenCommunication();

        bool CloseCommunication();

        NfcCommManagerCodes PrepareForProgramming();

        NfcCommManagerCodes UnlockControl();

        NfcCommManagerCodes CleanupAfterProgramming();

        NfcCommManagerCodes WriteConfiguration(IList<NfcDataSectionEntry> data, int address, byte mask, byte value);

        NfcCommManagerCodes SetupChecksummedArea(byte index, ushort startAddress, int length);

        /// <summary>
        /// The list overload carries, per NfcChecksumArea, the same byte index, ushort start
        /// address and int length that the single-area overload above takes as arguments.
        /// </summary>
        NfcCommManagerCodes SetupChecksummedArea(List<NfcChecksumArea> checksumAreas);

        NfcCommManagerCodes SetupDeviceVerifications(IList<AldazaVerification> aldazaVerification);

        /// <summary>
        /// The logs come back through the out parameter; the return value carries only the result
        /// code.
        /// </summary>
        NfcCommManagerCodes ReadDeviceLogs(out IList<NfcDeviceLog> deviceLogs);

        NfcCommManagerCodes ClearDeviceLogs();

        /// <summary>
        /// Only a code is returned, so any bytes read reach the caller through the entries it
        /// passed in.
        /// </summary>
        NfcCommManagerCodes ReadTagData(IList<NfcDataSectionEntry> data);

        NfcCommManagerCodes WriteTagData(IList<NfcDataSectionEntry> data);

        void AlertUser();

        void InformUser();

        void InformUserStartOp();

        (bool isSucess, IList<string> deviceInformation) GetDeviceInformation();

        bool IsComPortAutoDetect();

        IReadOnlyCollection<string> PortNames { get; }

        string OpenPortName { get; set; }

        /// <summary>
        /// A plain EventHandler carries no port list, so a handler that needs the new names reads
        /// PortNames.
        /// </summary>
        event EventHandler PortsListChangedEvent;

        event EventHandler<NFCTagInRangeChangeEventArgs> NFCTagInRangeChangeEvent;
    }
}
