/*
 * Describes the motor's secondary memory, which holds fault and event counters, recorded maxima,
 * customer letters and a GUID. It reads and writes each field by its map entry name through the
 * base class helpers ByteValueAt, WordValueAt, AsciiValueAt, Count and Time. The constructor uses
 * the map metadata to decide how many bytes one read or write covers and, for checksum reads,
 * where that window starts, so the read mode chosen at construction fixes the window. Every
 * production copy and test byte member reports zero, leaving only the user window in use.
 * Checksums_OK judges the contents by the section 0 and section 2 checksums only.
 */
using System;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EnduraPro.Infrastructure.Models
{
    using SecondaryMemoryMapType = SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>;

    public class SecondaryUserMemoryEnduraPro : SecondaryUserMemory
    {
        public SecondaryUserMemoryEnduraPro()
            : this(new SecondaryMemoryMapType(), SecondaryMemoryReadType.Full) { }

        public SecondaryUserMemoryEnduraPro(SecondaryMemoryMapType map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
            : base(map, readMode)
        {
            // Total chip size comes from the map metadata whatever the read mode.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;

            switch (readMode)
            {
                // Block and full reads cover the same block length, and this constructor sets no
                // starting offset for either of them.
                case SecondaryMemoryReadType.BlockFull:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;

                case SecondaryMemoryReadType.Full:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;

                case SecondaryMemoryReadType.Checksum0:
                    // Covers the section from begin to end inclusive plus two more bytes: begin
                    // 0x10 and end 0x1F give 16 + 2 = 18 bytes.
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt + 1 + 2);
                    // The begin address is split into two bytes; the byte cast keeps only the low
                    // eight bits, so begin 0x0123 gives low 0x23 and high 0x01.
                    UserMemoryStartingOffsetLow = (byte)map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt >> 8) & 0xff);
                    break;

                // Same window rule as section 0, applied to section 2; any other read mode sets no
                // length or offset in this constructor.
                case SecondaryMemoryReadType.Checksum2:
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt + 1 + 2);
                    UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt & 0xff);
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt >> 8) & 0xff);
                    break;
            }

        }
        #region Properties

        public int EntireChipLength { get; protected set; }

        public override Int16 UserMemoryBytesToReadWrite { get; set; }

        public override Byte UserMemoryStartingOffsetLow { get; set; }

        public override Byte UserMemoryStartingOffsetHigh { get; set; }

        public override Byte TestByteStartingOffsetLow
        {
            get { return 0; }
        }

        public override Byte TestByteStartingOffsetHigh
        {
            get { return 0; }
        }

        public override Int16 ProductionCopyABytesToReadWrite
        {
            get { return 0; }
        }

        public override Byte ProductionCopyABytesToReadWriteLow
        {
            get { return 0; }
        }

        public override Byte ProductionCopyABytesToReadWriteHigh
        {
            get { return 0; }
        }

        public override Byte ProductionCopyBBytesToReadWriteLow
        {
            get { return 0; }
        }

        public override Byte ProductionCopyBBytesToReadWriteHigh
        {
            get { return 0; }
        }

        public override Byte ProductionCopyAStartingOffsetLow
        {
            get { return 0; }
        }

        public override Byte ProductionCopyAStartingOffsetHigh
        {
            get { return 0; }
        }

        public override Int16 ProductionCopyBBytesToReadWrite
        {
            get { return 0; }
        }

        public override Byte ProductionCopyBStartingOffsetLow
        {
            get { return 0; }
        }

        public override Byte ProductionCopyBStartingOffsetHigh
        {
            get { return 0; }
        }

        public override Double Timebase
        {
            get { return 25.6; } // Units: microsecs.
        }

        public String CustomerLetters
        {
            //Five 8-bit extended ASCII Customer letters
            get
            {
                byte[] temp = new byte[5];
                // The entries are named eeLtr1 to eeLtr5, so the loop counts from one and stores
                // into index i - 1.
                for (int i = 1; i <= 5; ++i)
                {
                    temp[i - 1] = Convert.ToByte(AsciiValueAt("eeLtr" + i));
                }

                // Trim removes the space padding that the setter writes into unused letters.
                return System.Text.Encoding.ASCII.GetString(temp).Trim();
            }

            set
            {
                // Every letter is first set to a space so a shorter value leaves no old letters
                // behind, and longer values are cut to five characters. For example, "AB" is
                // stored as AB plus three spaces and reads back as "AB". A null value throws at
                // value.Length.
                int numCustomerLetters = 5;
                for (int i = 1; i <= numCustomerLetters; ++i)
                {
                    AsciiValueAt("eeLtr" + i, Convert.ToChar(' '));
                }

                if (value.Length < numCustomerLetters)
                    numCustomerLetters = value.Length;

                for (int i = 0; i < numCustomerLetters; ++i)
                {
                    AsciiValueAt("eeLtr" + (i + 1), value.ToCharArray()[i]);
                }
            }
        }

        public Guid Guid
        {
            // Write-only; each of the 16 bytes from Guid.ToByteArray, in that method's byte order,
            // goes to eeGUID_0 through eeGUID_15.
            set
            {
                var guid = value;
                var guidBytes = guid.ToByteArray();

                for (int i = 0; i < guidBytes.Length; ++i)
                {
                    byte val = guidBytes[i];
                    ByteValueAt("eeGUID_" + i, val);
                }
            }
        }

        public override string TotalTimeInCutbackTemperature
        {
            get { return Time("eeTime_tcutb"); }
        }

        public override HorsePower HorsePower
        {
            // Converts the ControlType number to the matching HorsePower value; a number with no
            // named member still converts without error.
            get { return (HorsePower)System.Enum.ToObject(typeof(HorsePower), ControlType); }
        }

        public override string TotalWindowWatchdogShutdownEvents
        {
            get { return Count("eeWwdg_count"); }
        }

        public override string TemperatureMaxRecorded
        {
            get { return ValidateTemperature("eeMax_temp"); }
        }

        public override string TemperatureMaxRecordedTime
        {
            get { return Time("eeTime_mxtmp"); }
        }

        public String OpenPhaseDetectCount
        {
            get { return WordValueAt("eeOpenP_count").ToString(); }
        }

        public String ULRASLockoutCount
        {
            // Builds a 16-bit count from a high and a low entry: high 0x01 and low 0x2C give 256 +
            // 44 = 300, returned as decimal text.
            get { return (((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L"))).ToString(); }
        }

        public override string ReverseStartAttemptCount
        {
            get { return WordValueAt("eeRev_count").ToString(); }
        }

        public override string ThermalShockEvents
        {
            get { return Count("eeThm_shock"); }
        }

        public ushort CurrentTripShutdowns
        {
            // Joins high and low entries the same way as the lockout count, returning the number
            // as a ushort instead of text.
            get { return (ushort)((ByteValueAt("eeCurrTrip_H") << 8) + ByteValueAt("eeCurrTrip_L")); }
        }

        public ushort UnderVoltageShutdowns
        {
            get { return (ushort)((ByteValueAt("eeUVtrip_H") << 8) + ByteValueAt("eeUVtrip_L")); }
        }

        public ushort OverVoltageShutdowns
        {
            get { return (ushort)((ByteValueAt("eeOVtrip_H") << 8) + ByteValueAt("eeOVtrip_L")); }
        }

        public ushort UserAbortShutdowns
        {
            get { return (ushort)((ByteValueAt("eeUserAbort_H") << 8) + ByteValueAt("eeUserAbort_L")); }
        }

        public ushort CoherenceCheckShutdowns
        {
            get { return (ushort)((ByteValueAt("eeCoherTrip_H") << 8) + ByteValueAt("eeCoherTrip_L")); }
        }

        public ushort SyncTripShutdowns
        {
            get { return (ushort)((ByteValueAt("eeSyncTrip_H") << 8) + ByteValueAt("eeSyncTrip_L")); }
        }

        public ushort RetriesWithTimeout
        {
            get { return (ushort)((ByteValueAt("eeStartTmoCnt_H") << 8) + ByteValueAt("eeStartTmoCnt_L")); }
        }

        public ushort RetriesWithRAS
        {
            get { return (ushort)((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L")); }
        }

        public ushort RetriesWithUndervoltage
        {
            get { return (ushort)((ByteValueAt("eeStartUVCnt_H") << 8) + ByteValueAt("eeStartUVCnt_L")); }
        }

        public ushort RetriesWithCoherenceFail
        {
            get { return (ushort)((ByteValueAt("eeStartCohCnt_H") << 8) + ByteValueAt("eeStartCohCnt_L")); }
        }

        public override Byte BlakBoxType
        {
           get { return 0x1; }
        }

        #endregion

        #region Functions

        public override Boolean Checksums_OK()
        {
            // Evaluation short-circuits, so section 2 is not checked when section 0 fails.
            return this.Checksum0_OK() && this.Checksum2_OK();
        }

        #endregion
    }
}
