/*
 * Gives managed code the FEUSB.dll driver as P/Invoke declarations, along with the scan options,
 * search masks, parameter names and error codes those calls use. The static constructor turns the
 * parameter names into byte arrays, so they can go straight to the native parameter getters and
 * setters. Scan calls fill a driver-side scan list that is read by index. Device handles then go
 * to the parameter, transfer, presence and close calls.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace MELVAVEL.Shared.Communication.Nfc.Feig.Implementation
{
    /// <summary>
    /// Keeps no state beyond the five identifier arrays, so it only maps names to the driver's
    /// values and entry points. The iScanOpt values are a base option in the low bits (1, 2, 3 or
    /// 15) plus two higher flags, 65536 and 131072. So FEUSB_SCAN_FIRST | FEUSB_SCAN_SEARCH gives
    /// 65537 and the base option stays readable. The search mask values 1, 2 and 4 are separate
    /// bits, so a mask of 5 selects family name and device ID together.
    /// </summary>
    internal static class FeUsbNativeMethods
    {
        #region Constants

        /// <summary>
        /// FEUSB_Receive()/FEUSB_Transceive()/FEUSB_Transmit Parameter (T_FeedbackValue.ID)
        /// Unique device ID (Returns string (Max length = 129 Byte); (uppercase; Example: "0000062B3B11")
        /// </summary>
        internal static byte[] FEUSB_DEVICEHND_IDENTIFIER;

        /// <summary>
        /// FEUSB_Receive()/FEUSB_Transceive()/FEUSB_Transmit Parameter (T_FeedbackValue.ID)
        /// Returns product family HW name (Returns string (Max length = 129 Byte); Example (OBIDisc-USB: not provided by RFID Driver)
        /// </summary>
        internal static byte[] FEUSB_FAMILYNAME_IDENTIFIER;

        /// <summary>
        /// FEUSB_Receive()/FEUSB_Transceive()/FEUSB_Transmit Parameter (T_FeedbackValue.ID)
        ///  Returns FEIG HW name (Returns string (Max length = 129 Byte); Example "FEUSB-E")
        /// </summary>
        internal static byte[] FEUSB_DEVICENAME_IDENTIFIER;

        /// <summary>
        /// FEUSB_Receive()/FEUSB_Transceive()/FEUSB_Transmit Parameter (T_FeedbackValue.ID)
        ///  Reserved 
        /// </summary>
        internal static byte[] FEUSB_PRESENT_IDENTIFIER;

        /// <summary>
        /// FEUSB_Receive()/FEUSB_Transceive()/FEUSB_Transmit Parameter (T_FeedbackValue.ID)
        ///  Returns unique FEIG HW name: <br />
        ///  FEIG HW name: Example: "FEUSB-E #12345"; "FEUSB-E #1B53".<br /> 
        ///  If no number is provided the providing company number can be read
        ///  Example: "FEUSB-E #FEC1" -> Feig-Company-ID:'FEC1'
        /// </summary>
        internal static byte[] FEUSB_DEVICE_ID_IDENTIFIER;

        /// <summary>
        /// Use FEUSB-Thread-ID as argument
        /// </summary>
        internal const int FEUSB_THREAD_ID = 1;

        /// <summary>
        /// Use FEUSB-Window-HWND as argument
        /// </summary>
        internal const int FEUSB_WND_HWND = 2;

        /// <summary>
        /// Use FEUSB-Callback as argument (Callback-Function: stdcall)
        /// </summary>
        internal const int FEUSB_CALLBACK = 3;

        /// <summary>
        /// Connect
        /// </summary>
        internal const int FEUSB_DEV_CONNECT_EVENT = 1;

        /// <summary>
        /// Disconnect
        /// </summary>
        internal const int FEUSB_DEV_DISCONNECT_EVENT = 2;

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (iScanOpt)
        /// First call, start scanning for new devices; Stores devices into the scanlist
        /// </summary>
        internal const int FEUSB_SCAN_FIRST = 1;

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (iScanOpt)
        /// Next call, continue scanning for new devices
        /// </summary>
        internal const int FEUSB_SCAN_NEXT = 2; 

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (iScanOpt)
        /// Returns devices never seen before
        /// </summary>
        internal const int FEUSB_SCAN_NEW = 3; 

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (iScanOpt)
        /// Returns all OBID class devices 
        /// </summary>
        internal const int FEUSB_SCAN_ALL = 15;

        /// <summary>
        /// Use following values with 'iScanOpt', additionaly to the previous one:
        /// FEUSB_SCAN_SEARCH or FEUSB_SCAN_PACK
        /// FEUSB_SCAN_SEARCH: Search for a specific device
        /// </summary>
        internal const int FEUSB_SCAN_SEARCH = 65536; 

        /// <summary>
        /// Use following values with 'iScanOpt', additionaly to the previous one:
        /// FEUSB_SCAN_SEARCH or FEUSB_SCAN_PACK<br />
        /// FEUSB_SCAN_PACK: Extended FeedbackString pack
        /// </summary>
        internal const int FEUSB_SCAN_PACK = 131072;

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (SearchOpt.Mask)
        /// Search for FamilyName
        /// </summary>
        internal const int FEUSB_SEARCH_FAMILY = 1;

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (SearchOpt.Mask)
        /// Search for Product (Device-Name)
        /// </summary>
        internal const int FEUSB_SEARCH_PRODUCT = 2; 

        /// <summary>
        /// FEUSB_ScanAndOpen Parameter (SearchOpt.Mask)
        /// Search for DeviceID
        /// </summary>
        internal const int FEUSB_SEARCH_DEVICEID = 4; 

        /// <summary>
        /// FEUSB_Transceive Parameter (iDir)
        /// Data to reader
        /// </summary>
        internal const int FEUSB_DIR_IN = 1;

        /// <summary>
        /// FEUSB_Transceive Parameter (iDir)
        /// Data from reader
        /// </summary>
        internal const int FEUSB_DIR_OUT = 2;

        /// <summary>
        /// FEUSB_Connect Parameter (cInterface[STD_INTERFACE_LEN])
        /// Standard protocol for FEIG ID TTL reader class
        /// </summary>
        internal const string FEUSB_INTERFACE_OBID_RCI = "OBID-RCI";

        /// <summary>
        /// FEUSB_Connect Parameter (cInterface[STD_INTERFACE_LEN])
        /// USB-RCI protocol
        /// </summary>
        internal const string FEUSB_INTERFACE_OBID_RCI_V2 = "OBID-RCI2";

        // Error codes:        
        internal const int FEUSB_ERR_EMPTY_DEVICELIST = -1100;
        /// <summary>
        /// The error codes are negative and fall into blocks of ten: device and scan lists and
        /// memory from -1100, device search from -1110, handles from -1120, transfers from -1130,
        /// scan-list membership from -1140, parameters and options from -1150, descriptor lengths
        /// and reads from -1160, and descriptor limits from -1170.
        /// </summary>
        internal const int FEUSB_ERR_EMPTY_SCANLIST = -1101;
        internal const int FEUSB_ERR_POINTER_IS_NULL = -1102;
        internal const int FEUSB_ERR_NO_MORE_MEM = -1103;
        internal const int FEUSB_ERR_SET_CONFIGURATION = -1104;
        internal const int FEUSB_ERR_KERNEL = -1105;
        internal const int FEUSB_ERR_UNSUPPORTED_OPTION = -1106;
        internal const int FEUSB_ERR_UNSUPPORTED_METHOD = -1107;
        internal const int FEUSB_ERR_NO_FEIG_DEVICE = -1110;
        internal const int FEUSB_ERR_SEARCH_MISMATCH = -1111;
        internal const int FEUSB_ERR_NO_DEVICE_FOUND = -1112;
        internal const int FEUSB_ERR_DEVICE_IS_SCANNED = -1113;
        internal const int FEUSB_ERR_SCANLIST_OVERFLOW = -1114;
        internal const int FEUSB_ERR_UNKNOWN_HND = -1120;
        internal const int FEUSB_ERR_HND_IS_NULL = -1121;
        internal const int FEUSB_ERR_HND_IS_NEGATIVE = -1122;
        internal const int FEUSB_ERR_NO_HND_FOUND = -1123;
        internal const int FEUSB_ERR_TIMEOUT = -1130;
        internal const int FEUSB_ERR_NO_SENDDATA = -1131;
        internal const int FEUSB_ERR_UNKNOWN_INTERFACE = -1132;
        internal const int FEUSB_ERR_UNKNOWN_DIRECTION = -1133;
        internal const int FEUSB_ERR_RECBUF_TOO_SMALL = -1134;
        internal const int FEUSB_ERR_SENDDATA_LEN = -1135;
        internal const int FEUSB_ERR_UNKNOWN_DESCRIPTOR_TYPE = -1136;
        internal const int FEUSB_ERR_DEVICE_NOT_PRESENT = -1137;
        internal const int FEUSB_ERR_DEVICE_NOT_SCANNED = -1140;
        internal const int FEUSB_ERR_DEVHND_NOT_IN_SCANLIST = -1141;
        internal const int FEUSB_ERR_DRIVERLIST = -1142;
        internal const int FEUSB_ERR_UNKNOWN_PARAMETER = -1150;
        internal const int FEUSB_ERR_PARAMETER_OUT_OF_RANGE = -1151;
        internal const int FEUSB_ERR_ODD_PARAMETERSTRING = -1152;
        internal const int FEUSB_ERR_INDEX_OUT_OF_RANGE = -1153;
        internal const int FEUSB_ERR_UNKNOWN_SCANOPTION = -1154;
        internal const int FEUSB_ERR_UNKNOWN_ERRORCODE = -1155;
        internal const int FEUSB_ERR_DEV_DESC_LENGTH = -1160;
        internal const int FEUSB_ERR_CFG_DESC_LENGTH = -1161;
        internal const int FEUSB_ERR_INTF_DESC_LENGTH = -1162;
        internal const int FEUSB_ERR_ENDP_DESC_LENGTH = -1163;
        internal const int FEUSB_ERR_HID_DESC_LENGTH = -1164;
        internal const int FEUSB_ERR_STRG_DESC_LENGTH = -1165;
        internal const int FEUSB_ERR_READ_DEV_DESCRIPTOR = -1166;
        internal const int FEUSB_ERR_READ_CFG_DESCRIPTOR = -1167;
        internal const int FEUSB_ERR_READ_STRG_DESCRIPTOR = -1168;
        internal const int FEUSB_ERR_MAX_INTERFACES = -1170;
        internal const int FEUSB_ERR_MAX_ENDPOINTS = -1171;
        internal const int FEUSB_ERR_MAX_STRINGS = -1172;

        #endregion

        #region Static constructor

        /// <summary>
        /// Runs once, before any member of the class is first used, so the identifier arrays are
        /// filled before any call can receive them. The names are ASCII, so UTF-8 gives one byte
        /// per character, and each name ends with a zero byte; for example "DeviceHnd" becomes 10 bytes.
        /// </summary>
        static FeUsbNativeMethods() {
            FEUSB_DEVICEHND_IDENTIFIER = Encoding.UTF8.GetBytes("DeviceHnd\0");
            FEUSB_FAMILYNAME_IDENTIFIER = Encoding.UTF8.GetBytes("FamilyName\0");
            FEUSB_DEVICENAME_IDENTIFIER = Encoding.UTF8.GetBytes("DeviceName\0");
            FEUSB_PRESENT_IDENTIFIER = Encoding.UTF8.GetBytes("Present\0");
            FEUSB_DEVICE_ID_IDENTIFIER = Encoding.UTF8.GetBytes("Device-ID\0");
        }

        #endregion

        #region DLL methods

        /// <summary>
        /// pInit is the same FeUsbScanSearch type the scan calls take, and FEUSB_DelEventHandler
        /// takes the same port handle and object pair.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_AddEventHandler(int iPortHnd, FeUsbScanSearch pInit);
        /// <summary>
        /// Empties the driver's scan list, so indexes used earlier with FEUSB_GetScanListPara no
        /// longer point to the same entries.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern void FEUSB_ClearScanList();
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_CloseDevice(int iDevHnd);
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_DelEventHandler(int iPortHnd, FeUsbScanSearch pInit);
        /// <summary>
        /// Takes a device ID number of the same type as FEUSB_OpenDevice and returns an int handle
        /// or status.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetDeviceHnd(int dwDeviceID);
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetDeviceList(int iNext);
        /// <summary>
        /// cParaID names the parameter as bytes, for example one of the identifier arrays above.
        /// cValue is a buffer the caller allocates. A byte[] is pinned and passed as a pointer to
        /// its first element, so the driver's writes appear in the managed array. No length goes
        /// with it, so the buffer must fit the longest value (the identifier comments give 129
        /// bytes).
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetDevicePara(int iDeviceHnd, byte[] cParaID, byte[] cValue);
        /// <summary>
        /// The version text is written into cVersion without a length argument, so the caller must
        /// size the buffer before the call.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern void FEUSB_GetDLLVersion(byte[] cVersion);
        /// <summary>
        /// Looks up text for a code such as the FEUSB_ERR_ values above and writes it into the
        /// caller-allocated cText.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetErrorText(int iError, byte[] cText);
        /// <summary>
        /// Unlike FEUSB_GetErrorText, this call is tied to a device handle and fills both a code
        /// and a text buffer.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetLastError(int iDevHnd, ref int iErrorCode, byte[] cErrorText);
        /// <summary>
        /// iIndex selects one scan-list entry; FEUSB_GetScanListSize gives the number of entries to
        /// walk.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetScanListPara(int iIndex, byte[] cPara, byte[] cValue);
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_GetScanListSize();
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_IsDevicePresent(int iDevHnd);
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_OpenDevice(int dwDeviceID);
        /// <summary>
        /// The caller states in iRecLen how much of cRecData may be filled. cInterface is the
        /// protocol name as bytes, for example the encoded FEUSB_INTERFACE_OBID_RCI string.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_Receive(int iDevHnd, byte[] cInterface, byte[] cRecData, int iRecLen);
        /// <summary>
        /// CharSet.Ansi sets how the search object's string fields are converted. FEUSB_ScanAndOpen
        /// gives no CharSet and so gets the P/Invoke default, which is also Ansi. With
        /// FEUSB_SCAN_SEARCH in iScanOpt, the object's Mask picks which of its strings must match.
        /// </summary>
        [DllImport("FEUSB.dll", CharSet = CharSet.Ansi)]
        internal static extern int FEUSB_Scan(int iScanOpt, FeUsbScanSearch SearchOpt);
        /// <summary>
        /// Takes the same iScanOpt combination and search object as FEUSB_Scan.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_ScanAndOpen(int iScanOpt, FeUsbScanSearch SearchOpt);
        /// <summary>
        /// Counterpart of FEUSB_GetDevicePara: cParaID names the parameter and cValue holds the
        /// bytes to write.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_SetDevicePara(int iDeviceHnd, byte[] cParaID, byte[] cValue);
        /// <summary>
        /// Sends iSendLen bytes of cSendData and takes up to iRecLen bytes into cRecData in one
        /// call, with iDir set to FEUSB_DIR_IN or FEUSB_DIR_OUT. The lengths travel apart from the
        /// arrays, so neither may exceed its array's length.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_Transceive(int iDevHnd, byte[] cInterface, int iDir, byte[] cSendData, int iSendLen, byte[] cRecData, int iRecLen);
        /// <summary>
        /// Send-only form of FEUSB_Transceive, with the same interface name and send length
        /// arguments.
        /// </summary>
        [DllImport("FEUSB.dll")]
        internal static extern int FEUSB_Transmit(int iDevHnd, byte[] cInterface, byte[] cSendData, int iSendLen);

        #endregion
	}
}
