/*
 * Event for toggling whether deleted programs are shown; it uses the same argument type as the
 * archived-programs event.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;




namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class AppearanceShowDeletedProgramChangedEvent : CommunicationEventBase<AppearanceShowProgramEventArgs>
    { }
}
