/*
 * Two test modes with fixed Int32 codes: product mode is 0, test mode is 1.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models
{
    public enum MotorTestType : Int32
    {
        TestTypeProductMode = 0,
        TestTypeTestMode = 1,
        ProductMode = TestTypeProductMode,
        TestMode = TestTypeTestMode,
    }
}
