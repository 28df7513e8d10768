/*
 * Loads this motor type's main and secondary memory maps from their definition files once and
 * hands out copies. The static constructor parses both files the first time the class is used, so
 * a load failure shows up as a type initializer exception on every later call. Each getter returns
 * a JSON clone, so callers can change their map without altering the shared originals.
 * CreateUserMemory wraps the main memory constructor, which in turn pulls its clones from here.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors.Endura.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        #region members   


        /// <summary>
        /// These are shared templates that are never handed out directly.
        /// </summary>
        static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
        static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;
        #endregion

        #region constructors
        static MemoryMapHelper()
        {
            UserMemoryMap = Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
        }
        #endregion

        #region methods

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            return UserMemoryMap.CloneJson();
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return SecondaryMemoryMap.CloneJson();
        }

        public static UserMemoryEndura CreateUserMemory()
        {
            // A null buffer makes the constructor fill default contents.
            return CreateUserMemory(null);
        }

        public static UserMemoryEndura CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEndura(memoryData);
        }
        #endregion
    }
}
