/*
 * Lists the two motor input kinds; AC is first, so it is the default value 0.
 */
namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public enum MotorInputTypes
    {
        AC,
        DC,
    }
}
