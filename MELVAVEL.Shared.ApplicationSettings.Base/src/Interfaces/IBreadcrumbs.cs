using System;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    /// <summary>
    /// Defines the settings that are used to store data we need to remember in order to function due to technical limitations as 'breadcrumbs' for ourselves
    /// </summary>
    public interface IBreadcrumbs
    {
        /// <summary>
        /// Gets or sets the value that keeps track of the last time we checked for a software update
        /// </summary>
        string ToolboxSoftwareUpdateCheckTime { get; set; }

        /// <summary>
        /// Gets the value of when we last checked for file upload synchronization availabilty
        /// </summary>
        DateTime FileUploadSyncCheckTime { get; set; }
    }
}
