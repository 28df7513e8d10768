/*
 * Extends IOperation with a CanAccess check and a BeginStart entry point.
 */
namespace DorsaTra.Utilities.Miscellaneous.Interfaces
{
    public interface IAsyncUIOperation : IOperation
    {
        bool CanAccess { get; }

        void BeginStart();
    }
}
