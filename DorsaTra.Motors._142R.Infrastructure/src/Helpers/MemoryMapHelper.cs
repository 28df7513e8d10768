/*
 * Builds the 142R user and secondary memory maps from the motor type's two definition files when
 * the class is first used, and keeps them in static read-only fields. Neither getter returns a
 * cached field directly; each returns the result of ObjectsCloning.CloneJson, so after
 * construction the stored maps are only read here.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Motors._142R.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        /// <summary>
        /// This field is assigned only in the static constructor and is exposed only through
        /// GetUserMemoryMap.
        /// </summary>
        private readonly static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
        private readonly static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;
        /// <summary>
        /// This runs once, before the first use of either getter. If either generation call throws,
        /// the runtime raises TypeInitializationException, and every later use of this class fails
        /// as well.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap =
                DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(
                    Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap =
                DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(
                    Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);

        }

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase,
            MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            // A new clone is made on every call, so the cost repeats per call and nothing returned
            // is cached here.
            return ObjectsCloning.CloneJson<UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase,
                    MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>>(UserMemoryMap);
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase,
            SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson<SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase,
                    SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>>(SecondaryMemoryMap);
        }
    }
}
