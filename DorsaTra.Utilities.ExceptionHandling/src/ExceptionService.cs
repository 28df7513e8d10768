/*
 * Gives callers that need an IExceptionService an instance to create, holding no state.
 */
using DorsaTra.Utilities.ExceptionHandling.Interfaces;

namespace DorsaTra.Utilities.ExceptionHandling
{
    public class ExceptionService : IExceptionService
    {
        /// <summary>
        /// Construction takes no arguments and runs no code.
        /// </summary>
        public ExceptionService()
        {
        }
    }
}
