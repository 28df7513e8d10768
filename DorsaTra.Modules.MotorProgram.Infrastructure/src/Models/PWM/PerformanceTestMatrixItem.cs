/*
 * One entry of a performance test matrix, pairing a regulation mode and an output mode with a test
 * type.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM
{
    public class PerformanceTestMatrixItem
    {
        public RegulationMode RegulationMode { get; set; }
        public OutputMode OutputMode { get; set; }
        public PerformanceTestTypes TestType { get; set; }
    }
}
