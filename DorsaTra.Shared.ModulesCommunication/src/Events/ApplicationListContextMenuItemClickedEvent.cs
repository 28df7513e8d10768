/*
 * Event for a clicked application list context menu item, with item-specific arguments.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ApplicationListContextMenuItemClickedEvent : CommunicationEventBase<ApplicationListContextMenuItemClickedEventArgs>
    { }
}
