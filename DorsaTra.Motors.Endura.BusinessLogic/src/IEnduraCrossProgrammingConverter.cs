/*
 * The cross-programming converter for Endura application files, as the EnduraPro module registers
 * it (EnduraProCrossProgrammingConverter turns an Endura program into an EnduraPro one).
 */
using DorsaTra.Modules.MotorProgram.Interfaces;

namespace DorsaTra.Motors.Endura.BusinessLogic
{
    public interface IEnduraCrossProgrammingConverter : ICrossProgrammingConverter
    {
    }
}
