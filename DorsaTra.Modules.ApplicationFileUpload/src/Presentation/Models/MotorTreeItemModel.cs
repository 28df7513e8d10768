/*
 * Added (missing): a motor node of the upload trees. Children holds the node's files: local
 * ApplicationTreeItemModel items, or plain file-name strings in the remote tree.
 */
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace DorsaTra.Modules.ApplicationFileUpload.Presentation.Models
{
    public class MotorTreeItemModel : BindableBase
    {
        private ObservableCollection<object> _children = new ObservableCollection<object>();

        public MotorTreeItemModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ObservableCollection<object> Children
        {
            get { return _children; }
            set { SetProperty(ref _children, value); }
        }

        public override string ToString() => Name;
    }
}
