/*
 * The EnsiteAir cross-programming converter, as the EnsiteAir program service resolves it.
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.EnsiteAir.BusinessLogic
{
    public interface IEnsiteAirCrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
