/*
 * Has no members; the event that carries it is the whole message.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class SoftwareUpdaterEventArgs : CommunicationEventArgsBase
    { }
}
