/*
 * Has no members, so publishing it signals only that the data was read.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class DevUnitAnalyzerDataReadedEventArgs : CommunicationEventArgsBase { }
}
