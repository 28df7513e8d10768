/*
 * Main service for motor programming. It reads motor memory into a UserMemory, directly or over
 * NFC, writes it back, and manages the applications and programs stored in files, addressed by
 * name or by path. A write returns several results at once through out parameters: a write code,
 * the motor serial number, a memory Guid and a UserMemory backup. Callers supply callbacks for
 * recovery data, display updates and progress. The service also runs cable tests, BlaKBox
 * diagnostic reads and imports, and PWM data lookups.
 */
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication.Events.Args.FactoryProgrammer;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System;
using System.Collections.Generic;
using System.IO;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{
    public interface IMotorProgramService
    {
        int MotorTypeId { get; set; }
        /// <summary>
        /// Settable callback for progress updates; ProgramAMotor also takes its own progress
        /// callback as a parameter.
        /// </summary>
        Action<ProgrammingMotorProgressUpdatedArgs> NotifyProgress { get; set; }
        ProgramConfigurationModel InitializeConfigurationModel(UserMemory userMemory);
        TProgramConfigurationModel GetProgramConfigurationModel<TProgramConfigurationModel>(MotorProgramInformation program) where TProgramConfigurationModel : ProgramConfigurationModel;
        /// <summary>
        /// Returns the UserMemory it read, whereas the overload below fills a UserMemory supplied
        /// by the caller and returns a Boolean; both report the outcome in readCode.
        /// </summary>
        UserMemory ReadFromMotor(out MotorReadCode readCode, Func<DataRecoveryInfo> recoveryCb = null);
        /// <summary>
        /// The paste methods take only a destination, so the copied program or application they
        /// paste must already be held by the implementation from an earlier step.
        /// </summary>
        bool ProgramPastedToApplication(MotorApplicationInformation distinationApplication);
        bool PasteCopiedProgram(MotorApplicationInformation pastApplication);
        bool PasteCopiedApplication(MotorType motorType, out MotorApplicationInformation pastedApplication);
        /// <summary>
        /// Saves an application
        /// The CreatedBy, DateCreated, ModifiedBy and LastModified must match that of the existing application in the file
        /// </summary>
        /// <param name="applicationData"></param>
        /// <returns></returns>
        bool SaveApplication(ApplicationDataModel applicationData);
        /// <summary>
        /// Save, add and move name the target application, while the Get methods below take a file
        /// path.
        /// </summary>
        bool SaveProgramData(ProgramConfigurationModel programData, string applicationName);
        bool AddProgramData(ProgramConfigurationModel programData, string applicationName);
        bool MoveProgramData(string programName, string sourceApplicationName, string destinationApplicationName);
        /// <summary>
        /// Both mark methods record the user name and the edit time supplied by the caller.
        /// </summary>
        bool MarkApplicationProgramsAsDeleted(string applicationName, string userName, DateTime editedDateTime, List<MotorProgramInformation> programs);
        bool MarkProgramAsDeleted(string programName, string applicationName, string userName, DateTime editedDateTime);
        /// <summary>
        /// Both rename methods return the name actually used through an out parameter; callers
        /// should use that value rather than assume the desired name was free.
        /// </summary>
        bool RenameProgram(string programName, string applicationName, string newDesiredName, out string newProgramName);
        bool RenameApplication(string motorType, string applicationName, string newDesiredName, out string newApplicationName);
        T GetProgramData<T>(string filePath, string programName);
        T GetProgramData<T>(string filePath, string programName, out string schemaVer);
        T GetApplicationData<T>(string filePath) where T : IApplicationDataModel;
        /// <summary>
        /// Reads application and program data from one file in a single call; T1 must be an
        /// application data model.
        /// </summary>
        bool GetProgramWithApplicationData<T1, T2>(string filePath, string programName, out T1 applicationData, out T2 programData) where T1 : IApplicationDataModel;
        void ChangeProgramStatus(MotorProgramInformation program, MotorProgramPublicationStatus newStatus);
        /// <summary>
        /// Each of these three returns a diagnostic collection: one reads, one imports CSV rows
        /// that are already parsed, and one performs a factory reset controlled by an internalUser
        /// flag.
        /// </summary>
        MotorMemoryDiagnosticModelCollection ReadBlaKBoxMotorDiagnostic();
        MotorMemoryDiagnosticModelCollection ImportBlaKBoxMotorDiagnostic(List<BlaKBoxImportFromCSVRowEntity> rows);
        MotorMemoryDiagnosticModelCollection BlaKBoxMotorFactoryReset(Boolean internalUser);
        /// <summary>
        /// present a dialog with a list of CSV files for the userto select the processing the contenct
        /// </summary>
        /// <returns></returns>
        MotorMemoryDiagnosticModelCollection ProcessBlaKBoxCSVData();



        /// <summary>
        /// Fills the caller's UserMemory. By default testModeActive is false and enterRecoveryMode
        /// is true, and motorProductType is null when the caller gives no product type.
        /// </summary>
        bool ReadFromMotor(UserMemory userMemory, out MotorReadCode readCode, bool testModeActive = false, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCB = null, ProductTypes? motorProductType = default(ProductTypes?));
        /// <summary>
        /// NFC counterpart of the overload above, without the test mode and product type
        /// parameters.
        /// </summary>
        bool ReadFromMotorNfc(UserMemory userMemory, out MotorReadCode readCode, bool enterRecoveryMode = true, Func<DataRecoveryInfo> recoveryCB = null);
        /// <summary>
        /// Writes programMemoryData and returns through out parameters an error message, a write
        /// code, the serial number, a memory Guid and a UserMemory backup; allowReprogram is a
        /// nullable Boolean that defaults to false.
        /// </summary>
        bool WriteToMotor(UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo, Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel, out string errorMessage, out MotorWriteCode writeCode, out string motorSerialNumber, out Guid memoryGuid, out UserMemory motorUserMemoryBackup, bool? allowReprogram = false, bool displayWarningHorsepowerVerification = true);
        /// <summary>
        /// Differs from WriteToMotor in four ways. allowReprogram defaults to true instead of
        /// false. It takes a CancellationTokenSource and a critical-operation action. In place of
        /// an error message it returns SerialNumberReader, a function that yields a success flag
        /// and a string when called.
        /// </summary>
        bool WriteToMotorNfc(UserMemory programMemoryData, Func<DataRecoveryInfo> getDataRecoveryInfo, Func<UserMemory, UserMemory> updateDisplay, ProgramConfigurationModel programConfigModel, System.Threading.CancellationTokenSource cancellationTokenSource, Action CriticalOperationStart, out Func<Tuple<Boolean, String>> SerialNumberReader, out MotorWriteCode writeCode, out string motorSerialNumber, out Guid memoryGuid, out UserMemory motorUserMemoryBackup, bool? allowReprogram = true, bool displayWarningHorsepowerVerification = true);
        bool ProgramIsValid(string applicationPathPath, string programName);
        bool ApplicationIsValid(string applicationPathPath);

        /// <summary>
        /// Returns the programs that match the filter's application name, motor type id and
        /// cross-programming types.
        /// </summary>
        List<MotorProgramInformation> FilterPrograms(ProgramFilterModel filter);
        MotorApplicationInformation ReadMotorTypeApplicationInformation(FileInfo applicationFileInfo);
        bool LoadApplication(FileInfo applicationFile, out MotorApplicationInformation application);
        /// <summary>
        /// Programs a motor in one call from a program named within an application file. It uses
        /// the same cancellation, critical-operation action and SerialNumberReader as
        /// WriteToMotorNfc, and T is the program configuration model type to load.
        /// </summary>
        bool ProgramAMotor<T>(string fullAppFilePath, string programName, Boolean? allowReprogram, Func<DataRecoveryInfo> getDataRecoveryInfo, Func<UserMemory, UserMemory> updateDisplay, Action<ProgrammingMotorProgressUpdatedArgs> updateProgrammingProgress, System.Threading.CancellationTokenSource cancellationTokenSource, Action criticalOperationStart, out Func<Tuple<Boolean, String>> SerialNumberReader, out String motorSerialNumber, out Guid motorGuid) where T : ProgramConfigurationModel;

        /// <summary>
        /// Performs a complete audit on the supplied applications and saves the results in the results collection
        /// </summary>
        /// <param name="applicationNames"></param>
        /// <param name="programId"></param>
        /// <param name="auditResults"></param>
        /// <returns></returns>
        bool GetAuditData(List<string> applicationNames, ref Guid programId, List<String> auditResults);

        /// <summary>
        /// Run a cable test and return the success and message to the user
        /// </summary>
        /// <param name="message">Either pass or fail </param>
        /// <returns>Pass or fail</returns>
        bool RunCableTest(out String message);
        /// <summary>
        /// Run an express cable test and return the success and message to the user
        /// </summary>
        /// <param name="message">Either pass or fail </param>
        /// <returns>Pass or fail</returns>
        bool RunExpressCableTest(out String message);

        /// <summary>
        /// Obtains information necessary to retrieve PWM performance tests for the connected motor
        /// If Null, the information is inaccessible
        /// </summary>
        /// <param name="regulationMode"></param>
        /// <param name="outputMode"></param>
        /// <param name="slope"></param>
        /// <param name="intercept"></param>
        /// <returns></returns>
        bool GetPWMRequiredData(out RegulationMode? regulationMode, out OutputMode? outputMode, out Double slope, out Double intercept);

        UserMemory CreateUserMemory(Byte[] memoryData = null);
        /// <summary>
        /// This method is used by the cross programming detection process. Its purpose is to 
        /// attarct the connected motor type. 
        /// the integer parameter contains the connected motor type. 
        /// If the process is succesful, return true. If the connected motor does not match a 
        /// valid value or zero, return false. If the process fails for any reason, return false. 
        /// </summary>
        /// <param name="motorType"></param>
        /// <returns></returns>
        bool DetermineConnectedMotorType(out int motorType);

        /// <summary>
        /// Motor type ids accepted for cross programming, held as ints like MotorTypeId and the
        /// value from DetermineConnectedMotorType.
        /// </summary>
        IList<int> CrossProgrammingTypesSupported { get; set; }

        /// <summary>
        /// Load the correct data into the proper location in the NFC device 
        /// This method will write all the necessary data in the "user" area of the
        /// Mifare device before the users places the NFC device in proximity with 
        /// an antenna. This method assumes that all the necessary data are up to date
        /// in the motor program object
        /// </summary>
        /// <returns>True if data load successful</returns>
        NfcCommManagerCodes LoadDataToNfcDevice(UserMemory userMemory, ProgramConfigurationModel programConfigModel);
        /// <summary>
        /// Shows an error popup for an error code; this overload also passes a log message and
        /// extra text.
        /// </summary>
        void DisplayPopupErrorMessage(ErrorMessageCodes errorCode, string logMessage, string extraInformation);
        void DisplayPopupErrorMessage(ErrorMessageCodes errorCode);
        /// <summary>
        /// Writes the motors memory to a CSV file.
        /// </summary>
        /// <returns>The full file path of the file that contains the output.</returns>
        string OutputMotorMemory();
        List<string> GetAllApplicationNames();
        string GetMotorSerialNumber();
    }
}
