/*
 * Added (missing): a file entry of the upload trees. The local tree keeps the file name and the
 * customer read from the file; LocalTreeViewModel and the tree view use Name and Customer.
 */
using Prism.Mvvm;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Models
{
    public class ApplicationTreeItemModel : BindableBase
    {
        public ApplicationTreeItemModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Customer { get; set; }

        public override string ToString() => Name;
    }
}
