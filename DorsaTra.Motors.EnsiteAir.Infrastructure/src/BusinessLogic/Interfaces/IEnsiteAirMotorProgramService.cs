/*
 * The EnsiteAir program service contract: the Ensite family's service calls.
 */
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;

namespace DorsaTra.Motors.EnsiteAir.Infrastructure.BusinessLogic.Interfaces
{
    public interface IEnsiteAirMotorProgramService : IEnsiteMotorProgramService
    {
    }
}
