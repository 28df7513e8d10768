/*
 * DiveIn counterpart of DetermineConnectedMotorTypeEvent, using its own argument class.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DiveInDetermineConnectedMotorTypeEvent : CommunicationEventBase<DiveInDetermineConnectedMotorTypeEventArgs>
    { }
}
