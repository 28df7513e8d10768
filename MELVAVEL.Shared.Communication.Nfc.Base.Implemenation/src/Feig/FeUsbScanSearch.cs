/*
 * Carries the criteria passed as SearchOpt to the driver's scan and event-handler calls. The
 * settable strings and Mask describe the wanted device, and the read-only properties only pass
 * through FeUsbNativeMethods constants.
 */
using System.Runtime.InteropServices;

namespace MELVAVEL.Shared.Communication.Nfc.Feig.Implementation
{
    [StructLayout(LayoutKind.Sequential)]
    internal class FeUsbScanSearch
    {
        #region Properties
        
        /// <summary>
        /// First call, start scanning for new devices
        /// </summary>
        public int SCAN_FIRST { get { return FeUsbNativeMethods.FEUSB_SCAN_FIRST; } }
        /// <summary>
        /// Next call, continue scanning for new devices
        /// </summary>
        public int SCAN_NEXT { get { return FeUsbNativeMethods.FEUSB_SCAN_NEXT; } }
        /// <summary>
        /// Returns devices never seen before
        /// </summary>
        public int SCAN_NEW { get { return FeUsbNativeMethods.FEUSB_SCAN_NEW; } }

        public int SCAN_ALL { get { return FeUsbNativeMethods.FEUSB_SCAN_ALL; } }
        /// <summary>
        /// Search for a specific device
        /// </summary>
        public int SCAN_SEARCH { get { return FeUsbNativeMethods.FEUSB_SCAN_SEARCH; } }
        /// <summary>
        /// Extended FeedbackString pack
        /// </summary>
        public int SCAN_PACK { get { return FeUsbNativeMethods.FEUSB_SCAN_PACK; } }

        public int SEARCH_FAMILY { get { return FeUsbNativeMethods.FEUSB_SEARCH_FAMILY; } }

        public int SEARCH_PRODUCT { get { return FeUsbNativeMethods.FEUSB_SEARCH_PRODUCT; } }

        public int SEARCH_DEVICEID { get { return FeUsbNativeMethods.FEUSB_SEARCH_DEVICEID; } }

        public string DeviceID { get; set; }
        
        public string DeviceName { get; set; }

        public string FamilyName { get; set; }

        /// <summary>
        /// Combines SEARCH_ values as bits; for example SEARCH_FAMILY | SEARCH_DEVICEID = 5 matches
        /// on FamilyName and DeviceID.
        /// </summary>
        public int Mask { get; set; }

        /// <summary>
        /// Protocol name string, such as FEUSB_INTERFACE_OBID_RCI.
        /// </summary>
        public string UsbInterface { get; set; }

        #endregion
    }
}
