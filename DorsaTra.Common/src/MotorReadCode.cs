/*
 * Outcome of reading a motor (serial box or NFC). Several names stand for the same outcome
 * (e.g. Abort, UserAbort, Canceled and Cancelled are all Aborted).
 */
namespace DorsaTra.Common
{
    public enum MotorReadCode
    {
        None,
        Success,
        Failed,
        Aborted,
        ChoseDataRecovery,
        IncorrectMotorConnected,
        WrongAppOrOTION,
        TestModeHandled,

        SuccessNFC = Success,
        ReadFailed = Failed,
        CommFailed = Failed,
        ErrorReadingFlash = Failed,
        TimeOut = Failed,
        Abort = Aborted,
        UserAbort = Aborted,
        Canceled = Aborted,
        Cancelled = Aborted
    }
}
