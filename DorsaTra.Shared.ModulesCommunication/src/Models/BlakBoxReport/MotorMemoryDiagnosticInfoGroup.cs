/*
 * Named group of info entities, plus an optional grid group holding details for the same section.
 * Only DiagnosticDetails notifies bindings when it is replaced. GroupName, GroupPrefix and
 * Entities are plain properties, so replacing them after binding does not update a view, while
 * items added to Entities do.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticInfoGroup : DorsaTra.Common.Models.ModelBindableBase
    {
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> _diagnosticDetails;



        public MotorMemoryDiagnosticInfoGroup()
        {
            Entities = new ObservableCollection<MotorMemoryDiagnosticInfoEntity>();
        }



        public string GroupName { get; set; }


        public string GroupPrefix { get; set; }


        public ObservableCollection<MotorMemoryDiagnosticInfoEntity> Entities { get; set; }


        public MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> DiagnosticDetails
        {
            get { return _diagnosticDetails; }
            set { SetProperty(ref _diagnosticDetails, value, () => DiagnosticDetails); }
        }
    }
}
