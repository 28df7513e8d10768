/*
 * Declares the units for torque, airflow and speed demands, the statistics to monitor, and a
 * default slew time for the torque controller.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// PerformanceMonitorStatistics is an observable collection, so several statistics can be
    /// chosen at once and bound views are told when the choice changes.
    /// </summary>
    public interface IValuesAndStatistics
    {
        #region properties

        /// <summary>
        /// Gets or sets the selected torque demand unit
        /// </summary>
        TorqueDemandUnits TorqueDemandUnits { get; set; }

        /// <summary>
        /// Gets or sets the selected air flow demand unit
        /// </summary>
        AirflowDemandUnits AirFlowDemandUnits { get; set; }

        /// <summary>
        ///  Gets or sets the selected speed demand unit
        /// </summary>
        SpeedDemandUnits SpeedDemandUnits { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user selected to monitor the output of the selected logged data values
        /// </summary>
        ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitorStatistics { get; set; }

        int TorqueControllerDefaultSlewTime { get; set; }

        #endregion
    }
}
