/*
 * Result codes of the serial comm manager (CommManager, CommMotor) and of the motor modules
 * that check them. Callers name the same outcome in several ways, so those names share one value:
 * the motor's vEE checksum pass is the manager's Pass and the modules' Success/OK; an unanswered
 * checksum request (inconclusive) is the Timeout the manager retries; a failed checksum is
 * FailCheckSum; a failed cable test is a bad comm cable.
 */
namespace DorsaTra.Common
{
    public enum CommManagerCode
    {
        Pass = 0,
        NoError = Pass,
        NoErrors = Pass,
        Success = Pass,
        SUCCESS = Pass,
        eSUCCESS = Pass,
        OK = Pass,
        Ok = Pass,
        ChecksumValid = Pass,
        MotorVEEChecksumPass = Pass,
        MotorInternalMemoryChecksumVerificationSuccess = Pass,
        SerialBoxCommandSent = Pass,
        FsCommunicationCompleted = Pass,

        Timeout = 1,
        MotorVEEChecksumInconclusive = Timeout,
        InvalidMotorMemory = Timeout,
        FsCommunicationIbuttonWasNotPresent = Timeout,

        FailCheckSum = 2,
        MotorVEEChecksumFail = FailCheckSum,
        MotorMemoryInvalidChecksums = FailCheckSum,
        ExpressMemoryBadChecksum = FailCheckSum,

        FailCableTest = 3,
        BadCommCable = FailCableTest,

        LowBattery = 4,
        FailUnhandled = 5,
        MpUnsupported = 6
    }
}
