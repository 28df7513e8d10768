/*
 * The Outdoor460 family's cross-programming converter, as the module registers it and the program
 * services (Outdoor460, MELVAVEL142RII460) resolve it.
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public interface IOutdoor460CrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
