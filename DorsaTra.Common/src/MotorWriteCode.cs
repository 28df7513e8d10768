/*
 * Outcome of writing a program to a motor (IMotorProgramService.WriteToMotor and its callers).
 */
namespace DorsaTra.Common
{
    public enum MotorWriteCode
    {
        None = 0,
        UpdateSuccessful,
        Failure,
        Failed = Failure,
        UpdateToMtpFailure,
        Cancelled
    }
}
