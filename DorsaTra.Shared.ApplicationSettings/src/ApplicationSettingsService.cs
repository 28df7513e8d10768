/*
 * Holds one object for each preference group, all created in the constructor and exposed through
 * their interfaces. On the first start after an upgrade, the constructor first copies the previous
 * version's saved settings forward, clears the upgrade flag, turns the old-firmware notification
 * back on and saves, so this happens once per upgrade. Settings are saved only in that path and in
 * SaveApplicationSettings.
 */
using System.Runtime.CompilerServices;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using DorsaTra.Shared.ApplicationSettings.Interfaces;
using DorsaTra.Shared.ApplicationSettings.Models;

namespace DorsaTra.Shared.ApplicationSettings
{
    public class ApplicationSettingsService : IApplicationSettingsService, IApplicationSettingsServiceBase
    {
        public ApplicationSettingsService()
        {
            if (Properties.Settings.Default.UpdateSettings)
            {
                // Upgrade copies user values from the prior version's configuration; clearing the
                // flag and saving afterwards stops it from running on every start.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateSettings = false;

                // The comm settings object is created here, before the other groups, so that the
                // firmware notification can be reset before the save below.
                if (CommInterface == null)
                {
                    CommInterface = new CommInterface();
                }

                CommInterface.SilenceSerialBoxOldFirmwareNotification = false;
                Properties.Settings.Default.Save();
            }

            SerialLogger = new SerialLogger();
            SoftwareUpdater = new SoftwareUpdater();
            UserProfile = new UserProfile();
            FilePaths = new ToolBoxFilePaths();
            Printing = new Printing();
            FileUploadFileUpload = new FileUpload();
            ValuesAndStatistics = new ValuesAndStatistics();
            Appearance = new Appearance();
            LookAndFeel = new LookAndFeel();
            Breadcrumbs = new Breadcrumbs();
            MiscellaneousSettings = new MiscellaneousSettings();
            SystemSettings = new SystemSettings();

            if (CommInterface == null)
            {
                CommInterface = new CommInterface();
            }
        }

        public ISerialLogger SerialLogger { get; set; }

        public ISoftwareUpdater SoftwareUpdater { get; set; }

        public IUserProfile UserProfile { get; set; }

        public IFilePaths FilePaths { get; set; }

        /// <summary>
        /// The base interface's FilePaths maps onto the same property, so both views share one
        /// object.
        /// </summary>
        IFilePaths IApplicationSettingsServiceBase.FilePaths
        {
            get { return FilePaths; }
            set { FilePaths = value; }
        }

        public IPrinting Printing { get; set; }

        public IFileUpload FileUploadFileUpload { get; set; }

        public IValuesAndStatistics ValuesAndStatistics { get; set; }

        public IAppearance Appearance { get; set; }

        public ILookAndFeel LookAndFeel { get; set; }

        public IMiscellaneousSettingsBase MiscellaneousSettings { get; set; }

        /// <summary>
        /// Breadcrumbs has no setter, so the instance created in the constructor stays for the
        /// object's lifetime.
        /// </summary>
        public IBreadcrumbs Breadcrumbs { get; }

        public ISystemSettings SystemSettings { get; set; }

        public int DevUnitMaxChartWidthInMilliseconds
        {
            get { return Properties.Settings.Default.DevUnitMaxChartWidthInMilliseconds; }
            set { Properties.Settings.Default.DevUnitMaxChartWidthInMilliseconds = value; }
        }

        public ICommInterface CommInterface { get; set; }

        /// <summary>
        /// Writes every pending change in Properties.Settings.Default, including
        /// DevUnitMaxChartWidthInMilliseconds.
        /// </summary>
        public void SaveApplicationSettings()
        {
            Properties.Settings.Default.Save();
        }
    }
}
