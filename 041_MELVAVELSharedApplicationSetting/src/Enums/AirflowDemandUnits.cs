/*
 * Lists the units an airflow demand can be shown in.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;
  using System.ComponentModel.DataAnnotations;

  /// <summary>
  /// Numbered from zero in declared order: Percentage 0, CubicFeetPerMinute 1, CubicMeterPerHour 2.
  /// </summary>
  public enum AirflowDemandUnits
  {
    [Display(Name = "Perc")]
    [Description("% of Motor Max Airflow")]
    Percentage, [Display(Name = "ft^3/m")] [Description("Cubic Ft/Minute")]
    CubicFeetPerMinute,
    [Display(Name = "m^3/h")] [Description("Cubic Meter/Hour")]
    CubicMeterPerHour
  }
}
