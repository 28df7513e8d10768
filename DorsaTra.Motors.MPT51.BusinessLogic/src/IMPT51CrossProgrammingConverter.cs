/*
 * The converter that turns another family's program into an MPT51 program; the MPT51 program
 * service resolves it from the container (as EnsiteAir's service does its own).
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.MPT51.BusinessLogic
{
    public interface IMPT51CrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
