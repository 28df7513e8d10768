/*
 * Event for a BlaKBox motor factory reset, with BlaKBoxMotorFactoryResetEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class BlaKBoxMotorFactoryResetEvent : CommunicationEventBase<BlaKBoxMotorFactoryResetEventArgs>
    { }
}
