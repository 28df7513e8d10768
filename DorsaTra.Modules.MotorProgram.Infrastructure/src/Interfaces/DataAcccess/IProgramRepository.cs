/*
 * Handles programs stored inside application files, each addressed by a file path plus a program
 * name. It covers copy, save, add, move, rename, mark as deleted, read and status updates.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess
{
    public interface IProgramRepository
    {
        MotorProgramInformation CopyProgram(MotorProgramInformation copiedProgram, string copiedProgramApplicationName, string pastApplicationName, string pastProgramName);
        void SaveProgram(string filePath, ProgramConfigurationModel programData);
        void AddProgram(string filePath, ProgramConfigurationModel programData);
        void MoveProgram(string sourcefilePath, string destinationfilePath, string programNames);
        bool MarkProgramAsDeleted(string applicationfilePath, string programName, string userName, System.DateTime editedDateTime);
        /// <summary>
        /// The name actually used comes back in newProgramName, and callers should use it instead
        /// of newDesiredName.
        /// </summary>
        void RenameProgram(string sourcefilePath, string programName, string applicationName, string newDesiredName, out string newProgramName);
        void RenameApplication(string sourcefilePath, string newfilePath);

        T GetProgram<T>(string filePath, string programName, out string fileSchema);
        T GetProgram<T>(string filePath, string programName);
        /// <summary>
        /// Reads application and program data together and reports through isEncrypted whether the
        /// file was encrypted.
        /// </summary>
        bool GetProgramWithApplicationData<T, P>(string filePath, string programName, out T applicationData, out P programData, out bool isEncrypted) where T : IApplicationDataModel;

        /// <summary>
        /// Takes the new status as a string, while IMotorProgramService.ChangeProgramStatus takes
        /// the enum.
        /// </summary>
        void UpdateProgramStatus(string filePath, string programName, string newStatus);
    }
}
