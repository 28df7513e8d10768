/*
 * Handles application files: copying one application file under a new name, resolving an
 * application name to its file path, reading data and header information, saving or updating data,
 * and marking programs as deleted.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.DataAcccess
{
    public interface IApplicationRepository
    {
        bool CopyApplicationFile(string copiedApplicationName, string pastApplicationName);
        string GetFullApplicationFilePath(string applicationName);
        /// <summary>
        /// Saves an application
        /// The CreatedBy, DateCreated, ModifiedBy and LastModified must match that of the existing application in the file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="applicationData"></param>
        void SaveApplicationData(string filePath, ApplicationDataModel applicationData);
        T GetApplicationData<T>(string filePath);

        /// <summary>
        /// Takes the same arguments as SaveApplicationData but does not carry its documented rule
        /// that the creation and edit stamps must match.
        /// </summary>
        void UpdateApplicationData(string filePath, ApplicationDataModel applicationData);
        bool MarkApplicationProgramsAsDeleted(string applicationfilePath, string userName, DateTime editedDateTime, List<MotorProgramInformation> programs);
        MotorApplicationInformation ReadApplicationInformation(FileInfo applicationFile);
    }
}
