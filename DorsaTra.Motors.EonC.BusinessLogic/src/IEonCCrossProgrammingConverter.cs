/*
 * The converter that turns another family's program into an EonC program (EonCCrossProgrammingConverter
 * in DorsaTra.Motors); EonCProgramModule registers it as the default for this interface.
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.EonC.BusinessLogic
{
    public interface IEonCCrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
