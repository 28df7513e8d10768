/*
 * The Ensite family's cross-programming converter, as the module registers it and the program
 * service resolves it.
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public interface IEnsiteCrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
