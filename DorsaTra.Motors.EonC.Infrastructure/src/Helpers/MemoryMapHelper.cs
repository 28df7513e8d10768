/*
 * Loads the EonC user and secondary memory map definitions once, from the definition files named
 * in Constants, and hands out copies of them (CloneJson), never the cached maps themselves.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Common.Helpers;
using MemoryMapHelperBase = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors.EonC.Infrastructure.Helpers
{
    /// <summary>
    /// Both maps are built by the static constructor, which runs once before any member of this
    /// class is first used. If either build throws, the type cannot initialize, and every later
    /// call throws TypeInitializationException.
    /// </summary>
    public class MemoryMapHelper
    {
        /// <summary>
        /// Typed with the base definition, entry and metadata classes, which is the form the
        /// getters return. It is readonly, so only the static constructor assigns it.
        /// </summary>
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;

        private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;

        static MemoryMapHelper()
        {
            // The file names are read from Constants at this moment. Reassigning those static
            // fields changes the loaded maps only if it happens before this type initializes.
            UserMemoryMap = MemoryMapHelperBase.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = MemoryMapHelperBase.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
        }

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }
    }
}
