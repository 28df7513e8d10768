namespace DorsaTra.Modules.PWM.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorsaTra.Modules.PWM.Resources.Resource", typeof(Resource).Assembly);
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
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        public static string ApplyButton {
            get {
                return ResourceManager.GetString("ApplyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Air( cfm).
        /// </summary>
        public static string AriflowColumnHeader {
            get {
                return ResourceManager.GetString("AriflowColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ave.
        /// </summary>
        public static string CFMAverage {
            get {
                return ResourceManager.GetString("CFMAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cfm( cfm).
        /// </summary>
        public static string CFMColumnHeader {
            get {
                return ResourceManager.GetString("CFMColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Read.
        /// </summary>
        public static string CFMLastRead {
            get {
                return ResourceManager.GetString("CFMLastRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to airflow( cfm).
        /// </summary>
        public static string CFMLinearAxisTitle {
            get {
                return ResourceManager.GetString("CFMLinearAxisTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string CFMMax {
            get {
                return ResourceManager.GetString("CFMMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cfm( cfm).
        /// </summary>
        public static string CFMTitle {
            get {
                return ResourceManager.GetString("CFMTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to cfm.
        /// </summary>
        public static string CFMUnit {
            get {
                return ResourceManager.GetString("CFMUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chart Export Options.
        /// </summary>
        public static string ChartExportOptionsTitle {
            get {
                return ResourceManager.GetString("ChartExportOptionsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ave(  %).
        /// </summary>
        public static string DutyCycleAverage {
            get {
                return ResourceManager.GetString("DutyCycleAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duty Cycle(  %).
        /// </summary>
        public static string DutyCycleColumnHeader {
            get {
                return ResourceManager.GetString("DutyCycleColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duty Cycle.
        /// </summary>
        public static string DutyCycleLabel {
            get {
                return ResourceManager.GetString("DutyCycleLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Read.
        /// </summary>
        public static string DutyCycleLastRead {
            get {
                return ResourceManager.GetString("DutyCycleLastRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duty Cycle (%).
        /// </summary>
        public static string DutyCycleLinearAxisTitle {
            get {
                return ResourceManager.GetString("DutyCycleLinearAxisTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string DutyCycleMax {
            get {
                return ResourceManager.GetString("DutyCycleMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duty Cycle (%).
        /// </summary>
        public static string DutyCycleTitle {
            get {
                return ResourceManager.GetString("DutyCycleTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to %.
        /// </summary>
        public static string DutyCycleUnit {
            get {
                return ResourceManager.GetString("DutyCycleUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Logging...
        /// </summary>
        public static string FileLoggingMonitorHeader {
            get {
                return ResourceManager.GetString("FileLoggingMonitorHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Type.
        /// </summary>
        public static string GroupHeaderOutputType {
            get {
                return ResourceManager.GetString("GroupHeaderOutputType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WARNING: PWM Motor Control license support is required.
        /// </summary>
        public static string LicenseSupportTitle {
            get {
                return ResourceManager.GetString("LicenseSupportTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark.
        /// </summary>
        public static string MarkColumnHeader {
            get {
                return ResourceManager.GetString("MarkColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM Module.
        /// </summary>
        public static string MODULE_NAME {
            get {
                return ResourceManager.GetString("MODULE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The motor is currently running.
        ///
        ///To initiate PWM testing, stop the currently
        ///running motor first.
        /// </summary>
        public static string Msg_ConnectedMotorBusy {
            get {
                return ResourceManager.GetString("Msg_ConnectedMotorBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM Testing.
        /// </summary>
        public static string Msg_ConnectedMotorBusyTitle {
            get {
                return ResourceManager.GetString("Msg_ConnectedMotorBusyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while commanding the Motor to Duty Cycle.
        ///Please make sure the PC is connected to the motor.
        /// </summary>
        public static string Msg_DutyCycleError {
            get {
                return ResourceManager.GetString("Msg_DutyCycleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while determining the motor&apos;s regulation mode.
        ///</summary>
        public static string Msg_GetRegulationModeError {
            get {
                return ResourceManager.GetString("Msg_GetRegulationModeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while attempting to start logging to file...
        /// </summary>
        public static string Msg_LoggingToFileError {
            get {
                return ResourceManager.GetString("Msg_LoggingToFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connected motor does not support this functionality. Please refer to your motor&apos;s documentation for information about which products support this functionality..
        /// </summary>
        public static string Msg_MotorNotSupported {
            get {
                return ResourceManager.GetString("Msg_MotorNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM Testing.
        /// </summary>
        public static string Msg_MotorNotSupportedTitle {
            get {
                return ResourceManager.GetString("Msg_MotorNotSupportedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No available tests for the configured hardware.
        ///Please make sure the tool has an established connection with the motor, and the PWM license is supported for the connected motor.
        /// </summary>
        public static string Msg_NoAvailableTests {
            get {
                return ResourceManager.GetString("Msg_NoAvailableTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PWM startup test requires that the motor is powered on for the entire duration of the test.
        ///
        ///The PWM Module has detected that the motor has not yet been powered on yet and will contain spurious readings. Please power on the system and restart the PWM tests once it has initialized.
        /// </summary>
        public static string Msg_NoMotorConnected {
            get {
                return ResourceManager.GetString("Msg_NoMotorConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM Testing.
        /// </summary>
        public static string Msg_NoMotorConnectedTitle {
            get {
                return ResourceManager.GetString("Msg_NoMotorConnectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WARNING: The PWM Motor Control license is required to run PWM tests.
        /// </summary>
        public static string Msg_PWMLicenseNotSupported {
            get {
                return ResourceManager.GetString("Msg_PWMLicenseNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while running the PWM commands.
        ///Please make sure the Motor is no longer running, and that the PC is connected to the motor.
        /// </summary>
        public static string Msg_PWMRunCommandError {
            get {
                return ResourceManager.GetString("Msg_PWMRunCommandError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occured while commanding the Motor to report the current speed.
        ///Please make sure the PC is connected to the motor.
        /// </summary>
        public static string Msg_SpeedReadError {
            get {
                return ResourceManager.GetString("Msg_SpeedReadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        public static string PowerOff {
            get {
                return ResourceManager.GetString("PowerOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On.
        /// </summary>
        public static string PowerOn {
            get {
                return ResourceManager.GetString("PowerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting data from the motor.
        ///Please wait for the test to complete...
        /// </summary>
        public static string PowerOnProgressMessage {
            get {
                return ResourceManager.GetString("PowerOnProgressMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM.
        /// </summary>
        public static string PWMHeaderPanel {
            get {
                return ResourceManager.GetString("PWMHeaderPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PWM.
        /// </summary>
        public static string PWMNavigationMenuItem {
            get {
                return ResourceManager.GetString("PWMNavigationMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Legend.
        /// </summary>
        public static string ShowLegendOption {
            get {
                return ResourceManager.GetString("ShowLegendOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ave.
        /// </summary>
        public static string SpeedAverage {
            get {
                return ResourceManager.GetString("SpeedAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed (RPM).
        /// </summary>
        public static string SpeedChartTitle {
            get {
                return ResourceManager.GetString("SpeedChartTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RPM.
        /// </summary>
        public static string SpeedChartUnit {
            get {
                return ResourceManager.GetString("SpeedChartUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed (RPM).
        /// </summary>
        public static string SpeedColumnHeader {
            get {
                return ResourceManager.GetString("SpeedColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Read.
        /// </summary>
        public static string SpeedLastRead {
            get {
                return ResourceManager.GetString("SpeedLastRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed (rpm).
        /// </summary>
        public static string SpeedLinearAxisTitle {
            get {
                return ResourceManager.GetString("SpeedLinearAxisTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string SpeedMax {
            get {
                return ResourceManager.GetString("SpeedMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Time (ms).
        /// </summary>
        public static string TimeColumnHeader {
            get {
                return ResourceManager.GetString("TimeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ave (mNm).
        /// </summary>
        public static string TorqueAverage {
            get {
                return ResourceManager.GetString("TorqueAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Torque (mNm).
        /// </summary>
        public static string TorqueColumnHeader {
            get {
                return ResourceManager.GetString("TorqueColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Read.
        /// </summary>
        public static string TorqueLastRead {
            get {
                return ResourceManager.GetString("TorqueLastRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Torque( mNm).
        /// </summary>
        public static string TorqueLinearAxisTitle {
            get {
                return ResourceManager.GetString("TorqueLinearAxisTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string TorqueMax {
            get {
                return ResourceManager.GetString("TorqueMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Torque( mNM).
        /// </summary>
        public static string TorqueTitle {
            get {
                return ResourceManager.GetString("TorqueTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to mNm.
        /// </summary>
        public static string TorqueUnit {
            get {
                return ResourceManager.GetString("TorqueUnit", resourceCulture);
            }
        }
    }
}
