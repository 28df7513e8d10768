// Test doubles for the services NfcCommManager is built with: the application settings (only the
// comm interface and the proximity setting matter here) and a logger that keeps nothing.
using System;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;

namespace Nfc.Tests
{
    /// <summary>
    /// Settings double that is also its own comm interface: the constructor points CommInterface at
    /// this object, so reading settings.CommInterface.SelectedCommInterfaceType gives the reader
    /// passed in.
    /// </summary>
    internal class TestSettings : IApplicationSettingsServiceBase, ICommInterface
    {
        public TestSettings(CommInterfaceEnum reader)
        {
            SelectedCommInterfaceType = reader;
            // CommInterface and the settings are one object, so a later change to
            // SelectedCommInterfaceType on the settings is seen through CommInterface too.
            CommInterface = this;
            // Only MiscellaneousSettings gets an instance; FilePaths, Printing, SystemSettings and
            // the other sections stay null unless a test assigns them, so code reading them gets
            // null.
            MiscellaneousSettings = new TestMiscellaneousSettings();
        }

        public CommInterfaceEnum SelectedCommInterfaceType { get; set; }
        public bool SilenceSerialBoxOldFirmwareNotification { get; set; }

        public IFilePaths FilePaths { get; set; }
        public IPrinting Printing { get; set; }
        public IMiscellaneousSettingsBase MiscellaneousSettings { get; set; }
        public ILookAndFeel LookAndFeel { get; set; }
        public ISystemSettings SystemSettings { get; set; }
        public ISerialLogger SerialLogger { get; set; }
        public IUserProfile UserProfile { get; set; }
        public ISoftwareUpdater SoftwareUpdater { get; set; }
        /// <summary>
        /// Breadcrumbs has only a getter and no initializer, so it is always null on this double.
        /// </summary>
        public IBreadcrumbs Breadcrumbs { get; }
        public IValuesAndStatistics ValuesAndStatistics { get; set; }
        public IAppearance Appearance { get; set; }
        public ICommInterface CommInterface { get; set; }
        /// <summary>
        /// Empty body: saving the settings writes nothing and leaves every property as it was.
        /// </summary>
        public void SaveApplicationSettings() { }
    }

    /// <summary>
    /// Auto-properties with no initializers, so each starts at its type's default (false, 0, or the
    /// default LanguageEnum value); NotifyOfNfcDeviceProximity is therefore off until a test turns
    /// it on.
    /// </summary>
    internal class TestMiscellaneousSettings : IMiscellaneousSettingsBase
    {
        public bool CheckUpdatesAutomatically { get; set; }
        public bool NotifyOfNfcDeviceProximity { get; set; }
        public bool NfcDeviceBatchCount { get; set; }
        public int NfcMotorDetectTimeout { get; set; }
        public bool AllowMultipleInstances { get; set; }
        public LanguageEnum Language { get; set; }
        public bool AutoConnectOnStartup { get; set; }
        public bool TransparentModeEnabled { get; set; }
        public bool ShowProgramConfigCharts { get; set; }
        public bool DeleteAldazaLogsOnDownload { get; set; }
        public bool AllowAldazaFileLoad { get; set; }
    }

    /// <summary>
    /// Logger double whose methods all have empty bodies, so every message and exception handed to
    /// it is dropped, and a test output shows nothing from the code under test.
    /// </summary>
    internal class TestLogger : IAppLogger
    {
        public void Trace(LogTypes logType, string moduleName, string message, string applicatoinName = "") { }
        public void Debug(LogTypes logType, string moduleName, string message, string applicatoinName = "") { }
        public void Info(LogTypes logType, string moduleName, string message, string applicatoinName = "") { }
        public void Warn(LogTypes logType, string moduleName, string message, string applicatoinName = "") { }
        public void Error(LogTypes logType, string moduleName, string message, Exception exception, string applicationName = "") { }
        public void Error(LogTypes logType, string moduleName, string message, string applicationName = "") { }
        public void Fatal(LogTypes logType, string moduleName, string message, Exception exception, string applicatoinName = "") { }
        public void Log(LogTypes logType, LogLevels logLevel, string moduleName, string message, Exception exception = null, string applicationName = "") { }
    }
}
