/*
 * Kinds of PWM performance test a motor supports: the test matrix pairs regulation and output
 * modes with Fixed, Multiple or Stepped tests, and Characterization is always offered.
 */
namespace DorsaTra.Common
{
    public enum PerformanceTestTypes
    {
        Fixed,
        Multiple,
        Stepped,
        Characterization,
        // Quantities the performance charts plot (one chart per quantity), under the names the
        // charts and dev-unit views use for them.
        Speed,
        CubicFeetPerMinute,
        Torque,
        DutyCycle,
        RPM = Speed,
        CFM = CubicFeetPerMinute,
        Cfm = CubicFeetPerMinute
    }
}
