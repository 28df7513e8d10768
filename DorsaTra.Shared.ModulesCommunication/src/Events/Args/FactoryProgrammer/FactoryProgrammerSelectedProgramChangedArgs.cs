/*
 * Describes the program now selected in the factory programmer: motor type, application and
 * program names, horsepower and voltage as text, notes, and a label object of any type.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class FactoryProgrammerSelectedProgramChangedArgs : CommunicationEventArgsBase
    {
        #region Public Properties

        public int? MotorTypeIdentifier { get; set; }

        public string ApplicationName { get; set; }

        public string ProgramName { get; set; }

        public string HorsePower { get; set; }

        public string Voltage { get; set; }

        public string Notes { get; set; }

        public object Label { get; set; }

        #endregion
    }
}
