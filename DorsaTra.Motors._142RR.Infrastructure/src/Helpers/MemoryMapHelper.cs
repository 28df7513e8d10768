/*
 * Loads this motor family's user, secondary and speed-tap memory map definitions once, from fixed
 * definition files. Callers receive what CloneJson makes of the cached memory maps, never the
 * cached instances themselves. The helper also builds UserMemory142RR objects from raw bytes and
 * turns the licensed maximum of discrete speeds into a speed-logic number. All cached definitions
 * are filled in the static constructor, so they are ready before any method here runs.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Utilities.Miscellaneous.Helpers;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using MemoryMapHelperBase = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper;

namespace DorsaTra.Motors._142RR.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        
        #region Fields

        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;

        private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;

        private static readonly SpeedTapMemoryMapDefinition SpeedTapDefinition;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Runs once, before the class is first used. If any file fails to load, the exception
        /// surfaces as a TypeInitializationException, and every later use of the class fails as
        /// well.
        /// </summary>
        static MemoryMapHelper() {
            UserMemoryMap = MemoryMapHelperBase.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = MemoryMapHelperBase.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
            SpeedTapDefinition = SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(Constants.MOTOR_SPEED_TAP_DEFINITION_FILE);
        }

        #endregion

        #region Methods
        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap() {
            // Returns the CloneJson result rather than the static field, so the cached map itself
            // never reaches callers.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap() {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        public static UserMemory142RR CreateUserMemory() {
            // Same as the byte-array overload, with null as the memory data.
            return CreateUserMemory(null);
        }

        public static UserMemory142RR CreateUserMemory(byte[] memoryData) {
            return new UserMemory142RR(memoryData);
        }

        public static SpeedTapMemoryMapDefinition LoadSpeedTapDefinition(string filePath = null) {
            // Without a path, the cached definition itself is returned rather than a clone as with
            // the memory maps, so any change to it is seen by every later caller. With a path, the
            // file is read again on each call.
            return filePath == null ? SpeedTapDefinition : SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(filePath);
        }

        /// <summary>
        /// <para>Get the speed logic to be used according to file's general logic.</para>
        /// <para>► If MotorSupportedAdditionalSpeed is TRUE: In this case a license defining 5 speeds will be assigned: [5] </para>
        /// <para>► If MotorSupportedAdditionalSpeed is FALSE: Because we are using a discrete speed motor, a license of 3 speeds will be assigned: [3]</para>
        /// </summary>
        /// <param name="motorSupportingAdditionalSpeeds"></param>
        /// <returns>Speed logic.</returns>
        public static int GetSpeedLogicByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds) {
            // True selects Max5DiscreteSpeeds and false selects Max3DiscreteSpeeds.
            // GetSpeedLogicByLicense then produces the number.
            return GetSpeedLogicByLicense(motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.Max5DiscreteSpeeds : MaxDiscreteSpeeds.Max3DiscreteSpeeds);
        }

        /// <summary>
        /// Get the speed logic according to the given Max Discrete Speed values.
        /// <para>► Max5DiscreteSpeeds: 5 discrete speeds [5] </para>
        /// <para>► Max3DiscreteSpeeds: 3 discrete speeds [3]</para>
        /// </summary>
        /// <param name="maxDiscreteSpeeds"></param>
        /// <returns>Speed logic.</returns>
        public static int GetSpeedLogicByLicense(MaxDiscreteSpeeds maxDiscreteSpeeds) {
            // The speed logic is the enum member's underlying integer value, so the numbering of
            // MaxDiscreteSpeeds decides the result.
            return (int)maxDiscreteSpeeds;
        }
        #endregion
    }
}
