/*
 * Added (missing; the Bootstrapper builds it with the settings, the logger and the licence
 * provider and registers the instance): uploads a local application file to the Dealer Toolbox
 * file service for the licensed customer. It sends the file through the FileOperations proxy's
 * LoadFile with the same purpose and keys the remote listing (GetFilesByOEMCode) uses, the
 * customer as OEM code, the file name without extension as application name (the listing gives
 * the names back without it) and the file's text as the application.
 */
using System;
using System.IO;
using System.Text;
using DorsaTra.Common;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.WebServicesProxy;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Modules.ApplicationFileUpload.BusinessLogic
{
    public class ApplicationFileUploadService
    {
        private const string PURPOSE = "Toolbox";

        private readonly IApplicationSettingsService _settingsService;
        private readonly IAppLogger _appLogger;
        private readonly ILicenseProvider _licenseProvider;

        public ApplicationFileUploadService(IApplicationSettingsService settingsService, IAppLogger appLogger, ILicenseProvider licenseProvider)
        {
            _settingsService = settingsService;
            _appLogger = appLogger;
            _licenseProvider = licenseProvider;
        }

        /// <summary>
        /// Uploads one file of the distributor application folder; true when the service stored it.
        /// </summary>
        public bool UploadApplicationFile(string applicationFileName)
        {
            var cid = _licenseProvider.CustomerID.ToUpperInvariant();
            var key = Encryption.ComputeHash(PURPOSE + cid, "MD5", Encoding.UTF8.GetBytes(cid));
            var validateKey = Encryption.ComputeHash(PURPOSE, "SHA1", Encoding.UTF8.GetBytes("<VALIDATION_SALT>"));

            var filePath = Path.Combine(_settingsService.FileUploadFileUpload.DistributorApplicationFilePath, Path.GetFileName(applicationFileName));
            var application = File.ReadAllText(filePath);

            var result = new FileOperations().LoadFile(PURPOSE, key, validateKey, cid, Path.GetFileNameWithoutExtension(filePath), application);

            if (result)
            {
                _appLogger.Info(LogTypes.Database, "File Upload", $"The application file '{Path.GetFileName(filePath)}' was uploaded.");
            }
            else
            {
                _appLogger.Error(LogTypes.Database, "File Upload", $"The application file '{Path.GetFileName(filePath)}' was not accepted by the Dealer Toolbox.");
            }

            return result;
        }
    }
}
