/*
 * Models one motor's secondary user memory: construction copies the chip length from the map's
 * metadata and applies read-mode values, after which named entries such as the tap count are read
 * from it.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;

namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    /// <summary>
    /// MPT51 Secondary User Memory Map
    /// </summary>
    public class SecondaryUserMemoryMPT51 : SecondaryUserMemoryEnsiteAir460
    {
        /// <summary>
        /// Builds a new map and chains to the other constructor, so the read mode defaults to
        /// SmallSymmetric.
        /// </summary>
        public SecondaryUserMemoryMPT51() : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>()){}

        public SecondaryUserMemoryMPT51(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.SmallSymmetric) : base(map, readMode){
            // The map must already have its definitions and metadata, since chip length is read
            // from them here.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            SetReadModeValues(map, readMode);
            // The MPT51 service's windows: the sNFC area (its copy of the user memory) is the user
            // section, the production area (v22: 22 more bytes follow it) the production section.
            if (readMode == SecondaryMemoryReadType.Secondary || readMode == SecondaryMemoryReadType.NfcArea || readMode == SecondaryMemoryReadType.SecondaryMemoryMPT6)
                SetReadModeValues(map, SecondaryMemoryReadType.UserArea);
            else if (readMode == SecondaryMemoryReadType.SecondaryMemoryMPT6_v22)
                SetReadModeValues(map, SecondaryMemoryReadType.ProductionArea);
        }

        /// <summary>
        /// Reads the byte under the eeNumTaps entry anew on every access.
        /// </summary>
        public byte NumTaps => ByteValueAt("eeNumTaps");
    }
}
