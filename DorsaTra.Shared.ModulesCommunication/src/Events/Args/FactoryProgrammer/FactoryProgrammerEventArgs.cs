/*
 * Defines the payloads for the factory programmer events. They carry audit data requests by batch
 * controller serial and run mode, batch configuration results, password check results, NFC file
 * loads, cable test options, programming progress and start details, label printing data, file
 * path settings, selected program and batch counts, and a bare program-list refresh. Each class
 * has a parameterless constructor for object initializers and one that sets every property. All
 * properties stay settable, and none of the values is validated here.
 */
using System.Collections.Generic;
using DorsaTra.Common;
using DorsaTra.Common.NFC;

namespace DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer
{
    public class FactoryProgrammerGetAuditDataEventsArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public FactoryProgrammerGetAuditDataEventsArgs()
        {
        }

        /// <summary>
        /// The serial number is kept as text, so leading zeros or letters pass through unchanged.
        /// </summary>
        public FactoryProgrammerGetAuditDataEventsArgs(string batchModeControllerSerialNumber, FactoryProgrammerRunMode operatingMode)
        {
            BatchModeControllerSerialNumber = batchModeControllerSerialNumber;
            OperatingMode = operatingMode;
        }
        #endregion

        #region Properties

        public string BatchModeControllerSerialNumber { get; set; }

        public FactoryProgrammerRunMode OperatingMode { get; set; }

