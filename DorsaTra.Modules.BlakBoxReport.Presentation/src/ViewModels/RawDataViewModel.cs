/*
 * Holds the raw diagnostic entries for the raw data list. Replacing RawData notifies bindings,
 * while additions and removals are reported by the ObservableCollection itself.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.MVVM.ViewModels;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class RawDataViewModel : ViewModelBase
    {
        private ObservableCollection<MotorMemoryDiagnosticRawEntity> _rawData;
        public ObservableCollection<MotorMemoryDiagnosticRawEntity> RawData
        {
            get { return _rawData; }
            set { SetProperty(ref _rawData, value); }
        }
    }
}
