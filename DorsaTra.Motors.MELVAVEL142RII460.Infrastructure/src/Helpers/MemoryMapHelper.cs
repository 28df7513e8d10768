/*
 * Loads this motor's memory definitions once per process and hands out maps, the speed-tap
 * definition and new user memory images built from them. The five/nine-speed choice flows from a
 * licence value or a motor flag into the memory constructor.
 * UpdateAdditionalSpeedParameterByLicense then writes the matching feature-set-3 default into both
 * maps.
 */
using System;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Common.Helpers;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.Infrastructure.Models.MotorMemory;
using DorsaTra.Utilities.Miscellaneous.Helpers;

namespace DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers
{
    public class MemoryMapHelper
    {
        /// <summary>
        /// Shared templates read in the static constructor; callers receive CloneJson results, not
        /// these instances.
        /// </summary>
        private static readonly UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase,MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> UserMemoryMap;
        private static readonly SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> SecondaryMemoryMap;

        private static readonly SpeedTapMemoryMapDefinition SpeedTapDefinition;
        private const string USER_MEMORY_FEATURE_SET3 = "_nvFeatureSet3";
        private const string SECONDARY_MEMORY_FEATURE_SET3 = "eeFeatureSet3";
        private const byte FEATURE_SET3_ENABLED = 0x01;
        private const byte FEATURE_SET3_DISABLED = 0x00;
        private const string FEATURE_SET3_HEX_ENABLED = "01h";
        private const string FEATURE_SET3_HEX_DISABLED = "00h";
        
        /// <summary>
        /// Runs once before first use; if any definition file fails to load, every later access to
        /// this type throws TypeInitializationException.
        /// </summary>
        static MemoryMapHelper()
        {
            UserMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateUserMemoryMap(Constants.MOTOR_TYPE_DEFINITION_FILE);

            SecondaryMemoryMap = DorsaTra.Modules.MotorProgram.Infrastructure.Helpers.MemoryMapHelper.GenerateSecondaryMemoryMap(Constants.MOTOR_TYPE_SECONDARY_DEFINITION_FILE);

            SpeedTapDefinition = SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(Constants.MOTOR_SPEED_TAP_DEFINITION_FILE);
        }       

        public static UserMemoryMap<MemoryMapDefinitionBase<MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase>, MemoryMapDefinitionEntryBase, MemoryMapMetaDataBase> GetUserMemoryMap()
        {
            return UserMemoryMap.CloneJson();
        }

        public static SecondaryMemoryMap<SecondaryMemoryMapDefinitionBase<SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase>, SecondaryMemoryMapDefinitionEntryBase, SecondaryMemoryMapMetaDataBase> GetSecondaryMemoryMap() 
        {
            return SecondaryMemoryMap.CloneJson();
        }

        /// <summary>
        /// A given path is deserialized on every call; with no path the instance loaded at type
        /// initialization is shared.
        /// </summary>
        public static SpeedTapMemoryMapDefinition LoadSpeedTapDefinition(string filePath = null)
        {
            if (filePath != null)
            {
                return SerializeHelper.DeserializeMapFile<SpeedTapMemoryMapDefinition>(filePath);
            }

            return SpeedTapDefinition;
        }

        public static UserMemoryMELVAVEL142RII460 CreateUserMemory()
        {
            return CreateUserMemory((byte[])null);
        }

        public static UserMemoryMELVAVEL142RII460 CreateUserMemory(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return CreateUserMemory((byte[]) null, maxDiscreteSpeeds);
        }

        /// <summary>
        /// Builds memory with the additional-speed flag off and leaves the feature-set-3 defaults
        /// as the map defines them.
        /// </summary>
        public static UserMemoryMELVAVEL142RII460 CreateUserMemory(byte[] memoryData) 
        {
            return new UserMemoryMELVAVEL142RII460(memoryData);
        }

