/*
 * MPT51 twin of the EnsiteAir460 helper.
 * Loads the MPT51 user, secondary and speed-tap memory map definitions once and hands out
 * copies of the two memory maps; builds UserMemoryMPT51 images for a speed layout. Same
 * steps as the Ensite helper, with this motor's definition files.
 */
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Utilities.Miscellaneous.Helpers;

namespace DorsaTra.Motors.MPT51.Infrastructure.Helpers
{
    /// <summary>
    /// Serves the MPT51 definition files to UserMemoryMPT51, whose constructor takes its speed-tap
    /// definition and both maps from here, so each image is built on this motor's layout.
    /// </summary>
    public class MemoryMapHelper
    {
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
        private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;
        private static readonly SpeedTapMemoryMapDefinition SpeedTapDefinition;

        /// <summary>
        /// Runs once, before the first use of any member; if a definition file fails to load, the
        /// type initializer throws and every later call to this class fails as well.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
            SpeedTapDefinition = SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(Constants.MOTOR_SPEED_TAP_DEFINITION_FILE);
        }

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            // Callers get the result of CloneJson on the cached map, not the cached field itself,
            // so changes made through one image's map do not reach the field that later images
            // start from.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        public static SpeedTapMemoryMapDefinition LoadSpeedTapDefinition()
        {
            // Unlike the two maps, the speed-tap definition is returned as the cached instance, so
            // every caller shares one object.
            return SpeedTapDefinition;
        }

        public static UserMemoryMPT51 CreateUserMemory(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // Passing null makes the UserMemoryMPT51 constructor load default values instead of
            // copying bytes.
            return CreateUserMemory(null, maxDiscreteSpeeds);
        }

        /// <summary>
        /// A call with no arguments resolves here, giving a default five-speed image.
        /// </summary>
        public static UserMemoryMPT51 CreateUserMemory(byte[] memoryData = null, MaxDiscreteSpeeds maxDiscreteSpeeds = MaxDiscreteSpeeds.FiveSpeeds)
        {
            // Only NineSpeeds selects the additional-speeds layout; any other value, including
            // FiveSpeeds, passes false.
            return new UserMemoryMPT51(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.NineSpeeds);
        }

        /// <summary>
        /// True gives the nine-speed layout (9), false the five-speed one (5).
        /// </summary>
        public static int GetSpeedLogicByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return (int)(motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.NineSpeeds : MaxDiscreteSpeeds.FiveSpeeds);
        }
    }
}
