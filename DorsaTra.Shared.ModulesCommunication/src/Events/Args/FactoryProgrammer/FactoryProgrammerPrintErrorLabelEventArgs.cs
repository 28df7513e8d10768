/*
 * Print-label payload that also carries an error message and a motor serial, so one request holds
 * both the label settings and the error details.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class FactoryProgrammerPrintErrorLabelEventArgs : FactoryProgrammerPrintLabelEventArgs
    {
        public string ErrorMessage { get; set; }

        public string MotorSerial { get; set; }

        public FactoryProgrammerPrintErrorLabelEventArgs()
        { }
    }
}
