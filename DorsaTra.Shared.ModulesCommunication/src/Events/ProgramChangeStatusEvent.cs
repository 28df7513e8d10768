/*
 * Event for a program status change, carried in ProgramChangeStatusEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class ProgramChangeStatusEvent : CommunicationEventBase<ProgramChangeStatusEventArgs>
    { }    
}
