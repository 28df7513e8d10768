/*
 * Contract for views whose UI can be blocked and then unblocked again.
 */
namespace DorsaTra.Shared.MVVM.Views.Interfaces
{
    public interface IBlockableView
    {
        void BlockUI();

        void UnblockUI();
    }
}
