/*
 * Result of loading an NFC device file: the file's motor type identifier, the application and
 * program names, and a Success flag that starts false.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class NfcDeviceFileLoadEventArgs : CommunicationEventArgsBase
    {
        public int FileMotorTypeIdentifier { get; set; }

        public string ApplicationName { get; set; }

        public string ProgramName { get; set; }

        public bool Success { get; set; }

        public NfcDeviceFileLoadEventArgs()
        { }
    }
}
