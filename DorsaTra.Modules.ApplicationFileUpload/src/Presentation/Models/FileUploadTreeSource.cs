/*
 * Added (missing): the items source of an upload tree, its motor nodes.
 */
using System.Collections.ObjectModel;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Models
{
    public class FileUploadTreeSource
    {
        public ObservableCollection<MotorTreeItemModel> Motors { get; } = new ObservableCollection<MotorTreeItemModel>();
    }
}
