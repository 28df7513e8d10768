/*
 * Kinds of PWM performance test a motor supports: the test matrix pairs regulation and output
 * modes with Fixed, Multiple or Stepped tests, and Characterization is always offered.
 */
namespace DorsaTra.Common
{
    public enum PerformanceTestTypes
    {
        // Quantities the performance charts plot (one chart per quantity), under the names the
        // charts and dev-unit views use for them.
        Speed,
        CubicFeetPerMinute,
        Torque,
        DutyCycle,
        Multiple,
        Stepped,
        // The PWM screen and the dev units make a chart of each test the matrix offers: the fixed
        // test, which every pair of modes offers, charts the speed, and Characterization, added to
        // every set as the dev units add the duty cycle, charts the duty cycle applied.
        Fixed = Speed,
        Characterization = DutyCycle,
        RPM = Speed,
        CFM = CubicFeetPerMinute,
        Cfm = CubicFeetPerMinute
    }
}
