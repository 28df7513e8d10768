/*
 * Finds a USB tag reader, wraps it in a reader handle kept in _usbHandle, and reads or writes tag
 * data through that handle. OpenCommunication must succeed first; the public read, write and
 * unlock methods call it themselves whenever the handle is null. Tag access goes from section to
 * block: ReadSection and WriteSection turn a byte address and length into 4-byte blocks, and the
 * single-block methods send transparent commands with a few timed retries. Reader and tag state is
 * published as ConnectedFeigChangeEventArgs, and a static flag lets the host-mode configuration
 * check run only until it first succeeds.
 */
using MELVAVEL.Shared.Communication.Base;
using MELVAVEL.Shared.Communication.Nfc.Base;
using DorsaTra.Common;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace MELVAVEL.Shared.Communication.Nfc.Feig.Implementation
{
    public class FeigCommManager : CommManagerBase
    {
        /// <summary>
        /// Reader handle from FEISC_NewReader, passed to every native call; null means no reader is
        /// open, and several failure paths reset it to null so the next call reopens.
        /// </summary>
        private int? _usbHandle;

        /// <summary>
        /// Device handle from FEUSB_OpenDevice that the reader in _usbHandle was created on.
        /// </summary>
        private int? _deviceHandle;

        private const int MaxReadTries = 3;
        private const int MaxWriteTries = 3;
        /// <summary>
        /// Bytes per tag block; block counts round up to it, so a 10-byte section needs (10 + 3) /
        /// 4 = 3 blocks.
        /// </summary>
        private const int BlockSize = 4;
        /// <summary>
        /// Milliseconds slept between native retries in the single-block and password methods.
        /// </summary>
        private const int DelayBetweenRetries = 20;

        /// <summary>
        /// Static, so it is shared by all instances: once one reader is confirmed in host mode,
        /// later opens skip the configuration read entirely.
        /// </summary>
        private static bool _checkConfiguration = true;

        private ConnectedFeigChangeEventArgs feigInfo;
        /// <summary>
        /// Compared with byte 3 of the version reply in GetDeviceInformation; the byte widens to
        /// int for Contains.
        /// </summary>
        private IList<int> SupportedHardwareType = new List<int> { 0x26, 0x27, 0x02 };

        public FeigCommManager(ICommunicationService commService, IAppLogger logger) : base(commService, logger)
        {
        }

        /// <summary>
        /// Each call replaces feigInfo with a fresh disconnected state, so earlier tag-proximity
        /// flags are dropped. notify decides whether the outcome is published; a failed host-mode
        /// switch returns false without publishing at all.
        /// </summary>
        public bool OpenCommunication(bool notify = true)
        {
            feigInfo = new ConnectedFeigChangeEventArgs { IsConnected = false };

            // The scan list is cleared first so the size and entries read below come only from
            // this scan.
            FeUsbNativeMethods.FEUSB_ClearScanList();
            var scanned = new FeUsbScanSearch();
            scanned.Mask = 0;
            var result = FeUsbNativeMethods.FEUSB_Scan(15, scanned); // Scan for TCP_IP connected devices or connected (USB)

            if (result != -1112)
            {
                // Get the number of devices found....
                var scannedNumber = FeUsbNativeMethods.FEUSB_GetScanListSize();
                if (scannedNumber == 0)
                {
                    Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "Device Comm", "Feig scan list size was 0.");
                    PublishFeigChangeEvent(notify, feigInfo);
                    return false;
                }

                // Find the id value for device identification
                var deviceIDs = new byte[16][];
                // Sixteen 8-byte slots are prepared for the IDs, but only the first scanned device
                // is ever opened.
                for (int i = 0; i < deviceIDs.GetLength(0); i++)
                {
                    deviceIDs[i] = new byte[8];
                }

                for (int i = 0; i < scannedNumber; i++)
                {
                    FeUsbNativeMethods.FEUSB_GetScanListPara(i, FeUsbNativeMethods.FEUSB_DEVICE_ID_IDENTIFIER, deviceIDs[i]);
                }

                int id;
                // The ID comes back as text, so slot 0 is read as a hex string and parsed into the
                // number FEUSB_OpenDevice expects.
                if (!int.TryParse(Encoding.UTF8.GetString(deviceIDs[0]), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
                {
                    Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "Device Comm", "Could not parse the device ID into an int. Device id: " + Encoding.UTF8.GetString(deviceIDs[0]));
                    PublishFeigChangeEvent(notify, feigInfo);
                    return false;
                }

                // use the id to open the device via USB
                var deviceHandle = FeUsbNativeMethods.FEUSB_OpenDevice(id);

                // if the device is open, communicate from here
                if (deviceHandle >= 0)
                {
                    // Now get the device handler created for communication. 
                    _usbHandle = FeIscNativeMethods.FEISC_NewReader(deviceHandle);
                    _deviceHandle = deviceHandle;

                    // Set the reader to communication with the host
                    if (!ForceFeigHostMode())
                    {
                        CloseCommunication();
                        return false;
                    }

                    // The version query runs on the new handle; a null list means either the query
                    // failed or the hardware type is not in SupportedHardwareType, and both reject
                    // the device.
                    var results = GetDeviceInformation();
                    if (results.Item1)
                    {
                        feigInfo.DeviceInfo = results.Item2;
                    }

                    if (results.Item2 == null)
                    {
                        // To ensure a proper functioning version of the Feig was detected
                        CloseCommunication();
                        PublishFeigChangeEvent(notify, feigInfo);
                        return false;
                    }

                    feigInfo.IsConnected = true;
                    PublishFeigChangeEvent(notify, feigInfo);
                    return true;
                }

                Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "Device Comm", "Could not open the USB device.");
                FeUsbNativeMethods.FEUSB_CloseDevice(id);
            }
            else
            {
                // Could not open the device 
                Logger.Log(LogTypes.ModuleEventsHD, LogLevels.Debug, "Device Comm", "No Feig USB device found.");
            }

            PublishFeigChangeEvent(notify, feigInfo);

            return false;
        }

        /// <summary>
        /// Always returns true and can be called repeatedly; the reader is deleted and its device
        /// closed before both handles are cleared.
        /// </summary>
        public bool CloseCommunication()
        {
            if (_usbHandle != null)
            {
                FeIscNativeMethods.FEISC_DeleteReader((int)_usbHandle);
                FeUsbNativeMethods.FEUSB_CloseDevice((int)_deviceHandle);
                _usbHandle = null;
                _deviceHandle = null;
            }

            return true;
        }

        public NfcCommManagerCodes PrepareForProgramming(string pwd)
        {
            return UnlockControl(pwd);
        }

        /// <summary>
        /// Tries the caller's password first and, if the tag refuses it, the fixed fallback
        /// password; Success means either one was accepted.
        /// </summary>
        public NfcCommManagerCodes UnlockControl(string pwd)
        {
            if (_usbHandle == null)
            {
                OpenCommunication();
            }

            if (_usbHandle == null)
            {
                return NfcCommManagerCodes.CouldNotOpenFeig;
            }

            if (PresentSectorPassword(pwd))
            {
                return NfcCommManagerCodes.Success;
            }

            if (!PresentSectorPassword("00000000"))
            {
                return NfcCommManagerCodes.FailedReadData;
            }

            return NfcCommManagerCodes.Success;
        }

        /// <summary>
        /// Nothing to undo after programming, so this reports Success unconditionally.
        /// </summary>
        public NfcCommManagerCodes CleanupAfterProgramming()
        {
            return NfcCommManagerCodes.Success;
        }

        /// <summary>
        /// Read the data defined in the tag. This command issues an inventory and select first to obtain the
        /// identifier for the number and then reads using that particular tag
        /// </summary>
        /// <param name="data">The data to be read and the address to be read from. This array will be updated with the read data.</param>
        /// <returns></returns>
        public NfcCommManagerCodes ReadTagData(IList<NfcDataSectionEntry> data)
        {
            // data must hold at least one entry, because data[0] is used as the probe section
            // below.
            if (_usbHandle == null)
            {
                OpenCommunication();
            }

            if (_usbHandle == null)
            {
                return NfcCommManagerCodes.CouldNotOpenFeig;
            }

            Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "ReadTagData");

            DateTime giveUp = DateTime.Now.AddSeconds(3);

            // Two read cycles to overcome any first time issues with the tag (cache read)
            var readSuccess = ReadSection(data[0]);
            // Retries the first section every 300 ms until about three seconds have passed, so
            // roughly ten attempts, each with its own internal block retries.
            while (!readSuccess && DateTime.Now < giveUp)
            {
                System.Threading.Thread.Sleep(300);
                readSuccess = ReadSection(data[0]);
            }

            if (!readSuccess)
            {
                // Closing the reader clears the handle, so the next call runs
                // OpenCommunication again.
                CloseCommunication();
                return NfcCommManagerCodes.FailedReadData;
            }
            else
            {
                readSuccess = ReadSection(data[0]);
                if (!readSuccess)
                {
                    System.Threading.Thread.Sleep(300);
                }

                if (!readSuccess)
                {
                    return NfcCommManagerCodes.FailedReadData;
                }
            }

            // Every section, the first one included, is read again here into its own Data array;
            // the first failure stops the loop and leaves later sections unread.
            foreach (var tmp in data)
            {
                readSuccess = ReadSection(tmp);
                if (!readSuccess)
                {
                    CloseCommunication();
                    return NfcCommManagerCodes.FailedReadData;
                }
            }

            // A new args object is sent, so only TagInProximity is set and every other property
            // keeps its default.
            CommService.PublishEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(new ConnectedFeigChangeEventArgs { TagInProximity = true });

            return NfcCommManagerCodes.Success;
        }

        /// <summary>
        /// Meant for polling: it opens quietly, reads one section, and the finally block always
        /// closes the reader, so each call opens and closes the device afresh.
        /// </summary>
        public NfcCommManagerCodes FastReadTagData(NfcDataSectionEntry nfcSection)
        {
            try
            {
                if (_usbHandle == null)
                {
                    if (!OpenCommunication(false) || _usbHandle == null)
                    {
                        // An args object with default values is published so listeners see the
                        // reader as absent.
                        CommService.PublishEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(new ConnectedFeigChangeEventArgs());
                        return NfcCommManagerCodes.CouldNotOpenFeig;
                    }
                }

                // A short 100 ms window with 10 ms pauses keeps a poll with no tag brief.
                var giveUp = DateTime.Now.AddMilliseconds(100);
                var readSuccess = ReadSection(nfcSection);
                while (!readSuccess && DateTime.Now < giveUp)
                {
                    System.Threading.Thread.Sleep(10);
                    readSuccess = ReadSection(nfcSection);
                }

                if (!readSuccess)
                {
                    // The reader answered but the tag did not, so the event reports the reader as
                    // connected without setting TagInProximity.
                    feigInfo.IsConnected = true;
                    CommService.PublishEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(feigInfo);
                    return NfcCommManagerCodes.FailedReadData;
                }
                else
                {
                    // A second successful read is required before a tag is reported; if it fails,
                    // control falls through to FailedReadData.
                    readSuccess = ReadSection(nfcSection);
                    if (readSuccess)
                    {
                        feigInfo.TagInProximity = true;
                        CommService.PublishEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(feigInfo);
                        return NfcCommManagerCodes.Success;
                    }
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    CloseCommunication();
                }
                catch { }
            }

            return NfcCommManagerCodes.FailedReadData;
        }

        public NfcCommManagerCodes WriteTagData(IList<NfcDataSectionEntry> data)
        {
            if (_usbHandle == null)
            {
                OpenCommunication();
            }

            if (_usbHandle == null)
            {
                return NfcCommManagerCodes.CouldNotOpenFeig;
            }

            Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "WriteTagData");

            // Sections are written in list order; a failure stops at that section, leaves earlier
            // writes on the tag and returns the same FailedReadData code used for reads.
            foreach (var tmp in data)
            {
                if (!WriteSection(tmp))
                {
                    CloseCommunication();
                    return NfcCommManagerCodes.FailedReadData;
                }
            }

            return NfcCommManagerCodes.Success;
        }

        /// <summary>
        /// Returns true with four strings when the reader answers and its byte 3 is a supported
        /// type: bytes 0 to 2 as two-digit decimals joined by dashes (1, 2, 3 gives "01-02-03"),
        /// byte 3 in hex, byte 4 in decimal, then bytes 5 and 6 in hex.
        /// </summary>
        public (bool, IList<string>) GetDeviceInformation()
        {
            if (_usbHandle == null)
            {
                Logger.Error(LogTypes.ModuleEventsHD, "Feig Comm Manager", "Need to detect the Feig device prior to attempting this operation.");
                return (false, null);
            }

            byte[] version = new byte[10];
            int API_Return = FeIscNativeMethods.FEISC_0x65_SoftVersion((int)_usbHandle, 0xFF, version, 0);
            if (API_Return == 0)
            {
                if (SupportedHardwareType.Contains(version[3]))
                {
                    var info = new List<string>
                    {
                        $"{version[0]:D2}-{version[1]:D2}-{version[2]:D2}",
                        $"0x{version[3]:X2}",
                        $"{version[4]}",
                        $"0x{version[5]:X2} 0x{version[6]:X2}",
                    };

                    return (true, info);
                }
                else
                {
                    Logger.Error(LogTypes.ModuleEventsHD, "Feig Comm Manager", $"The connected Feig device is not supported. Hardware expected: 0x{string.Join(", ", SupportedHardwareType)}.  Hardware detected: 0x{version[3]}.");
                }
            }
            else
            {
                Logger.Error(LogTypes.ModuleEventsHD, "Feig Comm Manager", "Could not obtain version information from the connected device.");
                Logger.Error(LogTypes.ModuleEventsHD, "Feig Comm Manager", $"Could not obtain version information from the connected device. Code returned: {API_Return}");
            }

            return (false, null);
        }

        /// <summary>
        /// Reads configuration block 1, clears bit 0 of its last byte when it is set, writes the
        /// block back and reads it again to confirm; any native error returns false.
        /// </summary>
        private bool ForceFeigHostMode()
        {
            if (!_checkConfiguration)
            {
                return true;
            }

            byte[] configBlock1 = new byte[14]; // 0x0E

            // The buffer is sized for the 14-byte block, so index 13 is the mode byte the check
            // below tests.
            if (FeIscNativeMethods.FEISC_0x80_ReadConfBlock((int)_usbHandle, 0xFF, 0x01, configBlock1, 0) != 0)
            {
                Logger.Error(LogTypes.ModuleEventsHD, "FEIG", "Could not read the FEIG config data.");
                return false;
            }

            // Check the value of the module mode byte (byte 14 bit 0)
            // 0 = host mode
            if ((configBlock1[13] & 0x01) == 0)
            {
                _checkConfiguration = false;
                return true;
            }

            // Force the value to host mode
            configBlock1[13] &= 0xFE;

            if (FeIscNativeMethods.FEISC_0x81_WriteConfBlock((int)_usbHandle, 0xFF, 0x01, configBlock1, 0) != 0)
            {
                Logger.Error(LogTypes.ModuleEventsHD, "FEIG", "Could not write the FEIG config data.");
                return false;
            }

            // Reads the block back so success depends on what the reader stored, not on the write
            // call's return code alone.
            if (FeIscNativeMethods.FEISC_0x80_ReadConfBlock((int)_usbHandle, 0xFF, 0x01, configBlock1, 0) != 0)
            {
                Logger.Error(LogTypes.ModuleEventsHD, "FEIG", "Could not read the FEIG config data to confirm mode of operation.");
                return false;
            }

            if ((configBlock1[13] & 0x01) == 0)
            {
                Logger.Info(LogTypes.ModuleEventsHD, "FEIG", "FEIG device set to host mode.");
                _checkConfiguration = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets OpenCommunication share its failure and success paths whether or not the caller
        /// wants events.
        /// </summary>
        private void PublishFeigChangeEvent(bool doPublish, ConnectedFeigChangeEventArgs args)
        {
            if (doPublish)
            {
                CommService.PublishEvent<ConnectedFeigChangeEvent, ConnectedFeigChangeEventArgs>(args);
            }
        }

        /// <summary>
        /// Turns the section's byte length into whole blocks, reads them from section.Address, and
        /// copies only the first Data.Length bytes, so padding in the last block is dropped;
        /// section.Data is filled in place.
        /// </summary>
        private bool ReadSection(NfcDataSectionEntry section)
        {
            // Get how many blocks are required for this section
            var requiredBlocks = (section.Data.Length + BlockSize - 1) / BlockSize;
            if (ReadMultipleBlocks((ushort)section.Address, (ushort)requiredBlocks, out byte[] dataRead))
            {
                // pull only the amount desired (4 bytes per block)
                Array.Copy(dataRead, section.Data, section.Data.Length);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Write the section by the address, aligning to a block boundary if necessary
        /// </summary>
        /// <param name="section">The section to be written.</param>
        /// <returns></returns>
        private bool WriteSection(NfcDataSectionEntry section)
        {
            // Get how many blocks are required for this section
            var requiredBlocks = (section.Data.Length + BlockSize - 1) / BlockSize;
            var realAddress = section.Address;

            // First align to a block boundary if necessary
            var blockCounter = 0;
            while (realAddress % BlockSize != 0)
            {
                realAddress--;
                blockCounter++;
            }

            if (blockCounter != 0)
            {
                var tmp = new byte[BlockSize];
                // If this read fails, the section is not written.
                if (ReadSingleBlock((ushort)realAddress, tmp))
                {
                    var preData = tmp.ToList().Take(blockCounter).ToList();
                    preData.AddRange(section.Data);

                    return WriteMultipleBlocks((ushort)(realAddress / BlockSize), (ushort)((preData.Count + BlockSize - 1) / BlockSize), preData.ToArray());
                }

                return false;
            }

            // Aligned addresses convert directly to a block index, so address 8 becomes block 2.
            return WriteMultipleBlocks((ushort)(section.Address / BlockSize), (ushort)requiredBlocks, section.Data);
        }

        /// <summary>
        /// address is a byte address and advances by BlockSize per block, so address 8 with 3
        /// blocks reads at 8, 12 and 16. The loop stops at the first failed block and the method
        /// then returns false.
        /// </summary>
        private bool ReadMultipleBlocks(ushort address, ushort numberOfBlocks, out byte[] dataRead)
        {
            int curBufferIndex = 0;
            dataRead = new byte[numberOfBlocks * BlockSize];
            var success = true;
            byte[] curBlockData = new byte[BlockSize];
            for (int i = 0; i < numberOfBlocks && success == true; i++)
            {
                success = ReadSingleBlock(address, curBlockData);
                address += BlockSize;
                Array.Copy(curBlockData, 0, dataRead, curBufferIndex, curBlockData.Length);
                curBufferIndex += BlockSize;
            }

            return success;
        }

        /// <summary>
        /// Unlike ReadMultipleBlocks, address is a block index here and advances by one; the last
        /// block copies only the bytes that remain in data.
        /// </summary>
        private bool WriteMultipleBlocks(ushort address, ushort numberOfBlocks, byte[] data)
        {
            int curBufferIndex = 0;
            var success = true;
            byte[] curBlockData = new byte[BlockSize];
            for (int i = 0; i < numberOfBlocks && success == true; i++)
            {
                int length = Math.Min(BlockSize, data.Length - curBufferIndex);
                if (length < BlockSize && !ReadSingleBlock((ushort)(address * BlockSize), curBlockData))
                {
                    return false;
                }
                Array.Copy(data, curBufferIndex, curBlockData, 0, length);
                success = WriteSingleBlock(address, curBlockData);
                address++;
                curBufferIndex += BlockSize;
            }

            return success;
        }

        /// <summary>
        /// Takes a byte address: it is aligned down, the block index is the aligned address divided
        /// by 4, and that index goes into the request low byte first. Address 10 gives offset 2 and
        /// block 2; response bytes 3 and 4 fill data[0..1], then block 3 is read and its response
        /// bytes 1 and 2 fill data[2..3]. Response byte 0 is always skipped.
        /// </summary>
        private bool ReadSingleBlock(ushort address, byte[] data)
        {
            var other = address;
            int originalAlignmentOffset = 0;
            while (other % BlockSize != 0)
            {
                other--;
                originalAlignmentOffset++;
            }

            other = (ushort)(other / BlockSize);

            byte[] internalRequestData = new byte[] { 0x02, 0x1F, 0x0A, 0x20, (byte)((other) & 0xFF), (byte)((other >> 8) & 0xFF) };

            var internalResponseData = new byte[512];

            // A try counts as successful only when the call returns 0 and the response is not
            // empty; for an unaligned address the second-block read must succeed in the same try.
            for (int internalTries = 0; internalTries < MaxReadTries; internalTries++)
            {
                var responseLength = 0;

                Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "TX: " + internalRequestData.ToCommaSeparatedHexString(internalRequestData.Length, 2));
                int retVal = FeIscNativeMethods.FEISC_0xBF_ISOTranspCmd((int)_usbHandle, 0xFF, 0x01, 0x04, internalRequestData, internalRequestData.Length, internalResponseData, ref responseLength, 0);

                if ((retVal == 0) && (responseLength != 0))
                {
                    Array.Copy(internalResponseData, 1 + originalAlignmentOffset, data, 0, BlockSize - originalAlignmentOffset);

                    Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "RX: " + internalResponseData.ToArray().ToCommaSeparatedHexString(responseLength, 2));

                    if (originalAlignmentOffset > 0)
                    {
                        // Read the second block
                        byte[] internalRequestData2 = new byte[] { 0x02, 0x1F, 0x0A, 0x20, (byte)((other + 1) & 0xFF), (byte)(((other + 1) >> 8) & 0xFF) };

                        if ((FeIscNativeMethods.FEISC_0xBF_ISOTranspCmd((int)_usbHandle, 0xFF, 1, 4, internalRequestData2, internalRequestData2.Length, internalResponseData, ref responseLength, 0) == 0) && responseLength != 0)
                        {
                            Array.Copy(internalResponseData, 1, data, BlockSize - originalAlignmentOffset, originalAlignmentOffset);
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }

                Thread.Sleep(DelayBetweenRetries);
            }

            return false;
        }

        /// <summary>
        /// Builds the request as hex text sent as its ASCII characters, unlike the raw-byte read
        /// requests. Swapping the bytes puts the low byte of the block index first, so block 1 with
        /// data AA BB CC DD becomes "021F0A210100AABBCCDD".
        /// </summary>
        private bool WriteSingleBlock(ushort address, byte[] data)
        {
            ushort swappedAddress = (ushort)((address >> 8) | (address << 8));
            string length = "021F0A21" + swappedAddress.ToString("X4");
            length += string.Concat(Array.ConvertAll(data, delegate (byte b) { return b.ToString("X2"); }));

            var requestData = Encoding.UTF8.GetBytes(length);

            byte[] responseBuffer = new byte[10];

            // Up to MaxWriteTries attempts with a pause between them; the first call that returns
            // 0 with a non-empty response counts as written.
            for (int i = 0; i < MaxWriteTries; i++)
            {
                int responseLength = 0;

                Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "TX: " + requestData.ToCommaSeparatedHexString(requestData.Length, 2));

                if ((FeIscNativeMethods.FEISC_0xBF_ISOTranspCmd((int)_usbHandle, 0xFF, 2, 4, requestData, requestData.Length, responseBuffer, ref responseLength, 1) == 0) && responseLength != 0)
                {
                    Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "RX: " + responseBuffer.ToArray().ToCommaSeparatedHexString(responseLength, 2));

                    return true;
                }

                Thread.Sleep(DelayBetweenRetries);
            }

            return false;
        }

        /// <summary>
        /// The password is copied into the request as text, so an eight-character password becomes
        /// eight ASCII bytes after the fixed "021F02B30201" prefix.
        /// </summary>
        private bool PresentSectorPassword(string password)
        {
            // The password structure is:  Ver 0x01 + Pass (8 bytes)
            var passwordPart = $"{"02B302"}{"01" + password}";

            byte[] requestData = Encoding.UTF8.GetBytes("021F" + passwordPart); // Password should still be ascii here
            byte[] responseBuffer = new byte[DelayBetweenRetries];

            int responseLength = 0;

            int retVal = 0;

            for (int i = 0; i < MaxWriteTries; i++)
            {
                Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "TX: sector password request (" + requestData.Length + " bytes)");

                retVal = FeIscNativeMethods.FEISC_0xBF_ISOTranspCmd((int)_usbHandle, 0xFF, 2, 24, requestData, requestData.Length, responseBuffer, ref responseLength, 1);
                if ((retVal == 0) && responseLength != 0)
                {
                    Logger.Log(LogTypes.ModuleEvents, LogLevels.Debug, "FEIG", "RX: " + responseBuffer.ToArray().ToCommaSeparatedHexString(responseLength, 2));
                    return true;
                }

                Thread.Sleep(DelayBetweenRetries);
            }

            // After all tries fail, a zero return code from the last call still counts as success
            // even though the response was empty.
            return retVal == 0;
        }
    }
}
