/*
 * Loads the user, secondary and speed-tap memory map definitions once, when the type is first
 * used, and keeps them in static fields. Callers get the two memory maps through CloneJson, not as
 * the cached instances. The speed-tap definition is either the cached one or read fresh from a
 * given path. UserMemoryEnsite images are built from optional raw bytes. When a MaxDiscreteSpeeds
 * value is given, that licence decides the constructor flag and also the default of the
 * feature-set-3 entry in both the user map and the secondary EE map.
 */
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using System.Linq;
using DorsaTra.Common.Helpers;
using DorsaTra.Utilities;
using DorsaTra.Utilities.Miscellaneous.Helpers;

namespace DorsaTra.Motors.Ensite.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        private const string USER_MEMORY_FEATURE_SET3 = "_nvFeatureSet3";
        private const string SECONDARY_MEMORY_FEATURE_SET3 = "eeFeatureSet3";
        private const byte FEATURE_SET3_ENABLED = 0x01;
        private const byte FEATURE_SET3_DISABLED = 0x00;
        private const string FEATURE_SET3_HEX_ENABLED = "01h";
        private const string FEATURE_SET3_HEX_DISABLED = "00h";
        /// <summary>
        /// Cached maps; the two getters below hand out CloneJson results of these, never the fields
        /// themselves.
        /// </summary>
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
        private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;
        private static readonly SpeedTapMemoryMapDefinition SpeedTapDefinition;

        /// <summary>
        /// Runs once per application domain; if any definition file fails to load, the exception
        /// surfaces as a TypeInitializationException and every later use of this type fails too.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);
            SecondaryMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);
            SpeedTapDefinition = SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(Constants.MOTOR_SPEED_TAP_DEFINITION_FILE);
        }

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        /// <summary>
        /// With a path, the file is read on every call; with null, the one shared cached instance
        /// comes back, so any change a caller makes to it is seen by all later callers.
        /// </summary>
        public static SpeedTapMemoryMapDefinition LoadSpeedTapDefinition(string filePath = null)
        {
            if(filePath != null)
            {
                return SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(filePath);
            }

            return SpeedTapDefinition;
        }

        #region UserMemoryEnsite

        /// <summary>
        /// The null binds to the byte[] overload, because MaxDiscreteSpeeds is a non-nullable enum,
        /// so no licence-based default update happens here.
        /// </summary>
        public static UserMemoryEnsite CreateUserMemory()
        {
            return CreateUserMemory(null);
        }

        public static UserMemoryEnsite CreateUserMemory(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return CreateUserMemory(null, maxDiscreteSpeeds);
        }

        public static UserMemoryEnsite CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryEnsite(memoryData);
        }

        /// <summary>
        /// The constructor flag is true only for NineSpeeds; the feature-set-3 defaults are then
        /// rewritten from the same licence value.
        /// </summary>
        public static UserMemoryEnsite CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            var result = new UserMemoryEnsite(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.NineSpeeds);
            UpdateAdditionalSpeedParameterByLicense(result, maxDiscreteSpeeds);

            return result;
        }

        /// <summary>
        /// Relies on each enum value equalling its speed count, e.g. NineSpeeds gives 9 and
        /// FiveSpeeds gives 5.
        /// </summary>
        public static int GetSpeedLogicByLicense(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return (int)maxDiscreteSpeeds;
        }

        /// <summary>
        /// Mutates the definitions held by this memory object's maps, not the cached maps in this
        /// class. Entries are matched by parameter name, ignoring case under the current culture,
        /// and a missing entry is skipped without error. Only FiveSpeeds yields the disabled
        /// default.
        /// </summary>
        public static void UpdateAdditionalSpeedParameterByLicense(DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory.UserMemory userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // The previous flag is saved and put back in finally, so it is restored even if a
            // lookup below throws.
            var oldAutoUpdateGuids = userMemory.GuidAutoUpdateAllowed;
            userMemory.GuidAutoUpdateAllowed = false;

            try
            {
                var featureSet3Entry = userMemory.Map
                                                 .MemoryMapDefinitions
                                                 .Entries
                                                 .FirstOrDefault(item => string.Equals(item.Parameter, USER_MEMORY_FEATURE_SET3, System.StringComparison.CurrentCultureIgnoreCase));

                if(featureSet3Entry != null)
                {
                    // Byte ToString gives the decimal text, so the default becomes "1" or "0"
                    // while the hex form carries "01h" or "00h".
                    featureSet3Entry.Parameter_Default = (maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();
                    featureSet3Entry.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;

                    //Update param
                    if(userMemory is UserMemoryEnsite)
                    {
                        var userMemoryEnsite = (UserMemoryEnsite)userMemory;
                        // The setter runs with the licence's value, the same one the defaults
                        // above were set from.
                        userMemoryEnsite.SupportingAdditionalSpeeds = maxDiscreteSpeeds != MaxDiscreteSpeeds.FiveSpeeds;
                    }
                }

                // Handled independently of the user-map entry, so it is updated even when that
                // entry was not found.
                var secondaryFeatureSet3Entry = userMemory.SecondaryUserMemory
                                                          .EEMap
                                                          .MemoryMapDefinitions
                                                          .Entries
                                                          .FirstOrDefault(item => string.Equals(item.Parameter, SECONDARY_MEMORY_FEATURE_SET3, System.StringComparison.CurrentCultureIgnoreCase));

                if(secondaryFeatureSet3Entry != null)
                {
                    secondaryFeatureSet3Entry.Parameter_Default = (maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();
                    secondaryFeatureSet3Entry.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.FiveSpeeds ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;
                }
            }
            finally
            {
                userMemory.GuidAutoUpdateAllowed = oldAutoUpdateGuids;
            }
        }

        /// <summary>
        /// True gives 9 and false gives 5, through the licence conversion above.
        /// </summary>
        public static int GetSpeedLogicByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return GetSpeedLogicByLicense(motorSupportingAdditionalSpeeds
                                              ? MaxDiscreteSpeeds.NineSpeeds
                                              : MaxDiscreteSpeeds.FiveSpeeds);
        }

        /// <summary>
        /// Never returns ThreeSpeeds, since a bool only chooses between five and nine.
        /// </summary>
        public static MaxDiscreteSpeeds GetMaxSupportedSpeedsByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return (motorSupportingAdditionalSpeeds == false
                        ? MaxDiscreteSpeeds.FiveSpeeds
                        : MaxDiscreteSpeeds.NineSpeeds);
        }

        #endregion UserMemoryEnsite
    }
}
