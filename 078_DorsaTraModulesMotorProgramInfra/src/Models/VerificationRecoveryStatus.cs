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
    }
}
