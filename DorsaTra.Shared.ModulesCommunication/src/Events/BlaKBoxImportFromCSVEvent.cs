/*
 * Event for a BlaKBox import from CSV, carrying BlaKBoxImportFromCSVEventArgs.
 */
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using Prism.Events;

namespace DorsaTra.Shared.ModulesCommunication.Events
{
    public class BlaKBoxImportFromCSVEvent : CommunicationEventBase<BlaKBoxImportFromCSVEventArgs>
    { }
}
