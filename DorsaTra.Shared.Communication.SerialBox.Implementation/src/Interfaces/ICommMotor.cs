/*
 * Declares the motor-side operations that a serial-box implementation must provide. These cover
 * test-mode changes, identification queries, user-memory and RAM reads and writes, checksum
 * requests, and running, stopping or tuning the motor. Every member takes the caller's
 * ICommSerialPort, so the port belongs to the caller and the contract holds no connection state.
 * Most members report success as a bool and hand data back through out or ref parameters, while
 * the flash and secondary-memory calls also take an ICommManager.
 */
using MELVAVEL.Shared.Communication.Base;
using DorsaTra.Common;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Shared.Communication.SerialBox.Implementation.Interfaces
{
    internal interface ICommMotor
    {
        bool EnterTestMode(ICommSerialPort serialPort);

        bool EnterTransparentMode(ICommSerialPort serialPort);

        bool QuickTestMode(ICommSerialPort serialPort);

        bool MaintainTestMode(ICommSerialPort serialPort);

        bool ExitTestMode(ICommSerialPort serialPort);

        bool GetMotorProductType(ICommSerialPort serialPort, out byte rev, out byte mpt);

        bool GetControlTypeAndvEEMapRev(ICommSerialPort serialPort, out byte controlType, out byte revL, out byte revH);

        bool GetMotorFirmwareVersion(ICommSerialPort serialPort, out string fwVersion);

        /// <summary>
        /// This returns a CommManagerCode rather than a bool, so callers get a status code for the
        /// chosen memory section.
        /// </summary>
        CommManagerCode RequestMotorMemoryChecksumVerification(ICommSerialPort serialPort, MemorySectionNumber memorySection);

        /// <summary>
        /// With no arguments after the out parameters, the read uses offset bytes 0 and 40 and a
        /// count of 640, and the data and its length come back as separate outs.
        /// </summary>
        bool ReadUserMemory(ICommSerialPort serialPort, out byte[] readBytes, out short readBytesLength, byte offSetLow = (byte)0, byte offSetHigh = 40, short numBytesToWrite = 640);

        /// <summary>
        /// Besides the data, this overload returns a firmware version and starting count, and takes
        /// errorMessage by ref, so the caller must assign it before calling.
        /// </summary>
        bool ReadSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToReadWrite, out byte[] readBytes, out string firmwareVersion, out short startingCount, ref string errorMessage);

        bool ReadSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToRead, out byte[] readBytes);

        bool RequestMemoryMapType(ICommSerialPort serialPort, ref int intMemoryMapType, ref byte bytBlakBoxType);

        /// <summary>
        /// A failure can be reported twice, as text in writeErrMessage and as a
        /// WriteUserMemoryErrorCode.
        /// </summary>
        bool WriteMotorFlash(ICommManager commManager, ICommSerialPort serialPort, byte[] bytesToWrite, byte offsetLow, byte offsetHigh, short numBytesToWrite, ref string writeErrMessage, out WriteUserMemoryErrorCode writeUserMemoryErrorCode);

        /// <summary>
        /// offSetHigh defaults to 40 and comes last because C# requires optional parameters after
        /// the required ones.
        /// </summary>
        bool MarkFactoryProgrammerInitialRead(ICommManager commManager, ICommSerialPort serialPort, byte[] passmarksData, ref string message, out WriteUserMemoryErrorCode writeUserMemoryErrorCode, byte offSetLow, bool exitFlashMode, bool exitTestMode, byte offSetHigh = 40);

        bool WriteSecondaryUserMemory(ICommManager commManager, ICommSerialPort serialPort, byte offsetLow, byte offsetHigh, short bytesToReadWrite, byte[] writeBytes);
        
        /// <summary>
        /// Because mpt is a nullable int passed by ref, the caller's value may be null going in and
        /// may be replaced.
        /// </summary>
        bool DetermineMpt(ICommSerialPort serialPort, ref int? mpt, ref short rev, ref short type, bool exitTestMode);

        bool DisableTestModeFlag(ICommSerialPort serialPort);

        bool SetMotorRotation(ICommSerialPort serialPort, RotationDirection direction);

        /// <summary>
        /// The speed comes back as a bare ushort with no success flag, unlike the members around
        /// it.
        /// </summary>
        ushort GetSpeed(ICommSerialPort serialPort);
        bool RunAtTorque(ICommSerialPort serialPort, float torquePercentage);
        /// <summary>
        /// This overload adds a wait given in milliseconds.
        /// </summary>
        bool RunAtTorque(ICommSerialPort serialPort, float torquePercentage, int msToWait);

        bool StopMotor(ICommSerialPort serialPort);

        bool CopyvEETosEENfc(ICommSerialPort serialPort);

        bool EnterOptoTestMode(ICommSerialPort serialPort);

        /// <summary>
        /// The caller supplies the results array, and nothing in the signature fixes its length.
        /// </summary>
        bool RequestOptoTestResults(ICommSerialPort serialPort, byte[] results);

        bool SetCutbackSpeed(ICommSerialPort serialPort, double speed);

        bool SetCutbackSlope(ICommSerialPort serialPort, double slope);

        bool RefreshRAMFromvEE(ICommSerialPort serialPort);

        /// <summary>
        /// Item1 of the tuple is the success flag and Item2 is the word read for blockID.
        /// </summary>
        System.Tuple<bool, ushort> ReadRamWord(ICommSerialPort serialPort, byte blockID);

        bool WriteRamWord(ICommSerialPort serialPort, byte blockID, ushort value);

        /// <summary>
        /// The value is a float, unlike the ushort that WriteRamWord takes.
        /// </summary>
        bool WriteRamLongWord(ICommSerialPort serialPort, byte blockID, float value);

    }
}
