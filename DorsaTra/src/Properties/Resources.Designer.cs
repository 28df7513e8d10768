namespace DorsaTra.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorsaTra.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutButton {
            get {
                return ResourceManager.GetString("AboutButton", resourceCulture);
            }
        }
        
        public static string AboutViewTitle {
            get {
                return ResourceManager.GetString("AboutViewTitle", resourceCulture);
            }
        }
        
        public static string ACTIVATION_KEY_EMAIL_BODY_PLACEHOLDER {
            get {
                return ResourceManager.GetString("ACTIVATION_KEY_EMAIL_BODY_PLACEHOLDER", resourceCulture);
            }
        }
        
        public static string ACTIVATION_KEY_EMAIL_SUBJECT {
            get {
                return ResourceManager.GetString("ACTIVATION_KEY_EMAIL_SUBJECT", resourceCulture);
            }
        }
        
        public static string AFSessions {
            get {
                return ResourceManager.GetString("AFSessions", resourceCulture);
            }
        }
        
        public static string AirflowDemandUnits {
            get {
                return ResourceManager.GetString("AirflowDemandUnits", resourceCulture);
            }
        }
        
        public static string AllLog {
            get {
                return ResourceManager.GetString("AllLog", resourceCulture);
            }
        }
        
        public static string Appearance {
            get {
                return ResourceManager.GetString("Appearance", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting1 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting1", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting2 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting2", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting3 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting3", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting4 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting4", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting5 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting5", resourceCulture);
            }
        }
        
        public static string AppearanceTabSetting6 {
            get {
                return ResourceManager.GetString("AppearanceTabSetting6", resourceCulture);
            }
        }
        
        public static string ApplicationAndPrograms {
            get {
                return ResourceManager.GetString("ApplicationAndPrograms", resourceCulture);
            }
        }
        
        public static string ApplicationData {
            get {
                return ResourceManager.GetString("ApplicationData", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string ApplicationNotes {
            get {
                return ResourceManager.GetString("ApplicationNotes", resourceCulture);
            }
        }
        
        public static string ApplicationVersionLabel {
            get {
                return ResourceManager.GetString("ApplicationVersionLabel", resourceCulture);
            }
        }
        
        public static string AutoConnectOnStartup {
            get {
                return ResourceManager.GetString("AutoConnectOnStartup", resourceCulture);
            }
        }
        
        public static string BackGroundImage {
            get {
                return ResourceManager.GetString("BackGroundImage", resourceCulture);
            }
        }
        
        public static string BlakBoxData {
            get {
                return ResourceManager.GetString("BlakBoxData", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelActivationKeyDialog {
            get {
                return ResourceManager.GetString("CancelActivationKeyDialog", resourceCulture);
            }
        }
        
        public static string CheckForUpdatesAutomatically {
            get {
                return ResourceManager.GetString("CheckForUpdatesAutomatically", resourceCulture);
            }
        }
        
        public static string ClearButton {
            get {
                return ResourceManager.GetString("ClearButton", resourceCulture);
            }
        }
        
        public static string ClearImage {
            get {
                return ResourceManager.GetString("ClearImage", resourceCulture);
            }
        }
        
        public static string ClearLogo {
            get {
                return ResourceManager.GetString("ClearLogo", resourceCulture);
            }
        }
        
        public static string CloseButton {
            get {
                return ResourceManager.GetString("CloseButton", resourceCulture);
            }
        }
        
        public static string ConfigurationTabHeader {
            get {
                return ResourceManager.GetString("ConfigurationTabHeader", resourceCulture);
            }
        }
        
        public static string ConnectedMotorsPanelTitle {
            get {
                return ResourceManager.GetString("ConnectedMotorsPanelTitle", resourceCulture);
            }
        }
        
        public static string CopyButton {
            get {
                return ResourceManager.GetString("CopyButton", resourceCulture);
            }
        }
        
        public static string CustomerCodeLabel {
            get {
                return ResourceManager.GetString("CustomerCodeLabel", resourceCulture);
            }
        }
        
        public static string CustomerIDLabel {
            get {
                return ResourceManager.GetString("CustomerIDLabel", resourceCulture);
            }
        }
        
        public static string CustomerNameLabel {
            get {
                return ResourceManager.GetString("CustomerNameLabel", resourceCulture);
            }
        }
        
        public static string DateTimeColumnHeader {
            get {
                return ResourceManager.GetString("DateTimeColumnHeader", resourceCulture);
            }
        }
        
        public static string DealerToolbox {
            get {
                return ResourceManager.GetString("DealerToolbox", resourceCulture);
            }
        }
        
        public static string DeleteButton {
            get {
                return ResourceManager.GetString("DeleteButton", resourceCulture);
            }
        }
        
        public static string DistributorProgramsFolder {
            get {
                return ResourceManager.GetString("DistributorProgramsFolder", resourceCulture);
            }
        }
        
        public static string EmailButton {
            get {
                return ResourceManager.GetString("EmailButton", resourceCulture);
            }
        }
        
        public static string ErrorLog {
            get {
                return ResourceManager.GetString("ErrorLog", resourceCulture);
            }
        }
        
        public static string FilePaths {
            get {
                return ResourceManager.GetString("FilePaths", resourceCulture);
            }
        }
        
        public static string FileUpload {
            get {
                return ResourceManager.GetString("FileUpload", resourceCulture);
            }
        }
        
        public static string FilterBy {
            get {
                return ResourceManager.GetString("FilterBy", resourceCulture);
            }
        }
        
        public static string ForInternalUse {
            get {
                return ResourceManager.GetString("ForInternalUse", resourceCulture);
            }
        }
        
        public static string HelpButton {
            get {
                return ResourceManager.GetString("HelpButton", resourceCulture);
            }
        }
        
        public static string HiddenErrorsFormat {
            get {
                return ResourceManager.GetString("HiddenErrorsFormat", resourceCulture);
            }
        }
        
        public static string HiddenInfosFormat {
            get {
                return ResourceManager.GetString("HiddenInfosFormat", resourceCulture);
            }
        }
        
        public static string HiddenWarningsFormat {
            get {
                return ResourceManager.GetString("HiddenWarningsFormat", resourceCulture);
            }
        }
        
        public static string InfoLog {
            get {
                return ResourceManager.GetString("InfoLog", resourceCulture);
            }
        }
        
        public static string LABEL_ACTIVATION_KEY {
            get {
                return ResourceManager.GetString("LABEL_ACTIVATION_KEY", resourceCulture);
            }
        }
        
        public static string LABEL_LICENSE_NUMBER {
            get {
                return ResourceManager.GetString("LABEL_LICENSE_NUMBER", resourceCulture);
            }
        }
        
        public static string LABEL_REQUEST_ACTIVATION_KEY {
            get {
                return ResourceManager.GetString("LABEL_REQUEST_ACTIVATION_KEY", resourceCulture);
            }
        }
        
        public static string LabelData {
            get {
                return ResourceManager.GetString("LabelData", resourceCulture);
            }
        }
        
        public static string labelPrinter {
            get {
                return ResourceManager.GetString("labelPrinter", resourceCulture);
            }
        }
        
        public static string License {
            get {
                return ResourceManager.GetString("License", resourceCulture);
            }
        }
        
        public static string LICENSE_FILE_FILTER {
            get {
                return ResourceManager.GetString("LICENSE_FILE_FILTER", resourceCulture);
            }
        }
        
        public static string LicenseInformationHeader {
            get {
                return ResourceManager.GetString("LicenseInformationHeader", resourceCulture);
            }
        }
        
        public static string LINK_ACTIVATION_KEY_TEXT {
            get {
                return ResourceManager.GetString("LINK_ACTIVATION_KEY_TEXT", resourceCulture);
            }
        }
        
        public static string LOGGING_MODULE_NAME {
            get {
                return ResourceManager.GetString("LOGGING_MODULE_NAME", resourceCulture);
            }
        }
        
        public static string LogoImage {
            get {
                return ResourceManager.GetString("LogoImage", resourceCulture);
            }
        }
        
        public static string LogsEmailSubject {
            get {
                return ResourceManager.GetString("LogsEmailSubject", resourceCulture);
            }
        }
        
        public static string LookAndFeel {
            get {
                return ResourceManager.GetString("LookAndFeel", resourceCulture);
            }
        }
        
        public static string MaximumDefaultTime {
            get {
                return ResourceManager.GetString("MaximumDefaultTime", resourceCulture);
            }
        }
        
        public static string Miscellaneous {
            get {
                return ResourceManager.GetString("Miscellaneous", resourceCulture);
            }
        }
        
        public static string ModuleNameColumnHeader {
            get {
                return ResourceManager.GetString("ModuleNameColumnHeader", resourceCulture);
            }
        }
        
        public static string MSG_ACTIVATION_KEY_NOT_SAVED {
            get {
                return ResourceManager.GetString("MSG_ACTIVATION_KEY_NOT_SAVED", resourceCulture);
            }
        }
        
        public static string MSG_ACTIVATION_KEY_SHORT {
            get {
                return ResourceManager.GetString("MSG_ACTIVATION_KEY_SHORT", resourceCulture);
            }
        }
        
        public static string Msg_ApplicationCloseNotSavedBody {
            get {
                return ResourceManager.GetString("Msg_ApplicationCloseNotSavedBody", resourceCulture);
            }
        }
        
        public static string Msg_ApplicationCloseNotSavedHeader {
            get {
                return ResourceManager.GetString("Msg_ApplicationCloseNotSavedHeader", resourceCulture);
            }
        }
        
        public static string MSG_CREATE_UPDATES_FOLDER_ERROR {
            get {
                return ResourceManager.GetString("MSG_CREATE_UPDATES_FOLDER_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_DOWNLOADING_LATEST_TOOLBOX_SW {
            get {
                return ResourceManager.GetString("MSG_DOWNLOADING_LATEST_TOOLBOX_SW", resourceCulture);
            }
        }
        
        public static string MSG_EMAIL_GENERATION_CANCELLED_PLACEHOLDER {
            get {
                return ResourceManager.GetString("MSG_EMAIL_GENERATION_CANCELLED_PLACEHOLDER", resourceCulture);
            }
        }
        
        public static string MSG_EMAIL_GENERATION_FAILURE_PLACEHOLDER {
            get {
                return ResourceManager.GetString("MSG_EMAIL_GENERATION_FAILURE_PLACEHOLDER", resourceCulture);
            }
        }
        
        public static string MSG_EMAIL_GENERATION_SUCCESS_PLACEHOLDER {
            get {
                return ResourceManager.GetString("MSG_EMAIL_GENERATION_SUCCESS_PLACEHOLDER", resourceCulture);
            }
        }
        
        public static string MSG_GET_ARCHIVED_INSTALLER_DOWNLOAD_PATH_ERROR {
            get {
                return ResourceManager.GetString("MSG_GET_ARCHIVED_INSTALLER_DOWNLOAD_PATH_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_GET_ARCHIVED_INSTALLER_FILE_NAME_ERROR {
            get {
                return ResourceManager.GetString("MSG_GET_ARCHIVED_INSTALLER_FILE_NAME_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_INSTALER_WILL_RUN_AT_SHUTDOWN {
            get {
                return ResourceManager.GetString("MSG_INSTALER_WILL_RUN_AT_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string MSG_INSTALLER_NEEDS_TO_RUN_MANUALLY {
            get {
                return ResourceManager.GetString("MSG_INSTALLER_NEEDS_TO_RUN_MANUALLY", resourceCulture);
            }
        }
        
        public static string MSG_INTERNAL_LICENSE_USER {
            get {
                return ResourceManager.GetString("MSG_INTERNAL_LICENSE_USER", resourceCulture);
            }
        }
        
        public static string MSG_INVALID_ACTIVATION_KEY {
            get {
                return ResourceManager.GetString("MSG_INVALID_ACTIVATION_KEY", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_ACTIVATION_EXPLANATION {
            get {
                return ResourceManager.GetString("MSG_LICENSE_ACTIVATION_EXPLANATION", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_ACTIVATION_EXPLANATION1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_ACTIVATION_EXPLANATION1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_ACTIVATION_HEADER {
            get {
                return ResourceManager.GetString("MSG_LICENSE_ACTIVATION_HEADER", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_ACTIVATION_HEADER1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_ACTIVATION_HEADER1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_EXPIRATION_ALERT {
            get {
                return ResourceManager.GetString("MSG_LICENSE_EXPIRATION_ALERT", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_EXPIRATION_ALERT1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_EXPIRATION_ALERT1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_EXPIRING_TODAY {
            get {
                return ResourceManager.GetString("MSG_LICENSE_EXPIRING_TODAY", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_EXPIRING_TODAY1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_EXPIRING_TODAY1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_LICENSE_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_FILE_NOT_FOUND1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_FILE_NOT_FOUND1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_REACTIVATION_WARNING {
            get {
                return ResourceManager.GetString("MSG_LICENSE_REACTIVATION_WARNING", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_REACTIVATION_WARNING1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_REACTIVATION_WARNING1", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_TYPING_WARNING {
            get {
                return ResourceManager.GetString("MSG_LICENSE_TYPING_WARNING", resourceCulture);
            }
        }
        
        public static string MSG_LICENSE_TYPING_WARNING1 {
            get {
                return ResourceManager.GetString("MSG_LICENSE_TYPING_WARNING1", resourceCulture);
            }
        }
        
        public static string Msg_LicenseChange_Body {
            get {
                return ResourceManager.GetString("Msg_LicenseChange_Body", resourceCulture);
            }
        }
        
        public static string Msg_LicenseChange_Title {
            get {
                return ResourceManager.GetString("Msg_LicenseChange_Title", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_CONTACT {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_CONTACT", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_LICENSE_INVALID {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_LICENSE_INVALID", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_LICENSE_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_LICENSE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_LICENSE_SUMMARY {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_LICENSE_SUMMARY", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_LICENSE_USAGE_EXCEEDED {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_LICENSE_USAGE_EXCEEDED", resourceCulture);
            }
        }
        
        public static string MSG_NAG_WINDOW_OLDER_LICENSE {
            get {
                return ResourceManager.GetString("MSG_NAG_WINDOW_OLDER_LICENSE", resourceCulture);
            }
        }
        
        public static string MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK_TERSE {
            get {
                return ResourceManager.GetString("MSG_PROBLEM_WITH_SOFTWARE_UPDATE_CHECK_TERSE", resourceCulture);
            }
        }
        
        public static string MSG_SW_UPDATE_CHECK_FAILED {
            get {
                return ResourceManager.GetString("MSG_SW_UPDATE_CHECK_FAILED", resourceCulture);
            }
        }
        
        public static string MSG_SW_UPDATE_CHECK_VERSION_ERROR {
            get {
                return ResourceManager.GetString("MSG_SW_UPDATE_CHECK_VERSION_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_SW_UPDATE_DETAILS {
            get {
                return ResourceManager.GetString("MSG_SW_UPDATE_DETAILS", resourceCulture);
            }
        }
        
        public static string MSG_THANK_YOU {
            get {
                return ResourceManager.GetString("MSG_THANK_YOU", resourceCulture);
            }
        }
        
        public static string MSG_TOOLBOX_DOWNLOAD_FAILURE {
            get {
                return ResourceManager.GetString("MSG_TOOLBOX_DOWNLOAD_FAILURE", resourceCulture);
            }
        }
        
        public static string MSG_TOOLBOX_INCORRECT_VERSION {
            get {
                return ResourceManager.GetString("MSG_TOOLBOX_INCORRECT_VERSION", resourceCulture);
            }
        }
        
        public static string MSG_TOOLBOX_UPDATE_DOWNLOADED {
            get {
                return ResourceManager.GetString("MSG_TOOLBOX_UPDATE_DOWNLOADED", resourceCulture);
            }
        }
        
        public static string MSG_TOOLBOX_VERSION_MATCH {
            get {
                return ResourceManager.GetString("MSG_TOOLBOX_VERSION_MATCH", resourceCulture);
            }
        }
        
        public static string Msg_UnhandledException {
            get {
                return ResourceManager.GetString("Msg_UnhandledException", resourceCulture);
            }
        }
        
        public static string MSG_UPDATES_AVAILABLE_DOWNLOAD_DEFERRED {
            get {
                return ResourceManager.GetString("MSG_UPDATES_AVAILABLE_DOWNLOAD_DEFERRED", resourceCulture);
            }
        }
        
        public static string MSG_WAIT_FOR_SW_UPDATE_CHECK {
            get {
                return ResourceManager.GetString("MSG_WAIT_FOR_SW_UPDATE_CHECK", resourceCulture);
            }
        }
        
        public static string MultiSelectionAllowed {
            get {
                return ResourceManager.GetString("MultiSelectionAllowed", resourceCulture);
            }
        }
        
        public static string NDA_Agreement_Duration_In_YearsFooter {
            get {
                return ResourceManager.GetString("NDA_Agreement_Duration_In_YearsFooter", resourceCulture);
            }
        }
        
        public static string NDA_Agreement_Duration_In_YearsHeader {
            get {
                return ResourceManager.GetString("NDA_Agreement_Duration_In_YearsHeader", resourceCulture);
            }
        }
        
        public static string NDA_Agreement_Signed_By {
            get {
                return ResourceManager.GetString("NDA_Agreement_Signed_By", resourceCulture);
            }
        }
        
        public static string NDA_Agreement_Signed_On {
            get {
                return ResourceManager.GetString("NDA_Agreement_Signed_On", resourceCulture);
            }
        }
        
        public static string NewButton {
            get {
                return ResourceManager.GetString("NewButton", resourceCulture);
            }
        }
        
        public static string NonDisclosureAgreementLabel {
            get {
                return ResourceManager.GetString("NonDisclosureAgreementLabel", resourceCulture);
            }
        }
        
        public static string NotApplicableAbbreviation {
            get {
                return ResourceManager.GetString("NotApplicableAbbreviation", resourceCulture);
            }
        }
        
        public static string NotApplicableAbbreviation1 {
            get {
                return ResourceManager.GetString("NotApplicableAbbreviation1", resourceCulture);
            }
        }
        
        public static string OkActivationKeyDialog {
            get {
                return ResourceManager.GetString("OkActivationKeyDialog", resourceCulture);
            }
        }
        
        public static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        public static string OutputMessageColumnHeader {
            get {
                return ResourceManager.GetString("OutputMessageColumnHeader", resourceCulture);
            }
        }
        
        public static string OutputPanelTitle {
            get {
                return ResourceManager.GetString("OutputPanelTitle", resourceCulture);
            }
        }
        
        public static string PartNumber {
            get {
                return ResourceManager.GetString("PartNumber", resourceCulture);
            }
        }
        
        public static string PasteButton {
            get {
                return ResourceManager.GetString("PasteButton", resourceCulture);
            }
        }
        
        public static string PerformanceMonitorStatistics {
            get {
                return ResourceManager.GetString("PerformanceMonitorStatistics", resourceCulture);
            }
        }
        
        public static string PrintableArea {
            get {
                return ResourceManager.GetString("PrintableArea", resourceCulture);
            }
        }
        
        public static string Printing {
            get {
                return ResourceManager.GetString("Printing", resourceCulture);
            }
        }
        
        public static string ProgramConfigurationExpanderHeader {
            get {
                return ResourceManager.GetString("ProgramConfigurationExpanderHeader", resourceCulture);
            }
        }
        
        public static string ProgramData {
            get {
                return ResourceManager.GetString("ProgramData", resourceCulture);
            }
        }
        
        public static string ProgramDataExpanderHeader {
            get {
                return ResourceManager.GetString("ProgramDataExpanderHeader", resourceCulture);
            }
        }
        
        public static string ProgramName {
            get {
                return ResourceManager.GetString("ProgramName", resourceCulture);
            }
        }
        
        public static string ProgramNote {
            get {
                return ResourceManager.GetString("ProgramNote", resourceCulture);
            }
        }
        
        public static string PropertiesBorderLabel {
            get {
                return ResourceManager.GetString("PropertiesBorderLabel", resourceCulture);
            }
        }
        
        public static string PropertiesFillLabel {
            get {
                return ResourceManager.GetString("PropertiesFillLabel", resourceCulture);
            }
        }
        
        public static string PropertiesFontColorLabel {
            get {
                return ResourceManager.GetString("PropertiesFontColorLabel", resourceCulture);
            }
        }
        
        public static string PropertiesFontFamilyLabel {
            get {
                return ResourceManager.GetString("PropertiesFontFamilyLabel", resourceCulture);
            }
        }
        
        public static string PropertiesFontSizeLabel {
            get {
                return ResourceManager.GetString("PropertiesFontSizeLabel", resourceCulture);
            }
        }
        
        public static string PropertiesHeader {
            get {
                return ResourceManager.GetString("PropertiesHeader", resourceCulture);
            }
        }
        
        public static string PropertiesHeightLabel {
            get {
                return ResourceManager.GetString("PropertiesHeightLabel", resourceCulture);
            }
        }
        
        public static string PropertiesOpacityLabel {
            get {
                return ResourceManager.GetString("PropertiesOpacityLabel", resourceCulture);
            }
        }
        
        public static string PropertiesRotationLabel {
            get {
                return ResourceManager.GetString("PropertiesRotationLabel", resourceCulture);
            }
        }
        
        public static string PropertiesSizeRegion {
            get {
                return ResourceManager.GetString("PropertiesSizeRegion", resourceCulture);
            }
        }
        
        public static string PropertiesStyleRegion {
            get {
                return ResourceManager.GetString("PropertiesStyleRegion", resourceCulture);
            }
        }
        
        public static string PropertiesTextLabel {
            get {
                return ResourceManager.GetString("PropertiesTextLabel", resourceCulture);
            }
        }
        
        public static string PropertiesTextRegion {
            get {
                return ResourceManager.GetString("PropertiesTextRegion", resourceCulture);
            }
        }
        
        public static string PropertiesThicknessLabel {
            get {
                return ResourceManager.GetString("PropertiesThicknessLabel", resourceCulture);
            }
        }
        
        public static string PropertiesWidthLabel {
            get {
                return ResourceManager.GetString("PropertiesWidthLabel", resourceCulture);
            }
        }
        
        public static string RAM_EMail {
            get {
                return ResourceManager.GetString("RAM_EMail", resourceCulture);
            }
        }
        
        public static string ReadFrom {
            get {
                return ResourceManager.GetString("ReadFrom", resourceCulture);
            }
        }
        
        public static string RecoveryFile {
            get {
                return ResourceManager.GetString("RecoveryFile", resourceCulture);
            }
        }
        
        public static string RegalPartNumber {
            get {
                return ResourceManager.GetString("RegalPartNumber", resourceCulture);
            }
        }
        
        public static string RememberOpenTabs {
            get {
                return ResourceManager.GetString("RememberOpenTabs", resourceCulture);
            }
        }
        
        public static string RememberTabPositions {
            get {
                return ResourceManager.GetString("RememberTabPositions", resourceCulture);
            }
        }
        
        public static string RequestActivationKey {
            get {
                return ResourceManager.GetString("RequestActivationKey", resourceCulture);
            }
        }
        
        public static string SaveAsButton {
            get {
                return ResourceManager.GetString("SaveAsButton", resourceCulture);
            }
        }
        
        public static string SaveButton {
            get {
                return ResourceManager.GetString("SaveButton", resourceCulture);
            }
        }
        
        public static string ScaledImage300 {
            get {
                return ResourceManager.GetString("ScaledImage300", resourceCulture);
            }
        }
        
        public static string ScaledImage800 {
            get {
                return ResourceManager.GetString("ScaledImage800", resourceCulture);
            }
        }
        
        public static string SearchContent {
            get {
                return ResourceManager.GetString("SearchContent", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string SelectMotorTypes {
            get {
                return ResourceManager.GetString("SelectMotorTypes", resourceCulture);
            }
        }
        
        public static string SelectYourTheme {
            get {
                return ResourceManager.GetString("SelectYourTheme", resourceCulture);
            }
        }
        
        public static string SettingButton {
            get {
                return ResourceManager.GetString("SettingButton", resourceCulture);
            }
        }
        
        public static string SettingsTitle {
            get {
                return ResourceManager.GetString("SettingsTitle", resourceCulture);
            }
        }
        
        public static string SeverityColumnHeader {
            get {
                return ResourceManager.GetString("SeverityColumnHeader", resourceCulture);
            }
        }
        
        public static string ShellTitle {
            get {
                return ResourceManager.GetString("ShellTitle", resourceCulture);
            }
        }
        
        public static string ShowArchivedPrograms {
            get {
                return ResourceManager.GetString("ShowArchivedPrograms", resourceCulture);
            }
        }
        
        public static string SynchronizationFrequency {
            get {
                return ResourceManager.GetString("SynchronizationFrequency", resourceCulture);
            }
        }
        
        public static string SynchronizationMode {
            get {
                return ResourceManager.GetString("SynchronizationMode", resourceCulture);
            }
        }
        
        public static string TimeSlewRangeValidationMessage {
            get {
                return ResourceManager.GetString("TimeSlewRangeValidationMessage", resourceCulture);
            }
        }
        
        public static string TITLE_ALERT_NEWER_TOOLBOX_SW_DETECTED {
            get {
                return ResourceManager.GetString("TITLE_ALERT_NEWER_TOOLBOX_SW_DETECTED", resourceCulture);
            }
        }
        
        public static string TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES {
            get {
                return ResourceManager.GetString("TITLE_COULD_NOT_OBTAIN_TOOLBOX_UPDATES", resourceCulture);
            }
        }
        
        public static string TITLE_EMAIL_GENERATION_CANCELLED {
            get {
                return ResourceManager.GetString("TITLE_EMAIL_GENERATION_CANCELLED", resourceCulture);
            }
        }
        
        public static string TITLE_EMAIL_GENERATION_FAILURE {
            get {
                return ResourceManager.GetString("TITLE_EMAIL_GENERATION_FAILURE", resourceCulture);
            }
        }
        
        public static string TITLE_EMAIL_GENERATION_SUCCESS {
            get {
                return ResourceManager.GetString("TITLE_EMAIL_GENERATION_SUCCESS", resourceCulture);
            }
        }
        
        public static string TITLE_INVALID_ACTIVATION_KEY {
            get {
                return ResourceManager.GetString("TITLE_INVALID_ACTIVATION_KEY", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_ACTIVATION_WINDOW {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_ACTIVATION_WINDOW", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_ACTIVATION_WINDOW1 {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_ACTIVATION_WINDOW1", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_EXPIRATION_ALERT {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_EXPIRATION_ALERT", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_EXPIRATION_ALERT1 {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_EXPIRATION_ALERT1", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_EXPIRATION_WARNING {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_EXPIRATION_WARNING", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_EXPIRATION_WARNING1 {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_EXPIRATION_WARNING1", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string TITLE_LICENSE_FILE_NOT_FOUND1 {
            get {
                return ResourceManager.GetString("TITLE_LICENSE_FILE_NOT_FOUND1", resourceCulture);
            }
        }
        
        public static string TITLE_NAG_WINDOW {
            get {
                return ResourceManager.GetString("TITLE_NAG_WINDOW", resourceCulture);
            }
        }
        
        public static string TITLE_NO_UPDATES_AVAILABLE {
            get {
                return ResourceManager.GetString("TITLE_NO_UPDATES_AVAILABLE", resourceCulture);
            }
        }
        
        public static string TITLE_TOOLBOX_ACTIVATION {
            get {
                return ResourceManager.GetString("TITLE_TOOLBOX_ACTIVATION", resourceCulture);
            }
        }
        
        public static string TITLE_TOOLBOX_DOWNLOAD_FAILURE {
            get {
                return ResourceManager.GetString("TITLE_TOOLBOX_DOWNLOAD_FAILURE", resourceCulture);
            }
        }
        
        public static string TITLE_TOOLBOX_UPDATE_DOWNLOADED {
            get {
                return ResourceManager.GetString("TITLE_TOOLBOX_UPDATE_DOWNLOADED", resourceCulture);
            }
        }
        
        public static string TITLE_TOOLBOX_UPDATES_AVAILABLE {
            get {
                return ResourceManager.GetString("TITLE_TOOLBOX_UPDATES_AVAILABLE", resourceCulture);
            }
        }
        
        public static string TITLE_UPDATES_NOTIFICATION {
            get {
                return ResourceManager.GetString("TITLE_UPDATES_NOTIFICATION", resourceCulture);
            }
        }
        
        public static string ToolsPanelTitle {
            get {
                return ResourceManager.GetString("ToolsPanelTitle", resourceCulture);
            }
        }
        
        public static string TorqueControllerTime {
            get {
                return ResourceManager.GetString("TorqueControllerTime", resourceCulture);
            }
        }
        
        public static string TorqueDemandUnits {
            get {
                return ResourceManager.GetString("TorqueDemandUnits", resourceCulture);
            }
        }
        
        public static string UploadDestination {
            get {
                return ResourceManager.GetString("UploadDestination", resourceCulture);
            }
        }
        
        public static string UserProfile {
            get {
                return ResourceManager.GetString("UserProfile", resourceCulture);
            }
        }
        
        public static string UserProfileSelection {
            get {
                return ResourceManager.GetString("UserProfileSelection", resourceCulture);
            }
        }
        
        public static string UtilitiesPanelTitle {
            get {
                return ResourceManager.GetString("UtilitiesPanelTitle", resourceCulture);
            }
        }
        
        public static string ValuesAndStatistics {
            get {
                return ResourceManager.GetString("ValuesAndStatistics", resourceCulture);
            }
        }
        
        public static string ViewsList {
            get {
                return ResourceManager.GetString("ViewsList", resourceCulture);
            }
        }
        
        public static string VisibleErrorsFormat {
            get {
                return ResourceManager.GetString("VisibleErrorsFormat", resourceCulture);
            }
        }
        
        public static string VisibleInfosFormat {
            get {
                return ResourceManager.GetString("VisibleInfosFormat", resourceCulture);
            }
        }
        
        public static string VisibleWarningsFormat {
            get {
                return ResourceManager.GetString("VisibleWarningsFormat", resourceCulture);
            }
        }
        
        public static string WarningLog {
            get {
                return ResourceManager.GetString("WarningLog", resourceCulture);
            }
        }
        
        public static string WriteTo {
            get {
                return ResourceManager.GetString("WriteTo", resourceCulture);
            }
        }
        
        public static string Year_NDA_Agreement_Expires {
            get {
                return ResourceManager.GetString("Year_NDA_Agreement_Expires", resourceCulture);
            }
        }
    }
}
