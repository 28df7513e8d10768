/*
 * Master list of diagnostic data groups, tied to its details pane. The injected details view model
 * is stored and assigned to the base DetailsViewModel, so every change of the current master item
 * is pushed into it.
 */
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class DiagnosticInfoViewModel : MasterDetailsViewModel<MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>>
    {
        private readonly DiagnosticInfoDetailsViewModel _diagnosticInfoDetailsViewModel;
        public DiagnosticInfoViewModel(DiagnosticInfoDetailsViewModel diagnosticInfoDetailsViewModel)
        {
            DetailsViewModel = _diagnosticInfoDetailsViewModel = diagnosticInfoDetailsViewModel;
        }
    }
}
