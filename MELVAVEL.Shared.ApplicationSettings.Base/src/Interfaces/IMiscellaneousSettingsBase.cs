/*
 * Declares general preferences: automatic update checks at launch, NFC proximity notices and batch
 * counting, the NFC motor detection timeout, multiple instances, language, auto-connect on
 * startup, transparent mode, program configuration charts, and the loading and deleting of
 * downloaded logs.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
    using Enums;

    /// <summary>
    /// NfcMotorDetectTimeout is in milliseconds, so 5000 gives the lighter polling period five
    /// seconds before polling turns more thorough. Language is a LanguageEnum, which
    /// Languages.GetCode turns into a culture name, for example es-MX for Spanish. Each member is a
    /// plain get/set pair, so the interface enforces no ranges and a zero or negative timeout is
    /// not rejected here.
    /// </summary>
    public interface IMiscellaneousSettingsBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether we'll check for software updates automatically when the software is launched
        /// </summary>
        bool CheckUpdatesAutomatically { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether notifications of the NFC device's
        /// proximity should be made
        /// </summary>
        bool NotifyOfNfcDeviceProximity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the NFC device batch counter is on or off.
        /// </summary>
        bool NfcDeviceBatchCount { get; set; }

        /// <summary>
        /// Gets or sets the timeout in ms to allow prompting the user for a
        /// motor during a less-intense-NFC-polling-period before
        /// switching to more intense/thorough polling.
        /// </summary>
        int NfcMotorDetectTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is allowed to open
        /// multiple instances of the program (not recommended).
        /// </summary>
        bool AllowMultipleInstances { get; set; }

        /// <summary>
        /// Gets the selected language
        /// </summary>
        LanguageEnum Language { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the communications will be auto-connected on startup
        /// </summary>
        bool AutoConnectOnStartup { get; set; }

        /// <summary>
        /// Gets a value indicating whether "Transparent Mode" is enabled or not.
        /// </summary>
        bool TransparentModeEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user would like to show program configuration charts
        /// </summary>
        bool ShowProgramConfigCharts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user would like to delete Aldaza Logs on download
        /// </summary>
        bool DeleteAldazaLogsOnDownload { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user would like to load Aldaza Logs
        /// </summary>
        bool AllowAldazaFileLoad { get; set; }
    }
}
