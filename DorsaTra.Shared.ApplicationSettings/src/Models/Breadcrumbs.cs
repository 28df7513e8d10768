/*
 * Holds the values the program remembers for itself between runs: the time of the last software
 * update check (as text) and of the last file upload synchronisation check, both kept in
 * Settings.Default. The setters change memory only; the updater saves after setting its value.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class Breadcrumbs : IBreadcrumbs
    {
        #region Public Properties
        public string ToolboxSoftwareUpdateCheckTime
        {
            get { return Settings.Default.ToolboxSoftwareUpdateCheckTime; }
            set { Settings.Default.ToolboxSoftwareUpdateCheckTime = value; }
        }

        public DateTime FileUploadSyncCheckTime
        {
            get { return Settings.Default.FileUploadSyncCheckTime; }
            set { Settings.Default.FileUploadSyncCheckTime = value; }
        }
        #endregion
    }
}
