/*
 * Secondary (type 0) memory of the 142R motor. A read or write covers one block of BlockSEELength
 * bytes from the map's metadata; the production copies and test bytes are not used (zero), the
 * diagnostic values come from the named map entries through the base helpers, and the horsepower
 * is the control type.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory
{
    public class SecondaryUserMemory142R : SecondaryUserMemory
    {
        public SecondaryUserMemory142R(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Regular)
            : base(map, readMode)
        {
            UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
        }

        public override short UserMemoryBytesToReadWrite { get; set; }
        public override byte UserMemoryStartingOffsetLow { get; set; }
        public override byte UserMemoryStartingOffsetHigh { get; set; }
        public override byte TestByteStartingOffsetLow => 0;
        public override byte TestByteStartingOffsetHigh => 0;
        public override short ProductionCopyABytesToReadWrite => 0;
        public override byte ProductionCopyABytesToReadWriteLow => 0;
        public override byte ProductionCopyABytesToReadWriteHigh => 0;
        public override byte ProductionCopyBBytesToReadWriteLow => 0;
        public override byte ProductionCopyBBytesToReadWriteHigh => 0;
        public override byte ProductionCopyAStartingOffsetLow => 0;
        public override byte ProductionCopyAStartingOffsetHigh => 0;
        public override short ProductionCopyBBytesToReadWrite => 0;
        public override byte ProductionCopyBStartingOffsetLow => 0;
        public override byte ProductionCopyBStartingOffsetHigh => 0;
        public override string TotalTimeInCutbackTemperature => Time("eeTime_tcutb");
        public override HorsePower HorsePower => (HorsePower)System.Enum.ToObject(typeof(HorsePower), ControlType);
        public override bool Checksums_OK() => true;
    }
}
