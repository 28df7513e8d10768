//------------------------------------------------------------------------------
// Strongly typed access to DorsaTra.Common's shared texts (CommonResource.resx): dialog titles and
// messages, chart and column captions and the audit-output labels the motor modules share.
//------------------------------------------------------------------------------
namespace DorsaTra.Common
{
    using System.Globalization;
    using System.Resources;

    public class CommonResource
    {
        private static ResourceManager resourceMan;

        internal CommonResource()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("DorsaTra.Common.CommonResource", typeof(CommonResource).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks up a localized string similar to Airflow (CFM).
        /// </summary>
        public static string AriflowColumnHeader => ResourceManager.GetString("AriflowColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow Average.
        /// </summary>
        public static string CFMAverage => ResourceManager.GetString("CFMAverage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow Last Read.
        /// </summary>
        public static string CFMLastRead => ResourceManager.GetString("CFMLastRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow (CFM).
        /// </summary>
        public static string CFMLinearAxisTitle => ResourceManager.GetString("CFMLinearAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow Max.
        /// </summary>
        public static string CFMMax => ResourceManager.GetString("CFMMax", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow.
        /// </summary>
        public static string CFMTitle => ResourceManager.GetString("CFMTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to  CFM.
        /// </summary>
        public static string CFMUnit => ResourceManager.GetString("CFMUnit", Culture);

        /// <summary>
        /// Looks up a localized string similar to The motor control is not unlocked for reading through NFC..
        /// </summary>
        public static string ControlNotUnlockedForNfcRead => ResourceManager.GetString("ControlNotUnlockedForNfcRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to m³/h.
        /// </summary>
        public static string CubicMetersPerHourLabel => ResourceManager.GetString("CubicMetersPerHourLabel", Culture);

        /// <summary>
        /// Looks up a localized string similar to html\devUnit\devUnitAndAnalyzer.html.
        /// </summary>
        public static string DevUnitMainHelpPageUrl => ResourceManager.GetString("DevUnitMainHelpPageUrl", Culture);

        /// <summary>
        /// Looks up a localized string similar to Development Unit and Analyzer.
        /// </summary>
        public static string DevUnitModuleName => ResourceManager.GetString("DevUnitModuleName", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle Average.
        /// </summary>
        public static string DutyCycleAverage => ResourceManager.GetString("DutyCycleAverage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle (%).
        /// </summary>
        public static string DutyCycleColumnHeader => ResourceManager.GetString("DutyCycleColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle Last Read.
        /// </summary>
        public static string DutyCycleLastRead => ResourceManager.GetString("DutyCycleLastRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle (%).
        /// </summary>
        public static string DutyCycleLinearAxisTitle => ResourceManager.GetString("DutyCycleLinearAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle Max.
        /// </summary>
        public static string DutyCycleMax => ResourceManager.GetString("DutyCycleMax", Culture);

        /// <summary>
        /// Looks up a localized string similar to Duty Cycle.
        /// </summary>
        public static string DutyCycleTitle => ResourceManager.GetString("DutyCycleTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to  %.
        /// </summary>
        public static string DutyCycleUnit => ResourceManager.GetString("DutyCycleUnit", Culture);

        /// <summary>
        /// Looks up a localized string similar to  %.
        /// </summary>
        public static string DutyCycleUnitDescription => ResourceManager.GetString("DutyCycleUnitDescription", Culture);

        /// <summary>
        /// Looks up a localized string similar to .
        /// </summary>
        public static string FileLoggingMonitorDefaultDirectory => ResourceManager.GetString("FileLoggingMonitorDefaultDirectory", Culture);

        /// <summary>
        /// Looks up a localized string similar to .csv.
        /// </summary>
        public static string FileLoggingMonitorDefaultExtention => ResourceManager.GetString("FileLoggingMonitorDefaultExtention", Culture);

        /// <summary>
        /// Looks up a localized string similar to MonitorLog.
        /// </summary>
        public static string FileLoggingMonitorDefaultFileName => ResourceManager.GetString("FileLoggingMonitorDefaultFileName", Culture);

        /// <summary>
        /// Looks up a localized string similar to CSV files (*.csv)|*.csv|All files (*.*)|*.*.
        /// </summary>
        public static string FileLoggingMonitorFilter => ResourceManager.GetString("FileLoggingMonitorFilter", Culture);

        /// <summary>
        /// Looks up a localized string similar to Monitor Log.
        /// </summary>
        public static string FileLoggingMonitorHeader => ResourceManager.GetString("FileLoggingMonitorHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Program.
        /// </summary>
        public static string LOGGING_MOT_PROG_MODULE_NAME => ResourceManager.GetString("LOGGING_MOT_PROG_MODULE_NAME", Culture);

        /// <summary>
        /// Looks up a localized string similar to Reading from motor....
        /// </summary>
        public static string MSG_READ_FROM_MOTOR => ResourceManager.GetString("MSG_READ_FROM_MOTOR", Culture);

        /// <summary>
        /// Looks up a localized string similar to Mark.
        /// </summary>
        public static string MarkColumnHeader => ResourceManager.GetString("MarkColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Not Read.
        /// </summary>
        public static string MotorNotReadTitle => ResourceManager.GetString("MotorNotReadTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Program.
        /// </summary>
        public static string MotorProgramModuleName => ResourceManager.GetString("MotorProgramModuleName", Culture);

        /// <summary>
        /// Looks up a localized string similar to The A1 value must be between {0} and {1}..
        /// </summary>
        public static string Msg_A1ValuesValidation => ResourceManager.GetString("Msg_A1ValuesValidation", Culture);

        /// <summary>
        /// Looks up a localized string similar to The application data could not be written to the motor..
        /// </summary>
        public static string Msg_ApplicationDataWriteFailure => ResourceManager.GetString("Msg_ApplicationDataWriteFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to The auxiliary output blink multiplier cannot be greater than {0}..
        /// </summary>
        public static string Msg_AuxiliaryOutputBlinkMultiplierMaximum => ResourceManager.GetString("Msg_AuxiliaryOutputBlinkMultiplierMaximum", Culture);

        /// <summary>
        /// Looks up a localized string similar to The auxiliary output blink multiplier cannot be less than {0}..
        /// </summary>
        public static string Msg_AuxiliaryOutputBlinkMultiplierMinimum => ResourceManager.GetString("Msg_AuxiliaryOutputBlinkMultiplierMinimum", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data read back from the motor does not match. Check the cable and try again..
        /// </summary>
        public static string Msg_CableCheckReadBack => ResourceManager.GetString("Msg_CableCheckReadBack", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data written to the motor could not be verified. Check the cable and try again..
        /// </summary>
        public static string Msg_CableCheckVerify => ResourceManager.GetString("Msg_CableCheckVerify", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data could not be written to the motor. Check the cable and try again..
        /// </summary>
        public static string Msg_CableCheckWrite => ResourceManager.GetString("Msg_CableCheckWrite", Culture);

        /// <summary>
        /// Looks up a localized string similar to Checking the motor connection....
        /// </summary>
        public static string Msg_CheckingMotorConnection => ResourceManager.GetString("Msg_CheckingMotorConnection", Culture);

        /// <summary>
        /// Looks up a localized string similar to The connected motor is busy. Try again when the current operation has finished..
        /// </summary>
        public static string Msg_ConnectedMotorBusy => ResourceManager.GetString("Msg_ConnectedMotorBusy", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Busy.
        /// </summary>
        public static string Msg_ConnectedMotorBusyTitle => ResourceManager.GetString("Msg_ConnectedMotorBusyTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Could not read data from the motor..
        /// </summary>
        public static string Msg_CouldNotReadDataFromMotor => ResourceManager.GetString("Msg_CouldNotReadDataFromMotor", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data could not be read from the motor..
        /// </summary>
        public static string Msg_DataReadFailure => ResourceManager.GetString("Msg_DataReadFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data could not be read from the motor, so no output was generated..
        /// </summary>
        public static string Msg_DataReadFailureOutput => ResourceManager.GetString("Msg_DataReadFailureOutput", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data in the motor does not match the data that was written..
        /// </summary>
        public static string Msg_DataVerificationFailure => ResourceManager.GetString("Msg_DataVerificationFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to The data could not be written to the motor..
        /// </summary>
        public static string Msg_DataWriteFailure => ResourceManager.GetString("Msg_DataWriteFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to The Development Unit and Analyzer could not start the test..
        /// </summary>
        public static string Msg_DevUnitAndAnalyzerCouldNotStartTest => ResourceManager.GetString("Msg_DevUnitAndAnalyzerCouldNotStartTest", Culture);

        /// <summary>
        /// Looks up a localized string similar to The Development Unit and Analyzer power is off..
        /// </summary>
        public static string Msg_DevUnitAndAnalyzerPowerIsOff => ResourceManager.GetString("Msg_DevUnitAndAnalyzerPowerIsOff", Culture);

        /// <summary>
        /// Looks up a localized string similar to The Development Unit and Analyzer power is on..
        /// </summary>
        public static string Msg_DevUnitAndAnalyzerPowerIsOn => ResourceManager.GetString("Msg_DevUnitAndAnalyzerPowerIsOn", Culture);

        /// <summary>
        /// Looks up a localized string similar to The duty cycle could not be applied..
        /// </summary>
        public static string Msg_DutyCycleError => ResourceManager.GetString("Msg_DutyCycleError", Culture);

        /// <summary>
        /// Looks up a localized string similar to This motor needs a newer version of the programming tool (version {0} or later)..
        /// </summary>
        public static string Msg_ErrorNewerProgrammingToolRequired => ResourceManager.GetString("Msg_ErrorNewerProgrammingToolRequired", Culture);

        /// <summary>
        /// Looks up a localized string similar to Generating the motor memory output....
        /// </summary>
        public static string Msg_GeneratingMemoryOutput => ResourceManager.GetString("Msg_GeneratingMemoryOutput", Culture);

        /// <summary>
        /// Looks up a localized string similar to The high limit speed must be between {0} and {1}..
        /// </summary>
        public static string Msg_HiLimitSpdValidation => ResourceManager.GetString("Msg_HiLimitSpdValidation", Culture);

        /// <summary>
        /// Looks up a localized string similar to Restrictions of the license file apply..
        /// </summary>
        public static string Msg_LicenseFileRestrictionsApply => ResourceManager.GetString("Msg_LicenseFileRestrictionsApply", Culture);

        /// <summary>
        /// Looks up a localized string similar to Your license does not support variable speed for this motor..
        /// </summary>
        public static string Msg_LicenseVariableSpeedNotSupported => ResourceManager.GetString("Msg_LicenseVariableSpeedNotSupported", Culture);

        /// <summary>
        /// Looks up a localized string similar to Could not log to the file {0}..
        /// </summary>
        public static string Msg_LoggingToFileError => ResourceManager.GetString("Msg_LoggingToFileError", Culture);

        /// <summary>
        /// Looks up a localized string similar to The maximum demand must be greater than the minimum demand..
        /// </summary>
        public static string Msg_MaxDemandMinDemanMinimumValue => ResourceManager.GetString("Msg_MaxDemandMinDemanMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The maximum demand cannot be greater than {0}..
        /// </summary>
        public static string Msg_MaxDemandValue => ResourceManager.GetString("Msg_MaxDemandValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The minimum duty cycle must be greater than the on duty cycle..
        /// </summary>
        public static string Msg_MinDCOnDCMinimumValue => ResourceManager.GetString("Msg_MinDCOnDCMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The minimum demand is below the allowed minimum..
        /// </summary>
        public static string Msg_MinDemanMinimumValue => ResourceManager.GetString("Msg_MinDemanMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The minimum demand must be less than the maximum demand..
        /// </summary>
        public static string Msg_MinDemandMaxDemandMinimumValue => ResourceManager.GetString("Msg_MinDemandMaxDemandMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The minimum duty cycle is below the allowed minimum..
        /// </summary>
        public static string Msg_MinDutyCycleMinimumValue => ResourceManager.GetString("Msg_MinDutyCycleMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The connected motor is not supported..
        /// </summary>
        public static string Msg_MotorNotSupported => ResourceManager.GetString("Msg_MotorNotSupported", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Not Supported.
        /// </summary>
        public static string Msg_MotorNotSupportedTitle => ResourceManager.GetString("Msg_MotorNotSupportedTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to The motor product type could not be read..
        /// </summary>
        public static string Msg_MptCouldNotBeRead => ResourceManager.GetString("Msg_MptCouldNotBeRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to No motor is connected..
        /// </summary>
        public static string Msg_NoMotorConnected => ResourceManager.GetString("Msg_NoMotorConnected", Culture);

        /// <summary>
        /// Looks up a localized string similar to No Motor Connected.
        /// </summary>
        public static string Msg_NoMotorConnectedTitle => ResourceManager.GetString("Msg_NoMotorConnectedTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to The on duty cycle must be less than the maximum duty cycle..
        /// </summary>
        public static string Msg_OnDCMaxDCMaximumValue => ResourceManager.GetString("Msg_OnDCMaxDCMaximumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The maximum duty cycle must be greater than the on duty cycle..
        /// </summary>
        public static string Msg_OnDCMaxDCMinimumValue => ResourceManager.GetString("Msg_OnDCMaxDCMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The on duty cycle must be greater than the minimum duty cycle..
        /// </summary>
        public static string Msg_OnDCMinDCMaximumValue => ResourceManager.GetString("Msg_OnDCMinDCMaximumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The on duty cycle is below the minimum duty cycle..
        /// </summary>
        public static string Msg_OnDCMinDCMinimumValue => ResourceManager.GetString("Msg_OnDCMinDCMinimumValue", Culture);

        /// <summary>
        /// Looks up a localized string similar to The PWM run command failed..
        /// </summary>
        public static string Msg_PWMRunCommandError => ResourceManager.GetString("Msg_PWMRunCommandError", Culture);

        /// <summary>
        /// Looks up a localized string similar to The read was aborted: the motor is not supported..
        /// </summary>
        public static string Msg_ReadAbortedMotorNotSupported => ResourceManager.GetString("Msg_ReadAbortedMotorNotSupported", Culture);

        /// <summary>
        /// Looks up a localized string similar to The read was aborted: reading this motor is not allowed..
        /// </summary>
        public static string Msg_ReadAbortedReadNotAllowed => ResourceManager.GetString("Msg_ReadAbortedReadNotAllowed", Culture);

        /// <summary>
        /// Looks up a localized string similar to Reading from motor....
        /// </summary>
        public static string Msg_ReadFromMotor => ResourceManager.GetString("Msg_ReadFromMotor", Culture);

        /// <summary>
        /// Looks up a localized string similar to Reading from the motor was aborted..
        /// </summary>
        public static string Msg_ReadFromMotorAborted => ResourceManager.GetString("Msg_ReadFromMotorAborted", Culture);

        /// <summary>
        /// Looks up a localized string similar to An error occurred while reading from the motor..
        /// </summary>
        public static string Msg_ReadFromMotorError => ResourceManager.GetString("Msg_ReadFromMotorError", Culture);

        /// <summary>
        /// Looks up a localized string similar to The motor was read successfully..
        /// </summary>
        public static string Msg_ReadFromMotorSuccess => ResourceManager.GetString("Msg_ReadFromMotorSuccess", Culture);

        /// <summary>
        /// Looks up a localized string similar to The speed could not be read..
        /// </summary>
        public static string Msg_SpeedReadError => ResourceManager.GetString("Msg_SpeedReadError", Culture);

        /// <summary>
        /// Looks up a localized string similar to New Application.
        /// </summary>
        public static string NewApplication => ResourceManager.GetString("NewApplication", Culture);

        /// <summary>
        /// Looks up a localized string similar to New Program.
        /// </summary>
        public static string NewProgram => ResourceManager.GetString("NewProgram", Culture);

        /// <summary>
        /// Looks up a localized string similar to Could not detect a motor at the NFC reader..
        /// </summary>
        public static string NfcCouldNotDetectMotorMsg => ResourceManager.GetString("NfcCouldNotDetectMotorMsg", Culture);

        /// <summary>
        /// Looks up a localized string similar to NFC Motor Detection.
        /// </summary>
        public static string NfcMotorDetectionTitle => ResourceManager.GetString("NfcMotorDetectionTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to The motor at the NFC reader is of an unknown type..
        /// </summary>
        public static string NfcUnknownMotorTypeConnectedMsg => ResourceManager.GetString("NfcUnknownMotorTypeConnectedMsg", Culture);

        /// <summary>
        /// Looks up a localized string similar to No module is registered for this motor type..
        /// </summary>
        public static string NoRegisteredModuleMsg => ResourceManager.GetString("NoRegisteredModuleMsg", Culture);

        /// <summary>
        /// Looks up a localized string similar to A parameter in the application file is not recognized and will be ignored..
        /// </summary>
        public static string ParamNotRecognizedInAppFile => ResourceManager.GetString("ParamNotRecognizedInAppFile", Culture);

        /// <summary>
        /// Looks up a localized string similar to Airflow: .
        /// </summary>
        public static string PopulateAuditOutput_Airflow => ResourceManager.GetString("PopulateAuditOutput_Airflow", Culture);

        /// <summary>
        /// Looks up a localized string similar to Demand Unit: .
        /// </summary>
        public static string PopulateAuditOutput_Demand_Unit => ResourceManager.GetString("PopulateAuditOutput_Demand_Unit", Culture);

        /// <summary>
        /// Looks up a localized string similar to Horse Power: .
        /// </summary>
        public static string PopulateAuditOutput_Horse_Power => ResourceManager.GetString("PopulateAuditOutput_Horse_Power", Culture);

        /// <summary>
        /// Looks up a localized string similar to Max Airflow: .
        /// </summary>
        public static string PopulateAuditOutput_MaxAirflow => ResourceManager.GetString("PopulateAuditOutput_MaxAirflow", Culture);

        /// <summary>
        /// Looks up a localized string similar to Operating Mode: .
        /// </summary>
        public static string PopulateAuditOutput_Op_Mode => ResourceManager.GetString("PopulateAuditOutput_Op_Mode", Culture);

        /// <summary>
        /// Looks up a localized string similar to Percentage.
        /// </summary>
        public static string PopulateAuditOutput_Percentage => ResourceManager.GetString("PopulateAuditOutput_Percentage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Rotation: .
        /// </summary>
        public static string PopulateAuditOutput_Rotation => ResourceManager.GetString("PopulateAuditOutput_Rotation", Culture);

        /// <summary>
        /// Looks up a localized string similar to (tab).
        /// </summary>
        public static string PopulateAuditOutput_Separator => ResourceManager.GetString("PopulateAuditOutput_Separator", Culture);

        /// <summary>
        /// Looks up a localized string similar to ----------------------------------------.
        /// </summary>
        public static string PopulateAuditOutput_Separator_Long => ResourceManager.GetString("PopulateAuditOutput_Separator_Long", Culture);

        /// <summary>
        /// Looks up a localized string similar to --------------------.
        /// </summary>
        public static string PopulateAuditOutput_Separator_Med => ResourceManager.GetString("PopulateAuditOutput_Separator_Med", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed.
        /// </summary>
        public static string PopulateAuditOutput_Speed => ResourceManager.GetString("PopulateAuditOutput_Speed", Culture);

        /// <summary>
        /// Looks up a localized string similar to Taps.
        /// </summary>
        public static string PopulateAuditOutput_Taps => ResourceManager.GetString("PopulateAuditOutput_Taps", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque.
        /// </summary>
        public static string PopulateAuditOutput_Torque => ResourceManager.GetString("PopulateAuditOutput_Torque", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque %.
        /// </summary>
        public static string PopulateAuditOutput_torquePercentage => ResourceManager.GetString("PopulateAuditOutput_torquePercentage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed Average.
        /// </summary>
        public static string SpeedAverage => ResourceManager.GetString("SpeedAverage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed.
        /// </summary>
        public static string SpeedChartTitle => ResourceManager.GetString("SpeedChartTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to  RPM.
        /// </summary>
        public static string SpeedChartUnit => ResourceManager.GetString("SpeedChartUnit", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed (RPM).
        /// </summary>
        public static string SpeedColumnHeader => ResourceManager.GetString("SpeedColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed Last Read.
        /// </summary>
        public static string SpeedLastRead => ResourceManager.GetString("SpeedLastRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed (RPM).
        /// </summary>
        public static string SpeedLinearAxisTitle => ResourceManager.GetString("SpeedLinearAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Speed Max.
        /// </summary>
        public static string SpeedMax => ResourceManager.GetString("SpeedMax", Culture);

        /// <summary>
        /// Looks up a localized string similar to Time.
        /// </summary>
        public static string TimeColumnHeader => ResourceManager.GetString("TimeColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Data Verification Failure.
        /// </summary>
        public static string Title_DataVerificationFailure => ResourceManager.GetString("Title_DataVerificationFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to ENR-G-RITER™ Input Error.
        /// </summary>
        public static string Title_EnrGRiterInputError => ResourceManager.GetString("Title_EnrGRiterInputError", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Read Failure.
        /// </summary>
        public static string Title_MotorReadFailure => ResourceManager.GetString("Title_MotorReadFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Recovery Failure.
        /// </summary>
        public static string Title_MotorRecoveryFailure => ResourceManager.GetString("Title_MotorRecoveryFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Type Not Supported.
        /// </summary>
        public static string Title_MotorTypeNotSupported => ResourceManager.GetString("Title_MotorTypeNotSupported", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Write Failure.
        /// </summary>
        public static string Title_MotorWriteFailure => ResourceManager.GetString("Title_MotorWriteFailure", Culture);

        /// <summary>
        /// Looks up a localized string similar to Motor Product Type Not Read.
        /// </summary>
        public static string Title_MptCouldNotBeRead => ResourceManager.GetString("Title_MptCouldNotBeRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to Serial Number.
        /// </summary>
        public static string Title_SerialNumberPrompt => ResourceManager.GetString("Title_SerialNumberPrompt", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque Average.
        /// </summary>
        public static string TorqueAverage => ResourceManager.GetString("TorqueAverage", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque (oz-ft).
        /// </summary>
        public static string TorqueAxisTitle => ResourceManager.GetString("TorqueAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque.
        /// </summary>
        public static string TorqueColumnHeader => ResourceManager.GetString("TorqueColumnHeader", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque Last Read.
        /// </summary>
        public static string TorqueLastRead => ResourceManager.GetString("TorqueLastRead", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque.
        /// </summary>
        public static string TorqueLinearAxisTitle => ResourceManager.GetString("TorqueLinearAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque Max.
        /// </summary>
        public static string TorqueMax => ResourceManager.GetString("TorqueMax", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque (N).
        /// </summary>
        public static string TorqueNewtonsAxisTitle => ResourceManager.GetString("TorqueNewtonsAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque (% of Full Torque).
        /// </summary>
        public static string TorquePercentageAxisTitle => ResourceManager.GetString("TorquePercentageAxisTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to Torque.
        /// </summary>
        public static string TorqueTitle => ResourceManager.GetString("TorqueTitle", Culture);

        /// <summary>
        /// Looks up a localized string similar to  oz-ft.
        /// </summary>
        public static string TorqueUnit => ResourceManager.GetString("TorqueUnit", Culture);

    }
}
