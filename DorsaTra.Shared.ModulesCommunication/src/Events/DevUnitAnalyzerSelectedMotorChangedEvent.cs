/*
 * Event for a new motor selection in the development unit analyzer, using
 * SelectedMotorChangedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DevUnitAnalyzerSelectedMotorChangedEvent : CommunicationEventBase<SelectedMotorChangedEventArgs>
    { }
}
