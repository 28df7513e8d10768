/*
 * Which part of a motor's secondary (BlakBox/EE) memory a read covers, as the motor-program
 * services and memory classes name it. Callers switch over several of these names in one
 * statement, so each name keeps a value of its own (except Old, New and Motor, see below).
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
    public enum SecondaryMemoryReadType
    {
        ALL,
        ActiveUserArea,
        All,
        AllAddresses,
        BeforeStartUp,
        Block,
        BlockChecksums,
        BlockChecksums3,
        BlockFull,
        BlockUser,
        BothDefinitions,
        CHECKSUM,
        Checksum0,
        Checksum2,
        ChecksumSection0,
        ChecksumSection2,
        ChecksumVerified,
        DefaultsArea,
        DiagnosticInfo,
        EEPROM,
        EE_MEMORY,
        Eeprom,
        EntireChip,
        Factory,
        Firmware3,
        Full,
        FullMemory,
        Inputs,
        MotorMemory,
        NfcArea,
        OEM,
        OnlyMandatory,
        OutputMotorMemory,
        PRODUCTION_CHECKSUM,
        Partition1,
        Production,
        ProductionArea,
        ProductionAreaOnly,
        ProductionCopyABlankCheck,
        REVISION_LEVELS,
        Raw,
        ReadSecondaryCalMemory,
        ReadUserMemory,
        Regular,
        Secondary,
        SecondaryMemoryMPT6,
        SecondaryMemoryMPT6_v22,
        SmallChip,
        SmallSymmetric,
        Standard,
        UserArea,
        UserAreaSmallChip,
        UserReadWrite,
        WriteMemory,
        // The BlaKBox read (Old: the motor's current data) and the reset/import/read-back memories (New)
        // cover the whole secondary memory, as a Full read does (MotorProgramService.DiagnosticsAndRead); so does the
        // EON+ motor's secondary memory (Motor), which its service reads and writes back whole.
        Old = Full,
        New = Full,
        Motor = Full,
    }
}
