/*
 * Named list of info groups. Groups starts empty and its items raise collection change notices,
 * but CollectionName and Groups themselves are plain properties with no change notification.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticInfoGroupCollection : DorsaTra.Common.Models.ModelBindableBase
    {
        public MotorMemoryDiagnosticInfoGroupCollection()
        {
            Groups = new ObservableCollection<MotorMemoryDiagnosticInfoGroup>();
        }



        public string CollectionName { get; set; }


        public ObservableCollection<MotorMemoryDiagnosticInfoGroup> Groups { get; set; }
    }
}
