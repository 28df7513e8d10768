/*
 * Event for a change of appearance motor type, with AppearanceMotorTypeEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class AppearanceMotorTypeChangedEvent : CommunicationEventBase<AppearanceMotorTypeEventArgs>
    { }
}
