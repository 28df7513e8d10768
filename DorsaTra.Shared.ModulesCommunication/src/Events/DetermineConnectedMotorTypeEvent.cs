/*
 * Event about determining the connected motor type, with DetermineConnectedMotorTypeEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;
namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DetermineConnectedMotorTypeEvent : CommunicationEventBase<DetermineConnectedMotorTypeEventArgs>
    { }
}
