/*
 * Keeps one user memory map, built when the class is first used, and gives every GetUserMemoryMap
 * caller a fresh clone, so the cached instance is never handed out.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EnduraBase.Infrastructure
{
    public class X13MemoryMapHelper
    {
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;

        /// <summary>
        /// If loading throws here, every later use of this type also fails for the rest of the
        /// process.
        /// </summary>
        static X13MemoryMapHelper()
        {
            UserMemoryMap = MemoryMapHelper.GenerateUserMemoryMap("vEEDef.bin1");
        }

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase,
            MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            // Each call clones the whole map, so one caller's edits never reach another caller.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }
    }
}
