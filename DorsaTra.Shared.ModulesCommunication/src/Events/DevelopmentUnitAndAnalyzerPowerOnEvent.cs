/*
 * Event for powering on the development unit and analyzer, with matching arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DevelopmentUnitAndAnalyzerPowerOnEvent : CommunicationEventBase<DevelopmentUnitAndAnalyzerPowerOnEventArgs>
    { }
}
