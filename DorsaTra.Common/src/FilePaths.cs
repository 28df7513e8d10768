/*
 * Builds the toolbox's folder paths under the shared public documents folder, recomputed on every
 * access. The updates root comes from Constants.TOOLBOX_UPDATES_SUBFOLDER, with Updates and its
 * _archive folder below it. Logs, advanced diagnostic reports and the toolbox common folder spell
 * out the same two subfolders literally, so changing the constant moves only the update paths.
 * Nothing here creates the folders.
 */
using System;
using System.IO;

namespace DorsaTra.Common
{
    public class FilePaths
    {
        /// <summary>
        /// The shared public documents folder, unless DORSATRA_DOCUMENTS names another one. Where the
        /// system has no such folder (Mono answers ""), the user's local application data folder
        /// stands in, so the paths below never become relative to the working directory.
        /// </summary>
        public static string CommonDocumentsFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DORSATRA_DOCUMENTS");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                }
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                }
                return folder;
            }
        }

        public static string ToolboxUpdatesRootFolder
        {
            get
            {
                return Path.Combine(CommonDocumentsFolder, Constants.TOOLBOX_UPDATES_SUBFOLDER.Replace('\\', Path.DirectorySeparatorChar));
            }
        }
        public static string ToolboxUpdatesFolder
        {
            get
            {
                return Path.Combine(ToolboxUpdatesRootFolder, "Updates");
            }
        }
        public static string LogsFolder
        {
            get
            {
                return Path.Combine(CommonDocumentsFolder, "Regal-Telderia Corporation", "ENR-G-RITER™", "Logs");
            }
        }

        public static string AdvancedDiagnosticReportsFolder
        {
            get
            {
                return Path.Combine(CommonDocumentsFolder, "Regal-Telderia Corporation", "ENR-G-RITER™", "AdvancedDiagReports");
            }
        }
        public static string FactoryProgrammerCommon
        {
            get
            {
                // Sits next to the toolbox's own subfolder, not inside it.
                return Path.Combine(CommonDocumentsFolder, "Regal-Telderia Corporation", "MELVAVEL_NextGenFactoryProgrammer");
            }
        }
        public static string ToolboxCommon
        {
            get
            {
                return Path.Combine(CommonDocumentsFolder, "Regal-Telderia Corporation", "ENR-G-RITER™");
            }
        }

        public static string ArchivedInstallersFolder
        {
            get
            {
                return Path.Combine(ToolboxUpdatesFolder, "_archive");
            }
        }
    }
}
