/*
 * The EON+ motor program service as the EON+ module and development-unit view model resolve it
 * (EonPlusMotorProgramService). It adds nothing to the general motor program service.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Interfaces
{
    public interface IEonPlusMotorProgramService : IMotorProgramService
    {
    }
}
