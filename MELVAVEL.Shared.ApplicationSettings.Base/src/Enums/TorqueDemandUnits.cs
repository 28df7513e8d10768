/*
 * Lists the units a torque demand can be shown in: percent of full torque, ounce-feet or newtons.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;
  using System.ComponentModel.DataAnnotations;

  /// <summary>
  /// Numbered from zero in declared order: Percentage 0, English 1, Metrics 2. Each alias below
  /// reuses one of these three values rather than adding a new one.
  /// </summary>
  public enum TorqueDemandUnits
  {
    /// <summary>
    /// Each alias repeats its target's Display and Description text, so a lookup by any name, or by
    /// value through whichever name is resolved, gives the same text.
    /// </summary>
    [Display(Name = "Perc")]
    [Description("% of Full Torque")]
    Percentage, [Display(Name = "oz-ft")] [Description("English (oz-ft) ")]
    English,
    /// <summary>
    /// Metrics is the last distinct value, 2. An int outside 0 to 2 can still be cast to this type
    /// but matches no member.
    /// </summary>
    [Display(Name = "Nts")] [Description("Metric (Newtons)")]
    Metrics,

    // Other names the callers use for the same three units.
    [Display(Name = "Perc")] [Description("% of Full Torque")] Percent = Percentage,
    /// <summary>
    /// Since aliases share a value, turning PCT into a string may give any name with value 0, such
    /// as Percentage. Parsing "PCT" still yields 0.
    /// </summary>
    [Display(Name = "Perc")] [Description("% of Full Torque")] PCT = Percentage,
    [Display(Name = "Perc")] [Description("% of Full Torque")] SCALE = Percentage,
    [Display(Name = "Perc")] [Description("% of Full Torque")] DemandValue = Percentage,
    [Display(Name = "Perc")] [Description("% of Full Torque")] PercentageOfMaxTorque = Percentage,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] LBFT = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] LbFt = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] OzFt = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] OzIn = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] Ozin = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] FOOD_POUNDS = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] TorqueLb_In = English,
    [Display(Name = "oz-ft")] [Description("English (oz-ft) ")] Torque = English,
    /// <summary>
    /// Metric and Metrics are two names, and both parse to 2.
    /// </summary>
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] Metric = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] NM = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] Nm = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] Newton = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] Newtons = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] NewtonMeter = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] N_M_NEWTON_METERS = Metrics,
    [Display(Name = "Nts")] [Description("Metric (Newtons)")] TorqueNewton = Metrics
  }
}
