/*
 * Holds file-upload preferences: the distributor applications folder and three enum choices for
 * upload destination, synchronisation mode and frequency, all kept in Settings.Default. The folder
 * getter checks that the stored directory exists. If it does not, the getter replaces the entry
 * with a default, saves and logs, so reading it can write settings. The enum properties are stored
 * as integers and cast both ways, and the setters change memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System.IO;
    using DorsaTra.Utilities.Logging;
    using DorsaTra.Utilities.Logging.Interfaces;
    using Properties;
    using Enums;
    using Microsoft.Practices.ServiceLocation;
    using MVVM.Models;
    using Interfaces;
    #endregion

    /// <summary>
    /// Class containing the properties for dealing with file uploading.
    /// </summary>
    public class FileUpload : ModelBase, IFileUpload
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the file path for distributor applications.
        /// </summary>
        public string DistributorApplicationFilePath
        {
            get
            {
                // If the directory doesn't exist, then restore the default directory.
                if (!Directory.Exists(Settings.Default.DistributorApplicationFilePath))
                {
                    Settings.Default.DistributorApplicationFilePath = "C:\\Users\\Public\\Documents\\Northwind Drive Systems\\ENR-G-RITER™\\Applications";
                    Settings.Default.Save();

                    // The logger is looked up on each fallback instead of being cached; the
                    // null-conditional call skips logging when the locator returns null.
                    ServiceLocator.Current.GetInstance<IAppLogger>()?.Info(LogTypes.Data, "File Paths", 
                                            $"The distributor file path has been set to " +
                                            $"{Settings.Default.DistributorApplicationFilePath} because the " +
                                            $"previous path was invalid.");
                }

                return Settings.Default.DistributorApplicationFilePath;
            }
            set
            {
                // No existence check and no save here; an invalid folder is only corrected on the
                // next read.
                Settings.Default.DistributorApplicationFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets where applications are to be uploaded by default. I.e. to the
        /// database, the local workstation, etc.,
        /// </summary>
        public UploadDestinations UploadDestination
        {
            get
            {
                // The cast does not validate: a stored integer with no matching member, say 7,
                // comes back as (UploadDestinations)7 instead of failing.
                return (UploadDestinations)Settings.Default.UploadDestination;
            }
            set
            {
                // Stored as the member's underlying integer, so renumbering the enum would change
                // what already saved values mean.
                Settings.Default.UploadDestination = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the synchronization mode, i.e. automatic, etc.
        /// </summary>
        public SynchronizationModes SynchronizationMode
        {
            get
            {
                // Same unchecked integer cast as the upload destination.
                return (SynchronizationModes)Settings.Default.SynchronizationMode;
            }
            set
            {
                Settings.Default.SynchronizationMode = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the frequency of synchronization, i.e. daily, weekly, monthly, etc.
        /// </summary>
        public SynchronizationFrequencies SynchronizationFrequency
        {
            get
            {
                // Same unchecked integer cast; the setter below stores the member's number, not
                // its name.
                return (SynchronizationFrequencies)Settings.Default.SynchronizationFrequency;
            }
            set
            {
                Settings.Default.SynchronizationFrequency = (int)value;
            }
        }
        #endregion
    }
}
