/*
 * Marks a class as a payload of the modules communication; CommunicationEventBase accepts only
 * such payloads.
 */
namespace DorsaTra.Shared.ModulesCommunication.Interfaces
{
    public interface ICommunicationEventArgs
    {
    }
}
