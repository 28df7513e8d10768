/*
 * Holds the payloads for BlaKBox reporting. One carries rows imported from CSV with a BlaKBox
 * type. Another carries processed motor-memory diagnostics for a memory type. Two more request a
 * factory reset or a read from the motor for a product type. Each class has an empty constructor
 * for object initializers and one that fills every property; nothing validates the values.
 */
using System.Collections.Generic;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class BlaKBoxImportFromCSVEventArgs : CommunicationEventArgsBase
    {
        public BlaKBoxImportFromCSVEventArgs() { }
        
        public BlaKBoxImportFromCSVEventArgs(byte blakBoxType, List<BlaKBoxImportFromCSVRowEntity> rows)
        {
            BlakBoxType = blakBoxType;
            Rows = rows;
        }

        public List<BlaKBoxImportFromCSVRowEntity> Rows { get; set; }
        /// <summary>
        /// Declared as a byte, so only values 0 to 255 fit, and the constructor takes the same
        /// type.
        /// </summary>
        public byte BlakBoxType { get; set; }
    }

    public class BlaKBoxDataProcessedEventArgs : CommunicationEventArgsBase
    {
        public BlaKBoxDataProcessedEventArgs() { }
        
        public BlaKBoxDataProcessedEventArgs(int motorMemoryType, MotorMemoryDiagnosticModelCollection processedInfo)
        {
            MotorMemoryType = motorMemoryType;
            ProcessedInfo = processedInfo;
        }
        /// <summary>
        /// An int, unlike the byte type of the CSV import args; no range is checked here.
        /// </summary>
        public int MotorMemoryType { get; set; }
        public MotorMemoryDiagnosticModelCollection ProcessedInfo { get; set; }
    }

    public class BlaKBoxMotorFactoryResetEventArgs : CommunicationEventArgsBase
    {
        public BlaKBoxMotorFactoryResetEventArgs() { }
        
        public BlaKBoxMotorFactoryResetEventArgs(int motorProductType, bool internalUser)
        {
            MotorProductType = motorProductType;
            InternalUser = internalUser;
        }
        public int MotorProductType { get; set; }
        /// <summary>
        /// False with the parameterless constructor unless a publisher sets it.
        /// </summary>
        public bool InternalUser { get; set; }
    }

    public class BlaKBoxReadFromMotorEventArgs : CommunicationEventArgsBase
    {
        public BlaKBoxReadFromMotorEventArgs() { }
        
        public BlaKBoxReadFromMotorEventArgs(int motorProductType)
        {
            MotorProductType = motorProductType;
        }
        /// <summary>
        /// The same kind of int product type as the factory-reset args, also unchecked.
        /// </summary>
        public int MotorProductType { get; set; }
    }
}