        #endregion
    }

    public class BatchModeConfigureCompleteArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public BatchModeConfigureCompleteArgs()
        {
        }

        /// <summary>
        /// performedOn comes before eventName in the parameter list, but the assignments below
        /// match by name, so callers must pass them in parameter order.
        /// </summary>
        public BatchModeConfigureCompleteArgs(bool result, string performedOn, string eventName, BatchModeConfigurationSettings batchModeConfigureSettings)
        {
            Result = result;
            EventName = eventName;
            PerformedOn = performedOn;
            BatchModeConfigureSettings = batchModeConfigureSettings;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Outcome of the configuration; false with the parameterless constructor.
        /// </summary>
        public bool Result { get; set; }

        public string EventName { get; set; }

        public string PerformedOn { get; set; }

        public BatchModeConfigurationSettings BatchModeConfigureSettings { get; set; }

        #endregion
    }
    
    public class PasswordProtectedRequestArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public PasswordProtectedRequestArgs()
        {
        }

        /// <summary>
        /// Result is the only data; it is false with the parameterless constructor.
        /// </summary>
        public PasswordProtectedRequestArgs(bool result)
        {
            Result = result;
        }

        #endregion

        #region Properties

        public bool Result { get; set; }

        #endregion
    }

    public class NfcDeviceFileLoadEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        public NfcDeviceFileLoadEventArgs()
        {
        }
        
        /// <summary>
        /// The path is stored as given, with no check that the file exists.
        /// </summary>
        public NfcDeviceFileLoadEventArgs(string filePath, bool combineAndBackup)
        {
            FilePath = filePath;
            CombineAndBackup = combineAndBackup;
        }
        #endregion

        #region Properties
        public string FilePath { get; set; }

        public bool CombineAndBackup { get; set; }
        #endregion
    }

    public class RunCableTestEventArgs : CommunicationEventArgsBase
    {
        public RunCableTestEventArgs()
        {
        }

        /// <summary>
        /// Four independent options; the two bools come first and last, so swapping them still
        /// compiles.
        /// </summary>
        public RunCableTestEventArgs(bool useRs485, ProductTypes productType, MotorRotationDirection motorRotationDirection, bool testNegativeSpeedCapability)
        {
            UseRs485 = useRs485;
            ProductType = productType;
            MotorRotationDirection = motorRotationDirection;
            TestNegativeSpeedCapability = testNegativeSpeedCapability;
        }

        public bool UseRs485 { get; set; }

        public ProductTypes ProductType { get; set; }

        public MotorRotationDirection MotorRotationDirection { get; set; }

        public bool TestNegativeSpeedCapability { get; set; }
    }

    public class ProgrammingMotorProgressUpdatedArgs : CommunicationEventArgsBase
    {
        public ProgrammingMotorProgressUpdatedArgs()
        {
        }

        /// <summary>
        /// Progress as done out of total: (30, 120) means a quarter done; nothing keeps done within
        /// total or total above zero, so a subscriber that divides must handle zero.
        /// </summary>
        public ProgrammingMotorProgressUpdatedArgs(int progressDone, int totalProgress)
        {
            ProgressDone = progressDone;
            TotalProgress = totalProgress;
        }

        public int ProgressDone { get; set; }

        public int TotalProgress { get; set; }
    }

    public class ProgrammingMotorStartingArgs : CommunicationEventArgsBase
    {
        public ProgrammingMotorStartingArgs()
        {
        }

        /// <summary>
        /// Stores the file list as given, so the publisher and subscribers share the same List
        /// instance.
        /// </summary>
        public ProgrammingMotorStartingArgs(ProductTypes connectedMotorType, List<string> filesToProgram, bool forceInterface)
        {
            ConnectedMotorType = connectedMotorType;
            FilesToProgram = filesToProgram;
            ForceInterface = forceInterface;
        }

        public ProductTypes ConnectedMotorType { get; set; }

        public List<string> FilesToProgram { get; set; }

        public bool ForceInterface { get; set; }
    }

    public class FactoryProgrammerPrintLabelEventArgs : CommunicationEventArgsBase
    {
        public FactoryProgrammerPrintLabelEventArgs()
        {
        }

        /// <summary>
        /// All three are plain strings; nothing checks that the label file exists.
        /// </summary>
        public FactoryProgrammerPrintLabelEventArgs(string labelFilePath, string unitSerialNumber, string modelNumber)
        {
            LabelFilePath = labelFilePath;
            UnitSerialNumber = unitSerialNumber;
            ModelNumber = modelNumber;
        }

        public string LabelFilePath { get; set; }

        public string UnitSerialNumber { get; set; }

        public string ModelNumber { get; set; }
    }

    public class FilePathSettingsChangedEventArgs : CommunicationEventArgsBase
    {
        public FilePathSettingsChangedEventArgs()
        {
        }

        public FilePathSettingsChangedEventArgs(string usbMemoryStickPath, string labelPrintPath)
        {
            // The usbMemoryStickPath parameter is stored in OUSBMemoryStickPath, so code reading
            // it must use the property name.
            OUSBMemoryStickPath = usbMemoryStickPath;
            LabelPrintFilePath = labelPrintPath;
        }

        public string OUSBMemoryStickPath { get; set; }

        public string LabelPrintFilePath { get; set; }
    }

    public class FactoryProgrammerSelectedProgramChangedArgs : CommunicationEventArgsBase
    {
        public FactoryProgrammerSelectedProgramChangedArgs()
        {
        }

        /// <summary>
        /// OperationNumber is assigned before ExpectedQuantity, but each maps by name; ("G1", "P7",
        /// "B3", 40, 100, "OP-10") gives 40 processed out of 100 expected.
        /// </summary>
        public FactoryProgrammerSelectedProgramChangedArgs(string motorGroup, string selectedProgram, string selectedBatch, int processedQuantity, int expectedQuantity, string operationNumber)
        {
            MotorGroup = motorGroup;
            SelectedProgram = selectedProgram;
            SelectedBatch = selectedBatch;
            ProcessedQuantity = processedQuantity;
            OperationNumber = operationNumber;
            ExpectedQuantity = expectedQuantity;
        }

        public string MotorGroup { get; set; }

        public string SelectedProgram { get; set; }

        public string SelectedBatch { get; set; }

        /// <summary>
        /// Nothing keeps ProcessedQuantity non-negative or at most ExpectedQuantity.
        /// </summary>
        public int ProcessedQuantity { get; set; }

        public int ExpectedQuantity { get; set; }

        public string OperationNumber { get; set; }
    }

    /// <summary>
    /// Has no members, so the UpdateProgramsListEvent that carries it is a bare signal.
    /// </summary>
    public class UpdateProgramsListEventArgs : CommunicationEventArgsBase
    {
    }
}
