/*
 * Reads and writes the secondary user memory of one controller board family through a memory map
 * whose metadata gives the chip size, the block length and the checksum section bounds. The
 * constructor picks how many bytes to transfer and from which address, based on the read type:
 * either the whole block, or one checksum section plus its two checksum bytes. The properties then
 * decode named map entries into fault and retry counters, temperatures, run times and a
 * five-letter label, using the inherited byte and ASCII accessors. Checksums_OK combines the two
 * section checks.
 */
using System;
using System.Text;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory
{
    public class SecondaryUserMemoryEon : SecondaryUserMemory5P0
    {
        private const int CustomerLetterCount = 5;

        /// <summary>
        /// Uses an empty new map and block reads.
        /// </summary>
        public SecondaryUserMemoryEon()
            : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>(), SecondaryMemoryReadType.Block)
        {
        }

        public SecondaryUserMemoryEon(
            SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map,
            SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Block)
            : base(map, readMode)
        {
            var metaData = map.MemoryMapDefinitions.MetaData;
            EntireChipLength = metaData.ChipLengthInt;

            // All and Block transfer the block length and leave the start offset untouched. Read
            // types not listed here change neither the length nor the offset.
            switch (readMode)
            {
                case SecondaryMemoryReadType.All:
                case SecondaryMemoryReadType.Block:
                    UserMemoryBytesToReadWrite = (short)metaData.BlockSEELengthInt;
                    break;
                case SecondaryMemoryReadType.ChecksumSection0:
                    // section length plus the two checksum bytes
                    UserMemoryBytesToReadWrite = (short)(metaData.ChksumSection0EndInt - metaData.ChksumSection0BeginInt + 1 + 2);
                    // Splits the section's begin address into two bytes. For a begin of 0x0123,
                    // the low byte is 0x23 and the high byte is 0x01.
                    UserMemoryStartingOffsetLow = (byte)metaData.ChksumSection0BeginInt;
                    UserMemoryStartingOffsetHigh = (byte)((metaData.ChksumSection0BeginInt >> 8) & 0xFF);
                    break;
                case SecondaryMemoryReadType.ChecksumSection2:
                    // Same layout as section 0. For a section running from 0x40 to 0x7F, this
                    // gives 64 + 2 = 66 bytes.
                    UserMemoryBytesToReadWrite = (short)(metaData.ChksumSection2EndInt - metaData.ChksumSection2BeginInt + 1 + 2);
                    UserMemoryStartingOffsetLow = (byte)(metaData.ChksumSection2BeginInt & 0xFF);
                    UserMemoryStartingOffsetHigh = (byte)((metaData.ChksumSection2BeginInt >> 8) & 0xFF);
                    break;
            }
        }

        public int EntireChipLength { get; protected set; }

        public override short UserMemoryBytesToReadWrite { get; set; }
        public override byte UserMemoryStartingOffsetLow { get; set; }
        public override byte UserMemoryStartingOffsetHigh { get; set; }

        /// <summary>
        /// These are get-only and never assigned here, so all of these production-copy and
        /// test-byte values read as zero.
        /// </summary>
        public override byte TestByteStartingOffsetLow { get; }
        public override byte TestByteStartingOffsetHigh { get; }
        public override short ProductionCopyABytesToReadWrite { get; }
        public override byte ProductionCopyABytesToReadWriteLow { get; }
        public override byte ProductionCopyABytesToReadWriteHigh { get; }
        public override byte ProductionCopyBBytesToReadWriteLow { get; }
        public override byte ProductionCopyBBytesToReadWriteHigh { get; }
        public override byte ProductionCopyAStartingOffsetLow { get; }
        public override byte ProductionCopyAStartingOffsetHigh { get; }
        public override short ProductionCopyBBytesToReadWrite { get; }
        public override byte ProductionCopyBStartingOffsetLow { get; }
        public override byte ProductionCopyBStartingOffsetHigh { get; }

        public override string ThermalShockEvents => Count("eeThm_shock");

        public override double Timebase => 25.6;

        public string CustomerLetters
        {
            get
            {
                var letters = new byte[CustomerLetterCount];
                // The entries are named eeLtr1 to eeLtr5, so the loop counts from 1 and stores
                // into index - 1.
                for (int index = 1; index <= CustomerLetterCount; index++)
                {
                    letters[index - 1] = Convert.ToByte(AsciiValueAt(string.Format("eeLtr{0}", index)));
                }
                // Trim removes the space padding that the setter writes into unused slots.
                return Encoding.ASCII.GetString(letters).Trim();
            }
            set
            {
                int count = CustomerLetterCount;
                // Blanks all five slots with spaces first, so a shorter new label leaves no
                // letters from the old one. A null value throws on the length check after this
                // blanking has already happened.
                for (int index = 1; index <= count; index++)
                {
                    AsciiValueAt("eeLtr" + index, ' ');
                }

                // Longer values are cut to five letters: ABCDEFG stores ABCDE, while AB stores AB
                // followed by three spaces.
                if (value.Length < count)
                {
                    count = value.Length;
                }

                for (int index = 0; index < count; index++)
                {
                    AsciiValueAt("eeLtr" + (index + 1), value.ToCharArray()[index]);
                }
            }
        }

        public override string TotalTimeInCutbackTemperature => Time("eeTime_tcutb");

        /// <summary>
        /// Enum.ToObject does not check that ControlType is a defined HorsePower value, so an
        /// unknown number passes through as it is.
        /// </summary>
        public override HorsePower HorsePower => (HorsePower)Enum.ToObject(typeof(HorsePower), ControlType);

        public override string TotalWindowWatchdogShutdownEvents => Count("eeWwdg_count");

        public override string TemperatureMaxRecorded => ValidateTemperature("eeMax_temp");

        public override string TemperatureMaxRecordedTime => Time("eeTime_mxtmp");

        /// <summary>
        /// Reads the same eeStartRasCnt pair as RetriesWithRAS, but returns it as a decimal string.
        /// </summary>
        public string ULRASLockoutCount =>
            ((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L")).ToString();

        /// <summary>
        /// Each counter joins a high and a low byte: high 0x01 and low 0x2C give 256 + 44 = 300.
        /// </summary>
        public ushort CurrentTripShutdowns =>
            (ushort)((ByteValueAt("eeCurrTrip_H") << 8) + ByteValueAt("eeCurrTrip_L"));

        public ushort UnderVoltageShutdowns =>
            (ushort)((ByteValueAt("eeUVtrip_H") << 8) + ByteValueAt("eeUVtrip_L"));

        public ushort OverVoltageShutdowns =>
            (ushort)((ByteValueAt("eeOVtrip_H") << 8) + ByteValueAt("eeOVtrip_L"));

        public ushort UserAbortShutdowns =>
            (ushort)((ByteValueAt("eeUserAbort_H") << 8) + ByteValueAt("eeUserAbort_L"));

        public ushort CoherenceCheckShutdowns =>
            (ushort)((ByteValueAt("eeCoherTrip_H") << 8) + ByteValueAt("eeCoherTrip_L"));

        public ushort SyncTripShutdowns =>
            (ushort)((ByteValueAt("eeSyncTrip_H") << 8) + ByteValueAt("eeSyncTrip_L"));

        public ushort RetriesWithTimeout =>
            (ushort)((ByteValueAt("eeStartTmoCnt_H") << 8) + ByteValueAt("eeStartTmoCnt_L"));

        public ushort RetriesWithRAS =>
            (ushort)((ByteValueAt("eeStartRasCnt_H") << 8) + ByteValueAt("eeStartRasCnt_L"));

        public ushort RetriesWithUndervoltage =>
            (ushort)((ByteValueAt("eeStartUVCnt_H") << 8) + ByteValueAt("eeStartUVCnt_L"));

        public ushort RetriesWithCoherenceFail =>
            (ushort)((ByteValueAt("eeStartCohCnt_H") << 8) + ByteValueAt("eeStartCohCnt_L"));

        public override byte BlakBoxType => 1;

        /// <summary>
        /// Short-circuits, so section 2 is checked only if section 0 passes.
        /// </summary>
        public override bool Checksums_OK()
        {
            return Checksum0_OK() && Checksum2_OK();
        }
    }
}
