/*
 * The EonC secondary (sEE, BlaKBox type 6) memory. Sets the size and start of a read or write from
 * the map's metadata according to the read mode, the way the other type-4/6 motors do.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory
{
    public class SecondaryUserMemoryEonC : SecondaryUserMemoryType6
    {
        public SecondaryUserMemoryEonC(SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> map, SecondaryMemoryReadType readMode = SecondaryMemoryReadType.Full)
            : base(map, readMode)
        {
        }
    }
}
