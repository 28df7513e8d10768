/*
 * Lists the units a torque demand can be shown in: percent of full torque, ounce-feet or newtons.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;
  using System.ComponentModel.DataAnnotations;

  public enum TorqueDemandUnits
  {
    [Display(Name = "Perc")]
    [Description("% of Full Torque")]
    Percentage, [Display(Name = "oz-ft")] [Description("English (oz-ft) ")]
    English,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")]
    Metrics
  }
}
