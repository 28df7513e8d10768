/*
 * Takes the diagnostic data group chosen in the master list and turns it into a grid DataView and,
 * when the group supports charts, a set of chart series. Setting DiagnosticDetails starts a chain
 * of setters. It sets HasCharts and the data view, then rebuilds ChartSeriesGroups from the
 * distinct chartable row headers. That setter selects the first group, and the group setter builds
 * ChartSerieses and re-notifies RowsCategoryName. The order matters because the later steps read
 * _hasCharts and _diagnosticDetails, which must already hold the new item's values.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DorsaTra.Modules.BlakBoxReport.Presentation.Helpers;
using DorsaTra.Modules.BlakBoxReport.Presentation.Models;
using DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels.Bases;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;
namespace DorsaTra.Modules.BlakBoxReport.Presentation.ViewModels
{
    public class DiagnosticInfoDetailsViewModel : DetailsViewModel<MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType>>
    {
        private DataView _diagnosticData;
        private MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> _diagnosticDetails;
        private ObservableCollection<string> _chartSeriesGroups;
        private string _selectedSeriesGroup;
        private ObservableCollection<ChartSeriesEntity> _chartSerieses;
        private bool _hasCharts;
        public DiagnosticInfoDetailsViewModel()
        {
            // The base CurrentMasterItem setter raises this event on every set, so each item the
            // master pushes down becomes DiagnosticDetails here.
            CurrentMasterItemChanged += DiagnosticInfoDetailsViewModel_CurrentMasterItemChanged;
        }
        private void DiagnosticInfoDetailsViewModel_CurrentMasterItemChanged(MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> currentMasterItem)
        {
            DiagnosticDetails = currentMasterItem;
        }
        public DataView DiagnosticDataView
        {
            get { return _diagnosticData; }
            set { SetProperty(ref _diagnosticData, value); }
        }
        public MotorMemoryDiagnosticGridDataGroup<IMotorMemoryDiagnosticDataType> DiagnosticDetails
        {
            get { return _diagnosticDetails; }
            set
            {
                SetProperty(ref _diagnosticDetails, value);
                // HasCharts is assigned before the check below because that check reads the
                // backing field _hasCharts.
                HasCharts = ChartHelper.IsChartSupport(value);
                DiagnosticDataView = ChartHelper.GetDiagnosticDataView(value);
                if (_hasCharts)
                {
                    // Only rows flagged for a bar, line or radar chart count, and HasFlag lets a
                    // row carry several flags. GroupBy on Header keeps one entry per distinct
                    // header in first-seen order. For example, chartable rows with headers A, B, A
                    // yield the list [A, B].
                    ChartSeriesGroups = new ObservableCollection<string>(DiagnosticDetails.Rows.Where(row => row.PresentationType.HasFlag(DataPresentationType.BarChart) || row.PresentationType.HasFlag(DataPresentationType.LineChart) || row.PresentationType.HasFlag(DataPresentationType.RadarChart)).GroupBy(row => row.Header).Select(group => group.Key));
                }
            }
        }
        public ObservableCollection<string> ChartSeriesGroups
        {
            get { return _chartSeriesGroups; }
            set
            {
                SetProperty(ref _chartSeriesGroups, value);
                // For an empty list FirstOrDefault gives null, which still runs the
                // SelectedSeriesGroup setter, and RowsCategoryName then returns null.
                SelectedSeriesGroup = _chartSeriesGroups.FirstOrDefault();
            }
        }
        public string SelectedSeriesGroup
        {
            get { return _selectedSeriesGroup; }
            set
            {
                // Changing the group rebuilds the whole series collection. RowsCategoryName has no
                // backing field, so its change is raised by hand.
                SetProperty(ref _selectedSeriesGroup, value);
                ChartSerieses = GetChartSerieses(value);
                OnPropertyChanged(() => RowsCategoryName);
            }
        }
        public ObservableCollection<ChartSeriesEntity> ChartSerieses
        {
            get { return _chartSerieses; }
            set { SetProperty(ref _chartSerieses, value); }
        }
        public string RowsCategoryName
        {
            get
            {
                // The guard returns null when there is no data, no rows, no selected group or no
                // chart support. Otherwise the result is the Unit of the first row whose Header
                // equals the selected group.
                if (_diagnosticDetails != null && _diagnosticDetails.Rows.Count > 0 && !string.IsNullOrEmpty(_selectedSeriesGroup) && _hasCharts)
                {
                    return _diagnosticDetails.Rows.First(row => row.Header == _selectedSeriesGroup).Unit;
                }
                return null;
            }
        }
        public bool HasCharts
        {
            get { return _hasCharts; }
            set { SetProperty(ref _hasCharts, value); }
        }
        private ObservableCollection<ChartSeriesEntity> GetChartSerieses(string seriesGroup)
        {
            // Builds one series for each pair of a matching row and a chart type that row
            // supports, with one point per column name. For example, two rows with the selected
            // header, each supporting bar and line, over three columns give four series of three
            // points each.
            ObservableCollection<ChartSeriesEntity> retVal = new ObservableCollection<ChartSeriesEntity>();
            // With no details the result is an empty collection, so the chart binding gets an
            // empty list rather than null.
            if (_diagnosticDetails == null)
            {
                return retVal;
            }
            foreach (MotorMemoryDiagnosticRow<IMotorMemoryDiagnosticDataType> rowInfo in DiagnosticDetails.Rows.Where(row => row.Header == seriesGroup))
            {
                foreach (DataPresentationType chartType in ChartHelper.GetSupportedChartTypes(rowInfo.PresentationType))
                {
                    // The series is labelled by the row's RowGroup, not its Header, because every
                    // row here shares the same Header.
                    ChartSeriesEntity series = new ChartSeriesEntity() { Header = rowInfo.RowGroup, SeriesType = chartType };
                    for (int index = 0; index < _diagnosticDetails.ColumnNames.Count; index++)
                    {
                        series.Items.Add(new ChartSeriesDataItem() { Category = _diagnosticDetails.ColumnNames[index], Value = DiagnosticDataHelper.GetCellValue(rowInfo, index, 0) });
                    }
                    retVal.Add(series);
                }
            }
            return retVal;
        }
    }
}
