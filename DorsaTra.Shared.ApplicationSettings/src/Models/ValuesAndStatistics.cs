/*
 * Holds display units and performance-monitoring choices, each stored in Settings.Default. Unit
 * selections are kept as integers and cast to their enums. The monitored statistics are kept as
 * one comma-separated string of enum names, parsed into a fresh collection on each read and joined
 * back into the string on each write. Setters change memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    using MVVM.Models;
    #endregion

    public class ValuesAndStatistics : ModelBase, IValuesAndStatistics
    {
        #region Public Fields
        /// <summary>
        /// Gets or sets the torque demand unit of measure.
        /// </summary>
        public TorqueDemandUnits TorqueDemandUnits
        {
            get
            {
                // Unchecked cast: a stored integer with no matching member is returned as that raw
                // value.
                return (TorqueDemandUnits)Settings.Default.TorqueDemandUnits;
            }
            set
            {
                Settings.Default.TorqueDemandUnits = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the statistics to be monitored in the Performance
        /// Monitoring panel.
        /// </summary>
        public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitorStatistics
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from the
                // returned collection changes nothing stored; the whole collection has to be
                // assigned back through the setter.
                ObservableCollection<PerformanceMonitoringStatistics> stats = new ObservableCollection<PerformanceMonitoringStatistics>();

                // If there are no statistics selected, then return the empty observable collection
                if (string.IsNullOrEmpty(Settings.Default.PerformanceMonitorStatistics))
                {
                    // Null or empty stored text means no statistics are selected.
                    return stats;
                }

                // Go through every string in the comma separated list of statistics,
                // parse it as a PerformanceMonitoringStatistics,
                // from that we can add it to the observable collection of stats.
                foreach (string monitoringStat in Settings.Default.PerformanceMonitorStatistics.Split(',').ToList())
                {                    
                    // Enum.Parse here is case-sensitive and throws ArgumentException for any piece
                    // that is not a member name, including the empty piece left by a doubled or
                    // trailing comma, so one bad entry makes the whole read fail.
                    stats.Add((PerformanceMonitoringStatistics) Enum.Parse(typeof(PerformanceMonitoringStatistics), monitoringStat));
                }

                return stats;
            }
            set
            {
                // A null assignment is ignored and keeps the stored list; an empty collection
                // stores an empty string, which reads back as an empty collection.
                if (value != null)
                {
                    // Make a comma separated string of the statistic names
                    string compiledStats = string.Join(",", value.ToArray());
                    // Each member is written by its name, so members X and Y become "X,Y" and are
                    // read back in that order; duplicates are kept.
                    Settings.Default.PerformanceMonitorStatistics = compiledStats;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default torque controller slew time.
        /// </summary>
        public int TorqueControllerDefaultSlewTime
        {
            get
            {
                return Settings.Default.TorqueControllerDefaultSlewTime;
            }
            set
            {
                // No range check; any integer, including zero or a negative, is stored as given.
                Settings.Default.TorqueControllerDefaultSlewTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the torque controller taps count.
        /// </summary>
        public int TorqueControlleTapsCount
        {
            get
            {
                return Settings.Default.TorqueControlleTapsCount;
            }
            set
            {
                // No range check here either; the count is passed through unchanged.
                Settings.Default.TorqueControlleTapsCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the airflow demand unit of measure.
        /// </summary>
        public AirflowDemandUnits AirFlowDemandUnits
        {
            get
            {
                // Unchecked cast from the stored integer, as with the torque units.
                return (AirflowDemandUnits) Settings.Default.AirflowDemandUnits;
            }
            set
            {
                Settings.Default.AirflowDemandUnits = (int)value;
            }
        }

        /// <summary>
        /// Gets the speed demand unit of measure.
        /// </summary>
        public SpeedDemandUnits SpeedDemandUnits
        {
            get { return default(SpeedDemandUnits); }

            set { }
        }
        #endregion
    }
}
