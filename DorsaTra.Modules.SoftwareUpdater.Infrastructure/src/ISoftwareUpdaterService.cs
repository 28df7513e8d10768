/*
 * Declares the update operations a toolbox service offers: release checks, version comparison,
 * installer download, change notes and automatic-check timing.
 */
using System.Threading.Tasks;

namespace DorsaTra.Modules.SoftwareUpdater.Infrastructure
{
    public interface ISoftwareUpdaterService
    {
        string ExecutableInstallerFullFilename { get; }

        Task<string> CheckForToolboxSoftwareUpdateAsync();

        /// <summary>
        /// Callers that omit displayUserError pass false.
        /// </summary>
        bool IsNewerSoftware(string newToolboxVersion, bool displayUserError = false);

        Task<bool?> DownloadToolboxInstallerAsync(string newToolboxVersion);

        Task<string> GetListOfChangesAsync();

        Task<bool> CheckToolboxUpdate();

        bool ShouldAutomaticUpdateCheckOccur();
    }
}
