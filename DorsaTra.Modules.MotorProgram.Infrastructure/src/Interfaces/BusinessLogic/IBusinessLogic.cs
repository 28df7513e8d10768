/*
 * Common type of the motor program business-logic classes (BusinessLogicBase and its subclasses).
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{
    public interface IBusinessLogic
    {
    }
}
