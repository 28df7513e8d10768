/*
 * Lists the statistics a performance monitor can report for logged values.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;

  public enum PerformanceMonitoringStatistics
  {
    [Description("Maximum")]
    Maximum,

    [Description("Average")]
    Average,

    [Description("Last Read")]
    LastRead,

    [Description("Maximum")]
    Max = Maximum,

    [Description("Last Read")]
    LastReadValue = LastRead
  }
}
