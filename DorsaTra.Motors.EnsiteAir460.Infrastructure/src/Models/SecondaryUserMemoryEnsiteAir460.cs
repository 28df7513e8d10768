/*
 * Gives typed access to the EnsiteAir460's secondary memory on top of SecondaryUserMemoryType6.
 * The default constructor supplies an empty map; the main constructor takes chip length and
 * read-mode values from the map, and NumTaps reads one named byte.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.Models
{
    /// <summary>
    /// Class for EnsiteAir460 Secondary UserMemory
    /// </summary>
    public class SecondaryUserMemoryEnsiteAir460 : SecondaryUserMemoryType6
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SecondaryUserMemoryEnsiteAir460()
            : this(new SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>())
        { }

        /// <summary>
        /// The read mode defaults to EE_MEMORY.
        /// </summary>
        public SecondaryUserMemoryEnsiteAir460(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map,
            SecondaryMemoryReadType readMode = SecondaryMemoryReadType.EE_MEMORY)
            : base(map, readMode)
        {
            // Chip length comes from the map's metadata, so the map must already hold its
            // definitions.
            EntireChipLength = map.MemoryMapDefinitions.MetaData.ChipLengthInt;
            this.SetReadModeValues(map, readMode);
        }

        /// <summary>
        /// Number taps
        /// </summary>
        public byte NumTaps
        {
            // Read-only; it returns the byte stored under the "eeNumTaps" entry.
            get { return this.ByteValueAt(@"eeNumTaps"); }
        }
    }
}
