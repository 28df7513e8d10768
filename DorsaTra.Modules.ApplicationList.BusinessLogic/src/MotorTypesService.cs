/*
 * Loads every application file of the application folder (".MELVAVEL_Application" and
 * ".X13_Application", sub-folders too when the file-path settings say so) through the motor type
 * repository and keeps the applications by motor type, so the application list can rebuild each
 * registered motor type's branch without reading the files again. Files the repository cannot read
 * are reported by name and skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.ApplicationList.Infrastructure.Abstract;
using DorsaTra.Modules.ApplicationList.Infrastructure.Exceptions;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.ApplicationList.Infrastructure.Interfaces.DataAccess;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace DorsaTra.Modules.ApplicationList.BusinessLogic
{
    /// <summary>
    /// Holds a cache of applications keyed by motor type id, filled by LoadAllApplications and read
    /// by GetPreservedApplications.
    /// </summary>
    public class MotorTypesService : DisposableBase, IMotorTypesService
    {
        private readonly IMotorTypeRepository _motorTypeRepository;
        private readonly IApplicationSettingsServiceBase _applicationSettingsService;
        /// <summary>
        /// Each list keeps applications in the order their files were read.
        /// </summary>
        private readonly Dictionary<int, List<MotorApplicationInformation>> _loadedApplications = new Dictionary<int, List<MotorApplicationInformation>>();

        public MotorTypesService(IMotorTypeRepository motorTypeRepository, IApplicationSettingsServiceBase applicationSettingsService)
        {
            _motorTypeRepository = motorTypeRepository;
            _applicationSettingsService = applicationSettingsService;
        }

        /// <summary>
        /// Returns a new list, but its items are the cached objects themselves.
        /// </summary>
        public List<MotorApplicationInformation> GetPreservedApplications(MotorType motor)
        {
            // A null motor, or a motor type with no loaded files, gives an empty list.
            if (motor == null || !_loadedApplications.TryGetValue(motor.TypeIdentifier, out var applications))
            {
                return new List<MotorApplicationInformation>();
            }

            // Sets MotorType on the cached entries before copying, so later calls see the same
            // assignment.
            applications.ForEach(application => application.MotorType = motor);
            return applications.ToList();
        }

        /// <summary>
        /// Adds to the existing cache; loading again without ClearLoadedApplications adds a second
        /// entry for each file.
        /// </summary>
        public void LoadAllApplications(out List<string> corruptedApplicationFiles)
        {
            // Always assigned, and empty when every file was read.
            corruptedApplicationFiles = new List<string>();
            foreach (var applicationFile in GetApplicationsFiles())
            {
                try
                {
                    var application = _motorTypeRepository.ReadApplicationInformation(applicationFile);
                    // A null result is skipped and is not reported as corrupted.
                    if (application == null)
                    {
                        continue;
                    }

                    // The first application of a motor type id creates that id's list.
                    if (!_loadedApplications.TryGetValue(application.MotorTypeId, out var applications))
                    {
                        _loadedApplications[application.MotorTypeId] = applications = new List<MotorApplicationInformation>();
                    }
                    applications.Add(application);
                }
                catch (ApplicationListException)
                {
                    // Only ApplicationListException marks a file as corrupted; other exceptions
                    // leave the loop. FileInfo.Name has no folder, so same-named files in
                    // different sub-folders are reported alike.
                    corruptedApplicationFiles.Add(applicationFile.Name);
                }
            }
        }

        public IList<FileInfo> GetApplicationsFiles()
        {
            // The settings are read on every call, so a changed ApplicationPath takes effect on
            // the next load.
            var folder = new DirectoryInfo(_applicationSettingsService.FilePaths.ApplicationPath);
            // A missing folder gives an empty list and no error.
            if (!folder.Exists)
            {
                return new List<FileInfo>();
            }

            var searchOption = _applicationSettingsService.FilePaths.IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // MELVAVEL files come first, then X13 files.
            return folder.GetFiles("*.MELVAVEL_Application", searchOption)
                .Concat(folder.GetFiles("*.X13_Application", searchOption))
                .ToList();
        }

        public void ClearLoadedApplications()
        {
            _loadedApplications.Clear();
        }
    }
}
