/*
 * Exposes the read-only system locations. The help file comes from Settings.Default; the updates,
 * archived installers and logs folders are the ones DorsaTra.Common.FilePaths builds, and the
 * application data folder is the toolbox's company/product sub-folder (the same one the updates
 * root uses). The chart width is the stored value the settings service exposes with a setter.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System.IO;
    using DorsaTra.Common;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class SystemSettings : ISystemSettings
    {
        public string HelpFilePath => Settings.Default.HelpFilePath;

        public string ApplicationDataFolder => Constants.TOOLBOX_UPDATES_SUBFOLDER.Replace('\\', Path.DirectorySeparatorChar);

        public string UpdatesFolder => FilePaths.ToolboxUpdatesFolder;

        public string LogsFolder => FilePaths.LogsFolder;

        public string ArchivedInstallersFolder => FilePaths.ArchivedInstallersFolder;

        public int DevUnitMaxChartWidthInMilliseconds => Settings.Default.DevUnitMaxChartWidthInMilliseconds;
    }
}
