/*
 * Holds the distributor application update options: the distributor application folder, the
 * synchronization mode, the upload destination and the synchronization frequency. The three choice
 * lists are fixed string lists, and the selections are plain strings with no check against those
 * lists. Whether the destination may be chosen is read from the licence provider. A single command
 * opens a folder dialog through the interactivity service, which is fetched on first use, and
 * stores the result in DistributorApplicationFilePath.
 */
using System.Collections.Generic;

using DorsaTra.Shared.Interactivity.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.MVVM.Commands;
using DorsaTra.Shared.MVVM.ViewModels;

using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    /// <summary>
    /// Distributor application update settings.
    /// </summary>
    public class FileUploadViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The parameterless constructor fetches this from the service locator at construction
        /// time. The locator must therefore be able to supply ILicenseProvider when the page is
        /// created.
        /// </summary>
        private ILicenseProvider _licenseProvider;

        private string _distributorApplicationFilePath;

        private string _synchronizationMode;

        /// <summary>
        /// Backs UploadDestination.
        /// </summary>
        private string _updateDestination;

        private string _synchronizationFrequency;

        /// <summary>
        /// Filled on first use by the InteractivityService property, so the lookup happens only
        /// when the folder dialog is first opened.
        /// </summary>
        private IInteractivityService _interactivityService;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadViewModel"/> class
        /// </summary>
        /// <param name="licenseProvider">
        /// The license provider.
        /// </param>
        public FileUploadViewModel(ILicenseProvider licenseProvider)
        {
            this._licenseProvider = licenseProvider;
            this.OpenFolderCommand = new Command(this.OpenDistributorApplicationFolder);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadViewModel"/> class
        /// </summary>
        public FileUploadViewModel()
            : this(ServiceLocator.Current.GetInstance<ILicenseProvider>())
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets a value indicating whether destination selection is allowed.
        /// </summary>
        public bool DestinationSelectionAllowed
        {
            get
            {
                // Read from the licence provider on every access. No change notification is raised
                // here, so the view shows the value current at binding time.
                return this._licenseProvider.IsInternalUse;
            }
        }

        /// <summary>
        /// Gets or sets the file path to the distributor application.
        /// </summary>
        public string DistributorApplicationFilePath
        {
            get
            {
                return this._distributorApplicationFilePath;
            }

            set
            {
                // Returning early on an equal value keeps a repeated assignment from marking the
                // page dirty.
                if (this._distributorApplicationFilePath == value)
                {
                    return;
                }

                // The first assignment onto a null field, as when settings are loaded, leaves
                // IsDirty alone. Any later change marks the page dirty, including a change from an
                // empty string.
                if (this._distributorApplicationFilePath != null)
                {
                    this.IsDirty = true;
                }

                SetProperty(ref this._distributorApplicationFilePath, value);

            }
        }

        /// <summary>
        /// Gets a list of synchronization modes....
        /// </summary>
        public List<string> SynchronizationModes
        {
            get
            {
                // A new list is built on every read, here and in the two choice lists below, so
                // edits made to a returned list are not kept.
                return new List<string> { "Automatic", "Manual" };
            }
        }

        /// <summary>
        /// Gets or sets the synchronization mode....
        /// </summary>
        public string SynchronizationMode
        {
            get
            {
                return this._synchronizationMode;
            }

            // Unlike the file path, the three selections never set IsDirty.
            set
            {
                SetProperty(ref this._synchronizationMode, value);
            }
        }

        /// <summary>
        /// Gets a list of update destinations.
        /// </summary>
        public List<string> UploadDestinations
        {
            get
            {
                return new List<string> { "Production", "Development" };
            }
        }

        /// <summary>
        /// Gets or sets the update destination.
        /// </summary>
        public string UploadDestination
        {
            get
            {
                return this._updateDestination;
            }

            set
            {
                SetProperty(ref this._updateDestination, value);
            }
        }

        /// <summary>
        /// Gets a list of update intervals.
        /// </summary>
        public List<string> SynchronizationFrequencies
        {
            get
            {
                return new List<string> { "Daily", "Weekly", "Monthly" };
            }
        }

        /// <summary>
        /// Gets or sets the update frequency.
        /// </summary>
        public string SynchronizationFrequency
        {
            get
            {
                return this._synchronizationFrequency;
            }

            set
            {
                SetProperty(ref this._synchronizationFrequency, value);
            }
        }

        /// <summary>
        /// Gets or sets the command which opens the distributor application folder.
        /// </summary>
        public Command OpenFolderCommand { get; set; }

        /// <summary>
        /// Gets the interactivity service.
        /// </summary>
        private IInteractivityService InteractivityService => this._interactivityService
                                                                   ?? (this._interactivityService =
                                                                       ServiceLocator.Current
                                                                           .GetInstance<IInteractivityService>());

        #endregion Properties

        #region Methods

        /// <summary>
        /// Opens an open folder dialog with the distributor application folder path.
        /// </summary>
        private void OpenDistributorApplicationFolder()
        {
            string path;
            // The current path sets the dialog's starting folder. A cancelled dialog or an empty
            // result leaves the property unchanged. Otherwise the assignment below goes through
            // the dirty-marking setter.
            if (!this.InteractivityService.OpenFolderDialog(this.DistributorApplicationFilePath, out path)
                || string.IsNullOrEmpty(path))
            {
                return;
            }

            this.DistributorApplicationFilePath = path;
        }

        #endregion Methods
    }
}
