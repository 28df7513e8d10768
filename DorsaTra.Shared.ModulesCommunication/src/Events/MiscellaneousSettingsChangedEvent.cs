/*
 * Event for changed miscellaneous settings, carried in MiscellaneousSettingsChangedEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class MiscellaneousSettingsChangedEvent : CommunicationEventBase<MiscellaneousSettingsChangedEventArgs>
    {
    }
}
