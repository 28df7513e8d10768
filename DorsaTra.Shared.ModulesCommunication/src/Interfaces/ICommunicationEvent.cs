/*
 * Marks an event class as a channel of the modules communication (CommunicationEventBase).
 */
namespace DorsaTra.Shared.ModulesCommunication.Interfaces
{
    public interface ICommunicationEvent
    {
    }
}
