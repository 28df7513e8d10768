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

        public static string ToolboxUpdatesRootFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), Constants.TOOLBOX_UPDATES_SUBFOLDER);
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
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Regal-Telderia Corporation", "ENR-G-RITER™", "Logs");
            }
        }

        public static string AdvancedDiagnosticReportsFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Regal-Telderia Corporation", "ENR-G-RITER™", "AdvancedDiagReports");
            }
        }
        public static string FactoryProgrammerCommon
        {
            get
            {
                // Sits next to the toolbox's own subfolder, not inside it.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Regal-Telderia Corporation", "MELVAVEL_NextGenFactoryProgrammer");
            }
        }
        public static string ToolboxCommon
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Regal-Telderia Corporation", "ENR-G-RITER™");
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
