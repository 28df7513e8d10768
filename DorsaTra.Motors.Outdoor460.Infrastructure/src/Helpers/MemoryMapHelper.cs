/*
 * Supplies memory maps and user memories for this motor family and ties the extra-speed setting to
 * a licensed speed count. The static constructor loads the user, secondary and speed tap
 * definitions once from the configured files. Map getters return the CloneJson result of the
 * shared maps, while the speed tap definition is returned as the shared instance. CreateUserMemory
 * overloads build a UserMemoryOutdoor460 and, when given a speed count, call
 * UpdateAdditionalSpeedParameterByLicense, which writes feature set 3 defaults into both the user
 * and secondary maps.
 */
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Utilities.Miscellaneous.Helpers;

namespace DorsaTra.Motors.Outdoor460.Infrastructure.Helpers
{
    /// <summary>
    ///     Memory map helper for switch between defined motor memory maps
    /// </summary>
    public class MemoryMapHelper
    {
        #region Constants

        /// <summary>
        /// Parameter names looked up in the user and secondary map entries; matching ignores case
        /// under the current culture.
        /// </summary>
        private const string USER_MEMORY_FEATURE_SET3 = "_nvFeatureSet3";
        private const string SECONDARY_MEMORY_FEATURE_SET3 = "eeFeatureSet3";

        /// <summary>
        /// The decimal and hex forms of the same flag are written together so Parameter_Default and
        /// Parameter_Default_Hex stay in step: Five gives 0 and "00h", any other count gives 1 and
        /// "01h".
        /// </summary>
        private const byte FEATURE_SET3_ENABLED = 1;
        private const byte FEATURE_SET3_DISABLED = 0;

        private const string FEATURE_SET3_HEX_ENABLED = "01h";
        private const string FEATURE_SET3_HEX_DISABLED = "00h";

        #endregion

        /// <summary>
        ///     User memory maps
        /// </summary>
        /// <remarks>
        ///     Define the static constructores and reading of maps files is performed in static ctor
        /// </remarks>
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>,
                                               MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>
            UserMemoryMap;

        /// <summary>
        ///     Secondary memory maps
        /// </summary>
        /// <remarks>
        ///     Define the static constructores and reading of maps files is performed in static ctor
        /// </remarks>
        private static readonly SecondaryMemoryMap<
            SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>,
            SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>
            SecondaryMemoryMap;

        //Map for Speed Taps
        private static readonly SpeedTapMemoryMapDefinition SpeedTapDefinition;

        /// <summary>
        /// Runs once before the first use of this class; if any file fails to load, the type
        /// initializer throws and every later call into MemoryMapHelper fails too.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap =
                DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);

            SecondaryMemoryMap =
                DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(
                    Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);

