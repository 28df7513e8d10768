/*
 * Event for pasting a program into an application, carried in PasteProgramToApplicationEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;


namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PasteProgramToApplicationEvent : CommunicationEventBase<PasteProgramToApplicationEventArgs>
    { }
}
