namespace DorsaTra.Modules.ConnectedMotors.Presentation {
    using System;
    
    
    /// <summary>
    ///   Klasa wyszukiwania rezerwowanych łańcuchów znaków itd. dla lokalizacji itd.
    /// </summary>
    // Ta klasa została wygenerowana automatycznie za pomocą narzędzia StronglyTypedResourceBuilder
    // klasa za pośrednictwem narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć element członkowski, edytuj plik .ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie utwórz projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Zwraca buforowane wystąpienie klasy ResourceManager używanej przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorsaTra.Modules.ConnectedMotors.Presentation.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania bieżącą właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków przeszukiwania zasobów, które używają tej silnie typizowanej klasy zasobów.
        /// </summary>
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
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: AUTO DETECT.
        /// </summary>
        public static string AUTO_DETECT {
            get {
                return ResourceManager.GetString("AUTO_DETECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Check Firmware Update.
        /// </summary>
        public static string CheckFirmwareUpdate {
            get {
                return ResourceManager.GetString("CheckFirmwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Due to system support and security reasons only one session can be handled at the same time. 
        ///If you want to connect another session, you will have to close all other sessions..
        /// </summary>
        public static string CONFIGURATION_IN_A_NEW_APPLICATION {
            get {
                return ResourceManager.GetString("CONFIGURATION_IN_A_NEW_APPLICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: DETECT ALDAZA.
        /// </summary>
        public static string DETECT_ALDAZA {
            get {
                return ResourceManager.GetString("DETECT_ALDAZA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: DETECT FEIG.
        /// </summary>
        public static string DETECT_FEIG {
            get {
                return ResourceManager.GetString("DETECT_FEIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Detecting Motor Type.
        /// </summary>
        public static string DetectingMotorTypeTitle {
            get {
                return ResourceManager.GetString("DetectingMotorTypeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Comm. Port.
        /// </summary>
        public static string LABEL_COMM_PORT {
            get {
                return ResourceManager.GetString("LABEL_COMM_PORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Last tried:.
        /// </summary>
        public static string LABEL_CONNECTION_LAST_TRIED {
            get {
                return ResourceManager.GetString("LABEL_CONNECTION_LAST_TRIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Device.
        /// </summary>
        public static string LABEL_ALDAZA_DEVICE {
            get {
                return ResourceManager.GetString("LABEL_ALDAZA_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Device Firmware Version.
        /// </summary>
        public static string LABEL_ALDAZA_FW_VERSION {
            get {
                return ResourceManager.GetString("LABEL_ALDAZA_FW_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Device.
        /// </summary>
        public static string LABEL_FEIG_DEVICE_TITLE {
            get {
                return ResourceManager.GetString("LABEL_FEIG_DEVICE_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Hardware Type.
        /// </summary>
        public static string LABEL_FEIG_HARDWARE_TYPE {
            get {
                return ResourceManager.GetString("LABEL_FEIG_HARDWARE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Reader Firmware Version.
        /// </summary>
        public static string LABEL_FEIG_READER_FIRMWARE {
            get {
                return ResourceManager.GetString("LABEL_FEIG_READER_FIRMWARE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Software Version.
        /// </summary>
        public static string LABEL_FEIG_SOFTWARE_VERSION {
            get {
                return ResourceManager.GetString("LABEL_FEIG_SOFTWARE_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Transponder types.
        /// </summary>
        public static string LABEL_FEIG_TRANSPONDER_TYPES {
            get {
                return ResourceManager.GetString("LABEL_FEIG_TRANSPONDER_TYPES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Product Firmware Version.
        /// </summary>
        public static string LABEL_MOTOR_FW_VERSION {
            get {
                return ResourceManager.GetString("LABEL_MOTOR_FW_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Product Type.
        /// </summary>
        public static string LABEL_MOTOR_PRODUCT_TYPE {
            get {
                return ResourceManager.GetString("LABEL_MOTOR_PRODUCT_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Serial Box Firmware Version.
        /// </summary>
        public static string LABEL_SERIAL_BOX_FW_VERSION {
            get {
                return ResourceManager.GetString("LABEL_SERIAL_BOX_FW_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: App Logging.
        /// </summary>
        public static string LOGGING_MODULE_NAME {
            get {
                return ResourceManager.GetString("LOGGING_MODULE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: The selected product is currently not supported in the toolbox.
        /// </summary>
        public static string MOTOR_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MOTOR_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Could not detect cable resistance value. The motor might be connected incorrectly or is defective..
        /// </summary>
        public static string Msg_CouldNotDetectCable {
            get {
                return ResourceManager.GetString("Msg_CouldNotDetectCable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: FEIG Serial Connection detected. Please plug in a motor nad try to read out..
        /// </summary>
        public static string Msg_FeigDeviceConnected {
            get {
                return ResourceManager.GetString("Msg_FeigDeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Error while trying the read data. The motor might be connected incorrectly or is defective..
        /// </summary>
        public static string MSG_MOTOR_READ_FAILURE {
            get {
                return ResourceManager.GetString("MSG_MOTOR_READ_FAILURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Motor connection detected.
        /// </summary>
        public static string Msg_MotorConnected {
            get {
                return ResourceManager.GetString("Msg_MotorConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Aldaza Serial Connection detected. Please plug in a motor nad try to read out..
        /// </summary>
        public static string Msg_NfcDeviceConnected {
            get {
                return ResourceManager.GetString("Msg_NfcDeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: NFC device could not be found..
        /// </summary>
        public static string Msg_NfcDeviceNotDetected {
            get {
                return ResourceManager.GetString("Msg_NfcDeviceNotDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: No device detected currently. Please plug in a device into one of the available ports or use &quot;AUTO_DETECT&quot; in order to search for a device..
        /// </summary>
        public static string Msg_NoDeviceConnected {
            get {
                return ResourceManager.GetString("Msg_NoDeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Searching for connection....
        /// </summary>
        public static string MSG_PROBING_FOR_CONNECTION {
            get {
                return ResourceManager.GetString("MSG_PROBING_FOR_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Serial Box connected..
        /// </summary>
        public static string Msg_SerialBoxConnected {
            get {
                return ResourceManager.GetString("Msg_SerialBoxConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Error while testing connection to Connected Motors..
        /// </summary>
        public static string Msg_TestConnectionError {
            get {
                return ResourceManager.GetString("Msg_TestConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Unable to detect the connected motor type..
        /// </summary>
        public static string Msg_UnableToDetectMotorType {
            get {
                return ResourceManager.GetString("Msg_UnableToDetectMotorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: My Devices.
        /// </summary>
        public static string MyDeviceHeader {
            get {
                return ResourceManager.GetString("MyDeviceHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: No Device Detected.
        /// </summary>
        public static string NO_DEVICE_DETECTED {
            get {
                return ResourceManager.GetString("NO_DEVICE_DETECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: No port found.
        /// </summary>
        public static string NO_PORT_FOUND {
            get {
                return ResourceManager.GetString("NO_PORT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: -.
        /// </summary>
        public static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: N/R.
        /// </summary>
        public static string NOT_READ {
            get {
                return ResourceManager.GetString("NOT_READ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: PORT SELECTION.
        /// </summary>
        public static string PORT_SELECTION {
            get {
                return ResourceManager.GetString("PORT_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: READ FROM MOTOR.
        /// </summary>
        public static string READ_FROM_MOTOR {
            get {
                return ResourceManager.GetString("READ_FROM_MOTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: TEST CONNECTION.
        /// </summary>
        public static string TEST_CONNECTION {
            get {
                return ResourceManager.GetString("TEST_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Read Error.
        /// </summary>
        public static string TITLE_MOTOR_READ_FAILURE {
            get {
                return ResourceManager.GetString("TITLE_MOTOR_READ_FAILURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do: Write To Motor.
        /// </summary>
        public static string Write_to_Motor {
            get {
                return ResourceManager.GetString("Write_to_Motor", resourceCulture);
            }
        }
    }
}
