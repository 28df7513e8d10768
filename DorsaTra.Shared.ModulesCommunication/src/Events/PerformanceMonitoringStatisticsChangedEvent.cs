/*
 * Event for updated performance monitoring statistics, carried in
 * PerformanceMonitoringStatisticsChangedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PerformanceMonitoringStatisticsChangedEvent : CommunicationEventBase<PerformanceMonitoringStatisticsChangedEventArgs>
    { }
}
