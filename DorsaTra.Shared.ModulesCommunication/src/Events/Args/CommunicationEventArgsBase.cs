/*
 * Root of every payload; Handled lets any code sharing an instance mark it as processed.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using Interfaces;

    public class CommunicationEventArgsBase : ICommunicationEventArgs
    {
        public bool Handled { get; set; }
    }
}
