/*
 * Contract implemented by ExceptionService; it declares no members.
 */
namespace DorsaTra.Utilities.ExceptionHandling.Interfaces
{
    public interface IExceptionService
    {
    }
}