            SpeedTapDefinition =
                SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(Constants.MOTOR_SPEED_TAP_DEFINITION_FILE);
        }

        /// <summary>
        ///     Returns a clone of internal UserMemoryMap
        /// </summary>
        /// <returns>
        ///     Returns a clone of internal UserMemoryMap
        /// </returns>
        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>,
                                    MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            // Callers receive what CloneJson returns rather than the reference held in the static
            // field.
            return ObjectsCloning.CloneJson(UserMemoryMap);
        }

        /// <summary>
        ///     Returns a clone of internal SecondaryMemoryMap
        /// </summary>
        /// <returns>
        ///     Returns a clone of internal SecondaryMemoryMap
        /// </returns>
        public static SecondaryMemoryMap<
            SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase,
            SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap()
        {
            return ObjectsCloning.CloneJson(SecondaryMemoryMap);
        }

        /// <summary>
        /// With no path, returns the definition loaded by the static constructor, the same instance
        /// on every call and not cloned; with a path, deserializes that file anew on each call
        /// without caching it.
        /// </summary>
        public static SpeedTapMemoryMapDefinition LoadSpeedTapDefinition(string filePath = null)
        {
            if (filePath != null)
            {
                return SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(filePath);
            }

            return SpeedTapDefinition;
        }

        /// <summary>
        ///     Creates empty user memory
        /// </summary>
        /// <remarks>
        ///     Maps internally based on memory type
        /// </remarks>
        public static UserMemoryOutdoor460 CreateUserMemory()
        {
            // The cast selects the byte[] overload; with no speed count given, the feature set 3
            // defaults are not touched here and stay as the map defines them.
            return CreateUserMemory((byte[]) null);
        }


        /// <summary>
        /// Same as passing null memory data to the two-argument overload, so the feature set 3
        /// defaults are still set from the speed count.
        /// </summary>
        public static UserMemoryOutdoor460 CreateUserMemory(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return CreateUserMemory(null, maxDiscreteSpeeds);
        }

        /// <summary>
        ///     Creates a (user) memory based on the passed (user) memory data array
        /// </summary>
        /// <remarks>
        ///     Maps internally based on memory type
        /// </remarks>
        public static UserMemoryOutdoor460 CreateUserMemory(byte[] memoryData)
        {
            return new UserMemoryOutdoor460(memoryData);
        }


        public static UserMemoryOutdoor460 CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // The constructor gets true only for Nine; the license update has to run after
            // construction because it edits the map of the memory just created.
            var userMemory = new UserMemoryOutdoor460(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.Nine);

            UpdateAdditionalSpeedParameterByLicense(userMemory, maxDiscreteSpeeds);

            return userMemory;
        }


        /// <summary>
        /// Returns the enum's underlying integer, so the speed logic value is whatever number
        /// MaxDiscreteSpeeds gives Five or Nine.
        /// </summary>
        public static int GetSpeedLogicByLicense(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return (int)maxDiscreteSpeeds;
        }

        /// <summary>
        ///     Updates _nvFeatureSet3 parameter based on license available speeds
        /// </summary>
        public static void UpdateAdditionalSpeedParameterByLicense(UserMemory userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // GuidAutoUpdateAllowed is switched off while the defaults are edited and restored to
            // its earlier value in finally, even if a lookup throws, so the caller's setting is
            // kept.
            var guidAutoUpdateAllowed = userMemory.GuidAutoUpdateAllowed;

            userMemory.GuidAutoUpdateAllowed = false;

            try
            {
                // Takes the first matching entry; if the user map has none, this part is skipped
                // and only the secondary map is updated.
                var featureSet = userMemory.Map.MemoryMapDefinitions.Entries.FirstOrDefault(
                    item => string.Equals(item.Parameter, USER_MEMORY_FEATURE_SET3,
                                          System.StringComparison.CurrentCultureIgnoreCase));

                if (featureSet != null)
                {
                    featureSet.Parameter_Default =
                        (maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();

                    featureSet.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;

                    // The additional speeds setting follows the licence, like the defaults above
                    if (userMemory is UserMemoryOutdoor460 userMemoryOutdoor460)
                    {
                        userMemoryOutdoor460.SupportingAdditionalSpeeds = maxDiscreteSpeeds != MaxDiscreteSpeeds.Five;
                    }
                }

                // SecondaryUserMemory and its EEMap are read without a null check, so they must
                // exist before this call; the secondary entry gets the same values as the user
                // entry.
                var featureSetSecondary = userMemory.SecondaryUserMemory.EEMap.MemoryMapDefinitions.Entries.FirstOrDefault(
                    item => string.Equals(item.Parameter, SECONDARY_MEMORY_FEATURE_SET3, System.StringComparison.CurrentCultureIgnoreCase));


                if (featureSetSecondary != null)
                {
                    featureSetSecondary.Parameter_Default =
                        (maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();
                    featureSetSecondary.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.Five ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;
                }
            }
            finally
            {
                userMemory.GuidAutoUpdateAllowed = guidAutoUpdateAllowed;
            }
        }


        /// <summary>
        /// true maps to Nine and false to Five, then to that enum's integer via
        /// GetSpeedLogicByLicense.
        /// </summary>
        public static int GetSpeedLogicByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return GetSpeedLogicByLicense(motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.Nine : MaxDiscreteSpeeds.Five);
        }

        /// <summary>
        ///     Get the max speed value based on motorSupportingAdditionalSpeeds value.
        /// </summary>
        /// <param name="motorSupportingAdditionalSpeeds"> true if motor support additional speeds, otherwise false</param>
        public static MaxDiscreteSpeeds GetMaxSupportedSpeedsByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return !motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.Five : MaxDiscreteSpeeds.Nine;
        }
    }
}
