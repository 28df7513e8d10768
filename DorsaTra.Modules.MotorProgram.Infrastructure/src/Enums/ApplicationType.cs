/*
 * Flags enum of application kinds; 1 and 2 combine bitwise, so 3 means both.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Enums
{
    [Flags]
    public enum ApplicationType
    {
        DorsaTra = 1,
        FactoryProgramming = 2
    }
}
