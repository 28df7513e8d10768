/*
 * Wraps a secondary memory map as user memory: each constructor hands the map and read mode to the
 * base, then overrides the chip length from the map's metadata and applies the read-mode values,
 * after which tap counts are read by entry name.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Outdoor460.Infrastructure.Models
{
    public class SecondaryUserMemoryOutdoor460 : SecondaryUserMemoryType6
    {
        #region Constructors

        /// <summary>
        /// Chains to the map constructor with a freshly created map and the Standard read mode.
        /// </summary>
        public SecondaryUserMemoryOutdoor460() : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>()) { }

        public SecondaryUserMemoryOutdoor460(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map,
            SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Standard) :
            base(map, readMode)
        {
            // Taken from the map's metadata after the base constructor has run.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            SetReadModeValues(map, readMode);
        }

        #endregion

        #region Custom Properties

        /// <summary>
        /// Looked up again on every access, so it reflects the current memory contents.
        /// </summary>
        public byte NumTaps => ByteValueAt("eeNumTaps");

        #endregion
    }
}
