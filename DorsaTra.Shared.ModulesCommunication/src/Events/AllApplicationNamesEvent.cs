/*
 * Event through which modules share all application names, carried in
 * AllApplicationNamesEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;



namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class AllApplicationNamesEvent : CommunicationEventBase<AllApplicationNamesEventArgs>
    { }
}
