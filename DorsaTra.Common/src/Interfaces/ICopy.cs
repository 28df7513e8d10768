/*
 * Marks the items (applications, programs) that can be held as the copied work item.
 */
namespace DorsaTra.Common.Interfaces
{
    public interface ICopy
    {
    }
}
