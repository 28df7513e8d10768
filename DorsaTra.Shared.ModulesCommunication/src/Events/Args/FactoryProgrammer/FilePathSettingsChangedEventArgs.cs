/*
 * Announces changed file path settings; IsHandled is a separate flag from the inherited Handled.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class FilePathSettingsChangedEventArgs : CommunicationEventArgsBase
    {
        public bool IsHandled { get; set; }

        public FilePathSettingsChangedEventArgs()
        { }
    }
}
