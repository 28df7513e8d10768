/*
 * Carries one program's settings as ready-to-print text for a report: duty-cycle and demand
 * points, high-limit values, blink count, maximum airflow and A1 to A4. The DataObject attributes
 * let report data-source tools find the type and its select method. That method hands back the
 * model it is given, so the caller fills a model first and the report reads it through the method.
 */
using System.ComponentModel;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.Reports;

namespace DorsaTra.Motors.EonPlus.Infrastructure.Models.Reports
{
  /// <summary>
  /// EONPlus Program Code Generator Report Model
  /// </summary>
  [DataObject]
  public class EonPlusProgramReportModel : ReportModel
  {
    #region Constructor
    /// <summary>
    /// A public parameterless constructor lets data-binding tools create the instance on which they
    /// call the select method.
    /// </summary>
    public EonPlusProgramReportModel() {}
    #endregion

    #region Properties
    /// <summary>
    /// Regulation Mode
    /// </summary>
    public string RegulationMode { get; set; }

    /// <summary>
    /// Duty Cycle Off
    /// </summary>
    public string DutyCycleOff { get; set; }

    /// <summary>
    /// Duty Cycle Minimum
    /// </summary>
    public string DutyCycleMin { get; set; }

    /// <summary>
    /// Duty Cycle On
    /// </summary>
    public string DutyCycleOn { get; set; }

    /// <summary>
    /// Duty Cycle Maximum
    /// </summary>
    public string DutyCycleMax { get; set; }

    /// <summary>
    /// Demand Off
    /// </summary>
    public string DemandOff { get; set; }

    /// <summary>
    /// Demand Minimum
    /// </summary>
    public string DemandMin { get; set; }

    /// <summary>
    /// Demand Maximum
    /// </summary>
    public string DemandMax { get; set; }

    /// <summary>
    /// High Limit Speed
    /// </summary>
    public string HiLimSpeed { get; set; }

    /// <summary>
    /// High Limit Rate
    /// </summary>
    public string HiLimRate { get; set; }

    /// <summary>
    /// Number of blinks
    /// </summary>
    public string Blinks { get; set; }

    /// <summary>
    /// Max Airflow
    /// </summary>
    public string MaxAirflow { get; set; }

    /// <summary>
    /// A1
    /// </summary>
    public string A1 { get; set; }

    /// <summary>
    /// A2
    /// </summary>
    public string A2 { get; set; }

    /// <summary>
    /// A3
    /// </summary>
    public string A3 { get; set; }

    /// <summary>
    /// A4
    /// </summary>
    public string A4 { get; set; }
    #endregion

    /// <summary>
    /// Returns the argument unchanged, with no copy or check, so a null argument gives a null
    /// result.
    /// </summary>
    [DataObjectMethod(DataObjectMethodType.Select)]
    public EonPlusProgramReportModel GetProgramReportModel(EonPlusProgramReportModel eonPlusProgramReportModel)
    {
      return eonPlusProgramReportModel;
    }
  }
}
