/*
 * Event that asks for the settings view to open, with OpenSettingsViewEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class OpenSettingsViewEvent : CommunicationEventBase<OpenSettingsViewEventArgs>
    { }
}
