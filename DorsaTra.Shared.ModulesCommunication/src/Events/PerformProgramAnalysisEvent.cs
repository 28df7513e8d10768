/*
 * Event for running a program analysis, with PerformProgramAnalysisEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PerformProgramAnalysisEvent : CommunicationEventBase<PerformProgramAnalysisEventArgs>
    { }

}
