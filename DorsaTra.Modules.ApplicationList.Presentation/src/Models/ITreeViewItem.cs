/*
 * A node of the application tree (motor type, application, program): the tree binds its expanded
 * and selected state; applications and programs can also be renamed in place.
 */
namespace DorsaTra.Modules.ApplicationList.Presentation.Models
{
    public interface ITreeViewItem
    {
        bool IsExpanded { get; set; }

        bool IsSelected { get; set; }
    }

    public interface IEditableTreeViewItem : ITreeViewItem
    {
        bool IsInEditMode { get; set; }
    }
}
