/*
 * Holds a settable list of PWM performance test matrix items and returns the tests available for a
 * given pair of regulation mode and output mode.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.PWM;
using System.Collections.Generic;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic.IntegrationPoints
{
    public interface IMotorPWMSupport
    {
        List<PerformanceTestMatrixItem> PerformanceTestMatrix { get; set; }
        void InitializeMatrix();
        List<PerformanceTestTypes> GetAvailableTest(RegulationMode regulationMode, OutputMode outputMode);
    }
}
