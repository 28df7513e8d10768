/*
 * Sets up a SecondaryUserMemoryType4 for Ensite. The parameterless constructor supplies a new
 * secondary memory map and reads both definitions. The other constructor takes the chip length
 * from the map's metadata and then applies the read mode.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public class SecondaryUserMemoryEnsite : SecondaryUserMemoryType4
    {
        public SecondaryUserMemoryEnsite()
            : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>(), SecondaryMemoryReadType.BothDefinitions)
        {
        }

        public SecondaryUserMemoryEnsite(
            SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map,
            SecondaryMemoryReadType readMode = SecondaryMemoryReadType.BothDefinitions)
            : base(map, readMode)
        {
            // The chip length is set from the map's definition metadata before the read mode
            // values are applied.
            base.EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            SetReadModeValues(map, readMode);
        }

        /// <summary>
        /// Reads the byte stored under eeNumTaps each time the property is accessed.
        /// </summary>
        public byte NumTaps => base.ByteValueAt("eeNumTaps");
    }
}
