// Resource designer class for DorsaTra.Modules.BlakBoxReport.Presentation.Resources (strings its callers read; texts written from their use).
namespace DorsaTra.Modules.BlakBoxReport.Presentation
{
    /// <summary>
    /// Every string property reads its resource under the property's own name through the shared
    /// manager, using the Culture set here.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Cached manager, created on first use by ResourceManager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The base name must equal the embedded resource name in this assembly, or every lookup
        /// fails with MissingManifestResourceException.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.BlakBoxReport.Presentation.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// While Culture is null, GetString uses the current UI culture; setting it changes every
        /// property read after that.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read performs a fresh lookup, and a key missing from the resources returns null
        /// rather than throwing.
        /// </summary>
        public static string BlakBoxReportPanelHeader => ResourceManager.GetString("BlakBoxReportPanelHeader", Culture);
        public static string BlakBoxMenuItemHeader => ResourceManager.GetString("BlakBoxMenuItemHeader", Culture);
        public static string LOGGING_MODULE_NAME => ResourceManager.GetString("LOGGING_MODULE_NAME", Culture);
        public static string ExportOptionsTitle => ResourceManager.GetString("ExportOptionsTitle", Culture);
        public static string ExportOptionsMessage => ResourceManager.GetString("ExportOptionsMessage", Culture);
        public static string BlackBox_EmailSubject => ResourceManager.GetString("BlackBox_EmailSubject", Culture);
        /// <summary>
        /// The Msg_ properties are read the same way; the Body/Header and Body/Title pairs are
        /// separate keys, so each part needs its own entry.
        /// </summary>
        public static string Msg_BlaKBoxFactoryReset => ResourceManager.GetString("Msg_BlaKBoxFactoryReset", Culture);
        public static string Msg_ConfirmResetFactoryBody => ResourceManager.GetString("Msg_ConfirmResetFactoryBody", Culture);
        public static string Msg_ConfirmResetFactoryTitle => ResourceManager.GetString("Msg_ConfirmResetFactoryTitle", Culture);
        public static string Msg_DiagnosticDataReadFailureBody => ResourceManager.GetString("Msg_DiagnosticDataReadFailureBody", Culture);
        public static string Msg_DiagnosticDataReadFailureHeader => ResourceManager.GetString("Msg_DiagnosticDataReadFailureHeader", Culture);
        public static string Msg_DiagnosticDataResetFailureBody => ResourceManager.GetString("Msg_DiagnosticDataResetFailureBody", Culture);
        public static string Msg_DiagnosticDataResetFailureHeader => ResourceManager.GetString("Msg_DiagnosticDataResetFailureHeader", Culture);
        public static string Msg_ExportToCSVSuccess => ResourceManager.GetString("Msg_ExportToCSVSuccess", Culture);
        public static string Msg_FactoryResetAborted => ResourceManager.GetString("Msg_FactoryResetAborted", Culture);
        public static string Msg_FactoryResetFailed => ResourceManager.GetString("Msg_FactoryResetFailed", Culture);
        public static string Msg_FactoryResetSuccess => ResourceManager.GetString("Msg_FactoryResetSuccess", Culture);
        public static string Msg_ImportFromCSVFailed => ResourceManager.GetString("Msg_ImportFromCSVFailed", Culture);
        public static string Msg_ImportFromCSVSuccess => ResourceManager.GetString("Msg_ImportFromCSVSuccess", Culture);
        public static string Msg_PrintReportErrorBody => ResourceManager.GetString("Msg_PrintReportErrorBody", Culture);
        public static string Msg_PrintReportErrorHeader => ResourceManager.GetString("Msg_PrintReportErrorHeader", Culture);
        public static string Msg_ReadBlaKBoxDiagnosticFromMotor => ResourceManager.GetString("Msg_ReadBlaKBoxDiagnosticFromMotor", Culture);
        public static string Msg_ReadFromMotorSuccess => ResourceManager.GetString("Msg_ReadFromMotorSuccess", Culture);
        public static string Msg_UnableToExportToCSV => ResourceManager.GetString("Msg_UnableToExportToCSV", Culture);
        public static string Msg_UnableToReadFromMotor => ResourceManager.GetString("Msg_UnableToReadFromMotor", Culture);
        public static string Msg_UnconfigureBlaKBoxData => ResourceManager.GetString("Msg_UnconfigureBlaKBoxData", Culture);
    }
}
