/*
 * The Outdoor460 development unit's shared model (one instance for the dev-unit, summary and graph
 * screens), giving the program configuration as the Outdoor460 configuration model, and the
 * program analysis graph's points and marks that the dev-unit screen fills.
 */
using System.Collections.ObjectModel;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.ViewModels.DevUnit;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.Outdoor460.Models.DevUnit
{
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
    {
        public Outdoor460ConfigurationModel ProgramConfigurationModel
        {
            get { return _programConfigurationModel as Outdoor460ConfigurationModel; }
            set { _programConfigurationModel = value; }
        }

        public ObservableCollection<ProgramAnalysisChartData> ProgramAnalysisGraphSource { get; } = new ObservableCollection<ProgramAnalysisChartData>();

        public ObservableCollection<ProgramAnalysisChartData> MonitorHints { get; } = new ObservableCollection<ProgramAnalysisChartData>();
    }
}