        /// <summary>
        /// Max9Speeds sets the additional-speed flag; any other value clears it, and the
        /// feature-set-3 defaults are then set to match.
        /// </summary>
        public static UserMemoryMELVAVEL142RII460 CreateUserMemory(byte[] memoryData, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            var result = new UserMemoryMELVAVEL142RII460(memoryData, maxDiscreteSpeeds == MaxDiscreteSpeeds.Max9Speeds);

            UpdateAdditionalSpeedParameterByLicense(result, maxDiscreteSpeeds);

            return result;
        }

        /// <summary>
        /// The speed logic is simply the enum's numeric value.
        /// </summary>
        public static int GetSpeedLogicByLicense(MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            return (int)maxDiscreteSpeeds;
        }

        /// <summary>
        /// Any value other than Max5Speeds enables feature set 3, so Max9Speeds sets
        /// Parameter_Default to "1" (the byte's ToString) and the hex text to "01h". Entries are
        /// found by case-insensitive name in the user map and the secondary map. A missing entry is
        /// skipped without error.
        /// </summary>
        public static void UpdateAdditionalSpeedParameterByLicense(UserMemory userMemory, MaxDiscreteSpeeds maxDiscreteSpeeds)
        {
            // GUID auto-update is paused while defaults change and restored in finally, even if
            // the edit throws.
            var autoUpdateGuid = userMemory.GuidAutoUpdateAllowed;

            userMemory.GuidAutoUpdateAllowed = false;

            try
            {
                // update feature set3 in user memory
                var userMemoryFeatureSet3 = userMemory.Map.MemoryMapDefinitions.Entries.FirstOrDefault(item =>
                    string.Equals(item.Parameter, USER_MEMORY_FEATURE_SET3, StringComparison.CurrentCultureIgnoreCase));

                if (userMemoryFeatureSet3 != null)
                {
                    userMemoryFeatureSet3.Parameter_Default = (maxDiscreteSpeeds == MaxDiscreteSpeeds.Max5Speeds ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();
                    userMemoryFeatureSet3.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.Max5Speeds ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;

                    var userMemory142RII460 = userMemory as UserMemoryMELVAVEL142RII460;

                    if (userMemory142RII460 != null)
                    {
                        userMemory142RII460.SupportingAdditionalSpeeds = maxDiscreteSpeeds != MaxDiscreteSpeeds.Max5Speeds;
                    }
                }
                
                // update feature set3 in secondary user memory
                var secondaryMemoryFeatureSet3 = userMemory.SecondaryUserMemory.EEMap.MemoryMapDefinitions.Entries.FirstOrDefault(item =>
                    string.Equals(item.Parameter, SECONDARY_MEMORY_FEATURE_SET3, StringComparison.CurrentCultureIgnoreCase));

                if (secondaryMemoryFeatureSet3 != null)
                {
                    secondaryMemoryFeatureSet3.Parameter_Default = (maxDiscreteSpeeds == MaxDiscreteSpeeds.Max5Speeds ? FEATURE_SET3_DISABLED : FEATURE_SET3_ENABLED).ToString();
                    secondaryMemoryFeatureSet3.Parameter_Default_Hex = maxDiscreteSpeeds == MaxDiscreteSpeeds.Max5Speeds ? FEATURE_SET3_HEX_DISABLED : FEATURE_SET3_HEX_ENABLED;
                }   
            }
            finally
            {
                userMemory.GuidAutoUpdateAllowed = autoUpdateGuid;
            }
        }

        /// <summary>
        /// Maps true to Max9Speeds and false to Max5Speeds, then returns that enum's numeric value.
        /// </summary>
        public static int GetSpeedLogicByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return GetSpeedLogicByLicense(motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.Max9Speeds : MaxDiscreteSpeeds.Max5Speeds);
        }

        public static MaxDiscreteSpeeds GetMaxSupportedSpeedsByMotorSupportedAdditionalSpeed(bool motorSupportingAdditionalSpeeds)
        {
            return !motorSupportingAdditionalSpeeds ? MaxDiscreteSpeeds.Max5Speeds : MaxDiscreteSpeeds.Max9Speeds;
        }
    }
}
