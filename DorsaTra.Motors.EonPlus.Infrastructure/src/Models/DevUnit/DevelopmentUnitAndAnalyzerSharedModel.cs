/*
 * Holds the shared state behind this motor line's analysis chart: the program configuration, the
 * raw reading collections, the annotation values and the window's visibility. Bindable properties
 * go through SetProperty so the view is told of changes. ConfigureGraph sets the axis ranges and
 * titles from a demand maximum and a regulation mode before data is shown.
 */
using DorsaTra.Shared.UIControls.Models;
using System.Collections.ObjectModel;
using System;
using DorsaTra.Shared.DevelopmentUnitAndAnalyzerCore.Models;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Models.DevUnit
{
  /// <summary>
  /// Development Unit / Analyzer shared Data
  /// </summary>
  /// <remarks>Any common properties that all model definitions use can be defined in teh Shared.DevelopmentUnitAndAnalyzerCore assembly</remarks>
  public class DevelopmentUnitAndAnalyzerSharedModel : DevelopmentUnitAndAnalyzerSharedModelBase
  {
    #region Constructors

    public DevelopmentUnitAndAnalyzerSharedModel()
      : base() { }

    #endregion

    public EonPlusConfigurationModel ProgramConfigurationModel
    {
      // The backing field lives in the base class, and the as cast returns null when that field
      // holds a model of another type.
      get { return _programConfigurationModel as EonPlusConfigurationModel; }
      set { _programConfigurationModel = value; }
    }

    //A raw reading data collection of the data from the motor after the analysis is done.
    private ObservableCollection<ProgramAnalysisChartData> _programAnalysisGraphSource;
    public ObservableCollection<ProgramAnalysisChartData> ProgramAnalysisGraphSource
    {
      // Created on first read and never replaced, so callers always get the same collection. It
      // has no setter and raises no change notice.
      get { return _programAnalysisGraphSource ?? (_programAnalysisGraphSource = new ObservableCollection<ProgramAnalysisChartData>()); }
    }

    //Vertical annotation value of the graph.
    private double _verticalDataAnnotaion;
    public Double VerticalDataAnnotaion
    {
      get{return _verticalDataAnnotaion;} 
      // SetProperty stores the value and raises a change notice only when the new value differs.
      set { SetProperty(ref _verticalDataAnnotaion, value); }
    }

    //Horizontal annotation value of the graph.
    private double _horizontalDataAnnotaion;
    public Double HorizontalDataAnnotaion
    {
      get { return _horizontalDataAnnotaion; }
      set { SetProperty(ref _horizontalDataAnnotaion, value); }
    }

    //A raw reading data collection of the data from the development unit after the analysis is done.
    private ObservableCollection<AnalysisChartData> _analysisDataChartOffSource = null;
    public ObservableCollection<AnalysisChartData> AnalysisDataChartOffSource
    {
      // Stays null until a caller assigns a collection.
      get { return _analysisDataChartOffSource;}
      set { SetProperty(ref _analysisDataChartOffSource, value); }
    }

    //A raw reading data collection of the data from the development unit after the analysis is done.
    private ObservableCollection<AnalysisChartData> _analysisDataChartSource = null;
    public ObservableCollection<AnalysisChartData> AnalysisDataChartSource
    {
      get { return _analysisDataChartSource;}
      set { SetProperty(ref _analysisDataChartSource, value); }
    }

    //Setting the visibility state of the graph window.
    private bool _isVisible;
    public bool IsVisible
    {
      get { return _isVisible;}
      set { SetProperty(ref _isVisible, value); }
    }

    /// <summary>
    ///  Per motor platform configure the graph settings based off Demand Max and Regulation Mode (torque/airflow etc..)
    /// </summary>
    /// <param name="DemandMax">Demand Maximum for the graph settings</param>
    /// <param name="RegMode">REgulation mode of graph setting</param>
    public override void ConfigureGraph(double DemandMax, int RegMode)
    {
      // regulation mode is defining the y-axis graph option 
      // Torque/Airflow . If the regulation mode is one then it is for
      // airflow, Else it is for torque. The duty cycle is displayed on the x-axis
      // and Torque/Airflow on the y-axis
      GraphMinHorizontalAxis = 0;
      // The horizontal axis spans 0 to 100, the duty-cycle percent range.
      GraphMaxHorizontalAxis = 100;
      GraphHorizontalAxisTitle = "Duty Cycle";
      GraphMinVerticalAxis = 0;
      // The cast truncates, so a demand maximum of 1234.9 gives an axis top of 1234.
      GraphMaxVerticalAxis = (int)DemandMax;
      // Only 1 selects Airflow; any other value, including 0, gives Torque.
      GraphVerticalAxisTitle = (RegMode == 1) ? "Airflow" : "Torque";
    }
  }
    /// <summary>
    /// One chart point for program analysis; both values stay null until set.
    /// </summary>
    public class ProgramAnalysisChartData
    {
        public Double? DutyCycle { get; set; }
        public Double? RegMode { get; set; }

        public ProgramAnalysisChartData()
        {

        }
    }
}
