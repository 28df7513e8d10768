/*
 * Payload for pasting an application list item; it carries the motor application information
 * involved and is null until set.
 */
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication.Events.Args;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class PastApplicationListItemEventArgs : CommunicationEventArgsBase
    {
        public MotorApplicationInformation MotorApplicationInformation { get; set; }
    }
}
