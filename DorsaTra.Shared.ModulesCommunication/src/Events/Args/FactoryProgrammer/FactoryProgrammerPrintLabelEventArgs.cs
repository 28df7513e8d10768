/*
 * Label print request: the label object, how many copies, the motor type, and the print mode.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    using Models.FactoryProgrammer;

    public class FactoryProgrammerPrintLabelEventArgs : CommunicationEventArgsBase
    {
        #region Public Properties

        public object Label { get; set; }

        public int LabelCount { get; set; }

        public int MotorTypeId { get; set; }

        /// <summary>
        /// Defaults to PrintLabel, the zero member, unless set.
        /// </summary>
        public PrintingOptions PrintOption { get; set; }

        #endregion
    }
}
