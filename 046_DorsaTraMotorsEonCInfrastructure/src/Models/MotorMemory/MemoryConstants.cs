/*
 * The secondary-memory read modes the EonC program service asks for, by the purpose it names.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory
{
    public static class MemoryConstants
    {
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_EE = SecondaryMemoryReadType.EEPROM;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NFC = SecondaryMemoryReadType.NfcArea;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NVRAM = SecondaryMemoryReadType.Production;
        public const SecondaryMemoryReadType MEMORY_SECONDARY_READ_TYPE_NVRAM_ENTIRE_SECTION = SecondaryMemoryReadType.EntireChip;
    }
}
