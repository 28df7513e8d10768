/*
 * Sets the size and start address of a secondary-memory read for a 142RR motor from the memory
 * map's metadata, according to the chosen read mode. After the base constructor runs, the chip
 * length is always taken from the map. The switch then fills in the byte count and, for checksum
 * reads, the 16-bit start offset split into low and high bytes.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory
{
    /// <summary>
    /// Used for secondary read / write memory map operations.  This type of memory access
    /// is unrestricted from the primary.
    /// </summary>
    public class SecondaryUserMemory142RR : SecondaryUserMemoryType4
    {
        #region Constructors

        /// <summary>
        /// The default constructor.  Instantiating the objects sets the configuration for reading the memory
        /// as a whole chip or by page.
        /// </summary>
        /// <param name="map">The map containing the memory definitions used in this log file.</param>
        /// <param name="readMode">Whether there is one segment, a page segment, or segments as defined by security, as well as other
        /// conditions that affect the size and calculation of memory.  As each reader receives and parses the log
        /// file, it will look to conform configuration properties to match the secondary parameter found in the log
        /// file--the value of which was encoded in the file when originally created by the device.</param>
        public SecondaryUserMemory142RR(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.BlockUser)
            : base(map, readMode)
        {
            // This is the complete size of the memory chip.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            
            // Read modes with no case here leave the byte count and offsets as the base
            // constructor set them.
            switch (readMode)
            {
                // Whole-chip and user-block reads both use the block length per transfer and leave
                // the starting offset unchanged; here they differ only in the readMode passed to
                // the base.
                case SecondaryMemoryReadType.EntireChip:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                case SecondaryMemoryReadType.BlockUser:
                    UserMemoryBytesToReadWrite = (short)map.MemoryMapDefinitions.MetaData.BlockSEELengthInt;
                    break;
                // The inclusive range Begin..End holds End - Begin + 1 bytes, and two more bytes
                // are read past it; for example, Begin 0x0100 and End 0x010F give 16 + 2 = 18
                // bytes.
                case SecondaryMemoryReadType.BlockChecksums:
                    //grab the first set of checksums from memory regions 0, incrementing each memory read
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection0EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt + 1 + 2);
                    // Casting the int to byte keeps only its low 8 bits, the same result as the &
                    // 0xFF mask used for region 2; with Begin 0x0100, the low byte is 0x00 and the
                    // high byte is 0x01.
                    UserMemoryStartingOffsetLow = (byte)map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt;
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection0BeginInt >> 8) & 0xFF);
                    break;
                case SecondaryMemoryReadType.BlockChecksums3:
                    //grab the second set of checksums from memory region 2, incrementing each memory read
                    UserMemoryBytesToReadWrite = (short)(map.MemoryMapDefinitions.MetaData.ChksumSection2EndInt - map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt + 1 + 2);
                    UserMemoryStartingOffsetLow = (byte)(map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt & 0xFF);
                    UserMemoryStartingOffsetHigh = (byte)((map.MemoryMapDefinitions.MetaData.ChksumSection2BeginInt >> 8) & 0xFF);
                    break;
            }
        }

        #endregion
    }
}
