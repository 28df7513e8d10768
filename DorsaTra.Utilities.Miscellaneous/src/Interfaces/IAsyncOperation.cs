/*
 * An operation whose Started and Completed notifications run on a thread of its own; it adds no
 * members to IOperation.
 */
namespace DorsaTra.Utilities.Miscellaneous.Interfaces
{
    public interface IAsyncOperation : IOperation
    {
    }
}
