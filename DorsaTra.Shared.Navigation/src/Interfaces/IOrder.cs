/*
 * Gives an item a read-only float order, so 1.5 fits between 1 and 2.
 */
namespace DorsaTra.Shared.Navigation.Interfaces
{
    public interface IOrder
    {
        float OrderIndex { get; }
    }
}
