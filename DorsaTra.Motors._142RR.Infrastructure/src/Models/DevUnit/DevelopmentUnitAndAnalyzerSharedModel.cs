/*
 * Holds the state that the development unit and analyzer views share for this motor family: the
 * typed program configuration, the chart data collections, the annotation positions and a
 * visibility flag. ConfigureGraph sets the axis limits and titles inherited from the base model
 * and picks either a duty-cycle plot or a time plot. Observable setters pass through SetProperty.
 * The program graph source is created on its first read and is never replaced.
 */
using System.Collections.ObjectModel;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;
using DorsaTra.Shared.UIControls.Models;

namespace DorsaTra.Motors._142RR.Infrastructure.Models.DevUnit {
    public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase {
        
        #region Fields

        private ObservableCollection<ProgramAnalysisChartData> _programAnalysisGraphSource;
        private double _verticalDataAnnotaion;
        private double _horizontalDataAnnotaion;
        private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource;
        private  ObservableCollection<AnalysisChartData> _analysisDataChartSource;
        private bool _isVisible;

        #endregion

        #region Constructor
        public DevelopmentUnitAndAnalyzerSharedModel() {
        }
        #endregion

        #region Properties
        public MELVAVEL142RRConfigurationModel ProgramConfigurationModel {
            // The as cast yields null when the stored base model is not an
            // MELVAVEL142RRConfigurationModel. The setter writes the base field directly, without going
            // through SetProperty.
            get => _programConfigurationModel as MELVAVEL142RRConfigurationModel;
            set => _programConfigurationModel = value;
        }

        public ObservableCollection<ProgramAnalysisChartData> ProgramAnalysisGraphSource {
            get {
                // Created on its first read and exposed without a setter, so every caller gets the
                // same non-null collection to add points to.
                return _programAnalysisGraphSource ??
                    (_programAnalysisGraphSource = new ObservableCollection<ProgramAnalysisChartData>());
            }
        }

        public double VerticalDataAnnotaion {
            get => _verticalDataAnnotaion;
            set => SetProperty(ref _verticalDataAnnotaion, value, nameof(VerticalDataAnnotaion));
        }

        public double HorizontalDataAnnotaion {
            get => _horizontalDataAnnotaion;
            set => SetProperty(ref _horizontalDataAnnotaion, value, nameof(HorizontalDataAnnotaion));
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource {
            get => _analysisDataChartOffSource;
            set => SetProperty(ref _analysisDataChartOffSource, value, nameof(AnalysisDataChartOffSource));
        }

        public ObservableCollection<AnalysisChartData> AnalysisDataChartSource {
            get => _analysisDataChartSource;
            set => SetProperty(ref _analysisDataChartSource, value, nameof(AnalysisDataChartSource));
        }

        public bool IsVisible {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value, nameof(IsVisible));
        }

        #endregion

        #region Methods
        public override void ConfigureGraph(double DemandMax, int RegMode) {
            GraphMinHorizontalAxis = 0;
            GraphMaxHorizontalAxis = 100;
            GraphHorizontalAxisTitle = "Duty Cycle";
            GraphMinVerticalAxis = 0;
            // Truncates toward zero, so a DemandMax of 87.9 gives an axis top of 87. A RegMode of
            // 2 titles the axis Speed, and every other value gives Torque.
            GraphMaxVerticalAxis = (int)DemandMax;
            GraphVerticalAxisTitle = RegMode == 2 ? "Speed" : "Torque";
        }

        public void ConfigureGraph(double DemandMax, int RegMode, bool isVariableSpeedSelected, double maxDemand) {

            // Labels are shown only for the variable-speed plot and are hidden for the time plot.
            ShowLabels = isVariableSpeedSelected;
            if(isVariableSpeedSelected){ 
                GraphMinHorizontalAxis = 0;
                GraphMaxHorizontalAxis = 100;
                GraphHorizontalAxisTitle = "Duty Cycle";
                GraphMinVerticalAxis = 0;
                GraphMaxVerticalAxis = (int)DemandMax;
                GraphVerticalAxisTitle = RegMode == 2 ? "Speed" : "Torque";
            } else {
                GraphMinHorizontalAxis = 0;
                GraphMaxHorizontalAxis = 18;
                GraphMinVerticalAxis = 0;
                // This branch ignores DemandMax and RegMode. It takes the axis top from maxDemand,
                // again truncated, over a fixed horizontal range of 0 to 18.
                GraphMaxVerticalAxis = (int)maxDemand;
                GraphHorizontalAxisTitle = "Time (Secs)";
                GraphVerticalAxisTitle = "Demand (oz-ft)";
            }
        }
        #endregion

    }

    /// <summary>
    /// One point of the program analysis graph. Both values are nullable, so a point may leave
    /// either one unset.
    /// </summary>
    public class ProgramAnalysisChartData {
        #region Constructor
        public ProgramAnalysisChartData() {
        }
        #endregion

        #region Properties

        public double? DutyCycle { get; set; }

        public double? RegMode { get; set; }

        #endregion
    }
}
