/*
 * Loads the main and secondary memory maps once from the definition files named in Constants. It
 * hands each memory instance its own clone of those maps and offers factories for this motor's
 * user memory.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.EnduraPro.Infrastructure.Helpers {
    using UserMemoryMapType = UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>;
    using SecondaryMemoryMapType = SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>;

    public class MemoryMapHelper {
        static readonly UserMemoryMapType UserMemoryMap;
        static readonly SecondaryMemoryMapType SecondaryMemoryMap;

        /// <summary>
        /// Runs once before first use of the class; if either definition file fails to load, every
        /// later use of the class fails with a TypeInitializationException.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap = Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
        }

        /// <summary>
        /// Get user memory map
        /// </summary>
        /// <returns>User memory map</returns>
        public static UserMemoryMapType GetUserMemoryMap()
        {
            // Returns what CloneJson makes of the cached map rather than the cached field itself,
            // so callers never receive the shared static instance.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        public static SecondaryMemoryMapType GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        public static UserMemoryEnduraPro CreateUserMemory()
        {
            // Passing null makes the new memory load its defaults instead of copying bytes.
            return CreateUserMemory(null);
        }

        public static UserMemoryEnduraPro CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEnduraPro(memoryData);
        }
    }
}
