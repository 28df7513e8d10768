/*
 * The secondary-memory read modes the EonC program service asks for, by the purpose it names: the
 * whole sEE block (also the NVRAM section the BlaKBox read and factory reset cover), the NFC (user)
 * area of checksum section 0, the production area of section 2, each sized from the sEE map's
 * metadata (SecondaryUserMemory.SetReadModeValues).
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory
{
    public static class MemoryConstants
    {
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_EE = SecondaryMemoryReadType.Full;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NFC = SecondaryMemoryReadType.UserArea;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NVRAM = SecondaryMemoryReadType.ProductionArea;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NVRAM_ENTIRE_SECTION = SecondaryMemoryReadType.Full;
    }
}
