/*
 * Carries performance monitoring statistics as an ObservableCollection of
 * PerformanceMonitoringStatistics, a type from the application settings Enums namespace.
 */
using System.Collections.ObjectModel;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class PerformanceMonitoringStatisticsChangedEventArgs : CommunicationEventArgsBase
    {
        #region Constructors
        public PerformanceMonitoringStatisticsChangedEventArgs()
        {
        }

        public PerformanceMonitoringStatisticsChangedEventArgs(ObservableCollection<PerformanceMonitoringStatistics> performanceMonitoringStatistics)
        {
            // Stores the collection passed in, so later changes to it raise CollectionChanged for
            // every holder of the same instance.
            PerformanceMonitoringStatistics = performanceMonitoringStatistics;
        }
        #endregion

        #region Properties
        public ObservableCollection<PerformanceMonitoringStatistics> PerformanceMonitoringStatistics { get; set; }
        #endregion
    }
}
