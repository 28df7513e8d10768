/*
 * Turns a program configuration model into the UserMemory that the read and write methods use.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{
    public interface IUserMemoryService
    {
        UserMemory GetUserMemory(IProgramConfigurationModel Model);
    }
}
