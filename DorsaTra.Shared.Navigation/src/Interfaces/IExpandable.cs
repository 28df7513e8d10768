/*
 * Lets a view expose and change whether its expandable part is open.
 */
namespace DorsaTra.Shared.Navigation.Interfaces
{
    public interface IExpandable
    {
        bool IsExpanded { get; set; }
        bool SetExpanderValue(bool value);
    }
}
