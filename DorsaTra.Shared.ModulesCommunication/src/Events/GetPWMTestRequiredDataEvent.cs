/*
 * Event for getting the data a PWM test needs, with GetPWMTestRequiredDataEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class GetPWMTestRequiredDataEvent : CommunicationEventBase<GetPWMTestRequiredDataEventArgs>
    { }
}
