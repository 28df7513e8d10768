/*
 * Event for toggling whether archived programs are shown, with AppearanceShowProgramEventArgs as
 * payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class AppearanceShowArchivedProgramsChangedEvent : CommunicationEventBase<AppearanceShowProgramEventArgs>
    { }
}
