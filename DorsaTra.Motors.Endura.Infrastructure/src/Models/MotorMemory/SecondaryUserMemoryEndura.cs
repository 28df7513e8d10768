/*
 * Describes the read/write window on the secondary chip for this motor type. The byte count and
 * start offset come from the secondary map's metadata and depend on the read mode. The main user
 * memory builds this object on a clone of the loaded secondary map, while the parameterless
 * constructor uses a newly constructed map. Diagnostic values are read from named map entries
 * through base helpers. The production-copy and test-byte values are getter-only with no
 * initializer, so they stay zero.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using System;

namespace DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory
{
    public class SecondaryUserMemoryEndura : SecondaryUserMemory
    {
        public SecondaryUserMemoryEndura()
            : this(new Modules.MotorProgram.Infrastructure.Models.MotorMemory.SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>())
        {
        }

        public SecondaryUserMemoryEndura(Modules.MotorProgram.Infrastructure.Models.MotorMemory.SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.ReadUserMemory)
            : base(map, readMode)
        {
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;

            // For any mode not listed, the window fields keep the values they held after the base
            // constructor ran.
            switch (readMode)
            {
                case SecondaryMemoryReadType.WriteMemory:
                {
                    // Write and plain read both cover the whole block length from the metadata and
                    // leave the start offset unchanged.
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                }
                case SecondaryMemoryReadType.ReadUserMemory:
                {
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                }
                case SecondaryMemoryReadType.ProductionCopyABlankCheck:
                {
                    // The count spans the inclusive section plus its checksum. For example, begin
                    // 0x0010 and end 0x004F give 0x4F - 0x10 + 1 + 2 = 66 bytes. The short cast
                    // wraps any count above 32767.
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt + 1 + 2);//Include 2 bytes for checksum
                    // The byte cast keeps only the low eight bits, which matches the explicit mask
                    // used in the section 2 case.
                    UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt);
                    // For example, a begin of 0x0123 splits into a low byte of 0x23 and a high
                    // byte of 0x01.
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt >> 8) & 0xFF);
                    break;
                }
                case SecondaryMemoryReadType.ReadSecondaryCalMemory:
                {
                    // Same layout as the section 0 case, applied to checksum section 2 for
                    // calibration reads.
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt + 1 + 2);//Include 2 bytes for checksum
                    UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt & 0xFF);
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt >> 8) & 0xFF);
                    break;
                }
            }
        }

        public int EntireChipLength { get; protected set; }

        /// <summary>
        /// These are overridden as settable so the constructor can assign them for each mode.
        /// </summary>
        public override short UserMemoryBytesToReadWrite { get; set; }

        public override byte UserMemoryStartingOffsetLow { get; set; }

        public override byte UserMemoryStartingOffsetHigh { get; set; }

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

        public override string TotalOutOfPositionEvents
        {
            get
            {
                // Reads the named long-word entry and returns its number as text.
                return LongWordValueAt("eeOOP_count").ToString();
            }
        }

        public override string TemperatureMaxRecorded
        {
            get
            {
                return ValidateTemperature("eeMax_temp");
            }
        }

        public override int? TotalTimeInCutbackTemperatureInSeconds
        {
            get
            {
                // Always wraps a value, so this getter never returns null.
                return new Nullable<int>(TotalSeconds("eeTime_tcutb"));
            }
        }

        public override string TotalTimeInCutbackTemperature
        {
            get
            {
                return Time("eeTime_tcutb");
            }
        }

        /// <summary>
        /// Casts the numeric control type straight to HorsePower; Enum.ToObject accepts values that
        /// are not defined members.
        /// </summary>
        public override Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower HorsePower { get { return (Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower)Enum.ToObject(typeof(Modules.MotorProgram.Infrastructure.Models.MotorMemory.HorsePower), ControlType); } }

        /// <summary>
        /// Always reports success; no checksum is computed for this chip here.
        /// </summary>
        public override bool Checksums_OK()
        {
            return true;
        }

        public override double Timebase
        {
            get
            {
                return 26.84355;
            }
        }
    }
}
