/*
 * Performance test kinds, numbered zero to two in declaration order.
 */
namespace DorsaTra.Modules.PWM.Presentation.Enums
{
    public enum PerformanceTestTypes
    {
        Speed,
        Tourq,
        CFM
    };
}
