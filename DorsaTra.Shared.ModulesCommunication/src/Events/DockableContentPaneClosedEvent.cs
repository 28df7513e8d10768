/*
 * Event for a closed dockable content pane, with DockableContentPaneClosedEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class DockableContentPaneClosedEvent : CommunicationEventBase<DockableContentPaneClosedEventArgs>
    { }
}
