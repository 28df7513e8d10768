/*
 * Event for reading BlaKBox data from a motor, with matching arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class BlaKBoxReadFromMotorEvent : CommunicationEventBase<BlaKBoxReadFromMotorEventArgs>
    { }
}
