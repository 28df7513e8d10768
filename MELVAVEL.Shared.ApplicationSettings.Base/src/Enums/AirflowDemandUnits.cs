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
    CubicMeterPerHour,

    // Other names the callers use for the same three units.
    [Display(Name = "Perc")] [Description("% of Motor Max Airflow")] Percent = Percentage,
    [Display(Name = "Perc")] [Description("% of Motor Max Airflow")] PCT = Percentage,
    [Display(Name = "Perc")] [Description("% of Motor Max Airflow")] SCALE = Percentage,
    [Display(Name = "ft^3/m")] [Description("Cubic Ft/Minute")] CFM = CubicFeetPerMinute,
    [Display(Name = "ft^3/m")] [Description("Cubic Ft/Minute")] CubicFeetOfAirPerMinute = CubicFeetPerMinute,
    [Display(Name = "ft^3/m")] [Description("Cubic Ft/Minute")] English = CubicFeetPerMinute,
    [Display(Name = "m^3/h")] [Description("Cubic Meter/Hour")] M3H = CubicMeterPerHour,
    [Display(Name = "m^3/h")] [Description("Cubic Meter/Hour")] CubicMetersPerHour = CubicMeterPerHour,
    [Display(Name = "m^3/h")] [Description("Cubic Meter/Hour")] Metric = CubicMeterPerHour
  }
}
