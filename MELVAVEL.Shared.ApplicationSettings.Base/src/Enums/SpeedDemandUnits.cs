/*
 * Holds the only speed demand unit, revolutions per minute.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;
  using System.ComponentModel.DataAnnotations;

  public enum SpeedDemandUnits
  {
    [Display(Name = "RPM")]
    [Description("Speed (RPM)")]
    Speed,
    [Display(Name = "RPM")]
    [Description("Speed (RPM)")]
    RPM = Speed,
    [Display(Name = "RPM")]
    [Description("Speed (RPM)")]
    SpeedPwm = Speed
  }
}
