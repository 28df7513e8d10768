/*
 * The EnduraProII program service contract: the Ensite family's service calls.
 */
using DorsaTra.Motors.Ensite.Infrastructure.BusinessLogic.Interfaces;

namespace DorsaTra.Motors.EnduraProII.Infrastructure.BusinessLogic.Interfaces
{
    public interface IEnduraProIIMotorProgramService : IEnsiteMotorProgramService
    {
    }
}
