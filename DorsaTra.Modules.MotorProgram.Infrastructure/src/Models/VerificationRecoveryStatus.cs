/*
 * Bit flags that combine verification and recovery outcomes, such as 0x01|0x10 = 0x11; zero means
 * passed, so test it by equality.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    [Flags]
    public enum VerificationRecoveryStatus
    {
        UnKnown = -1,
        VerificationPassed = 0x00,
        VerificationFailed = 0x01,
        RecoveryFileNotFound = 0x02,
        RecoveryFileLoadFailure = 0x04,
        RecoveryFileSaveFailure = 0x08,
        MotorDidNotRespond = 0x10,
        MotorFlashRequired = 0x020,
        RecoveryDataFileReadCorrectly = 0x040,
        UserHasNotInitiatedRecovery = 0x080,
        RecoveryFailure = 0x100,
        FileEmpty = 0x200,
        FileNotUsable = 0x400,
        // Names the recovery code uses for the states above.
        None = VerificationPassed,
        Unknown = UnKnown,
        ChecksumFailure = VerificationFailed,
        CommFailure = MotorDidNotRespond,
        UnrecoverableFailure = MotorFlashRequired,
        RecoveryDataFileNotFound = RecoveryFileNotFound,
        RecoveryDataReadFailed = RecoveryFileLoadFailure,
        RecoveryFileNotSaved = RecoveryFileSaveFailure,
    }
}
