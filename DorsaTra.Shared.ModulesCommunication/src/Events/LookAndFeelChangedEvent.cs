/*
 * Event for a look-and-feel change, with LookAndFeelChangedEventArgs as payload.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class LookAndFeelChangedEvent : CommunicationEventBase<LookAndFeelChangedEventArgs>
    {
    }
}
