/*
 * Builds the user memory image for this motor by attaching its product type, map type, speed-tap
 * definition and primary and secondary maps, all from MemoryMapHelper. It then fills the bytes
 * from defaults or from supplied data. Finally, it sets the speed flag, expected voltage and GUID
 * auto-update.
 */
using System;
using DorsaTra.Common;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;

namespace DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models
{
    public class UserMemoryMELVAVEL142RII460 : UserMemoryOutdoor460
    {
        public UserMemoryMELVAVEL142RII460()
            : this(null)
        {
        }

        public UserMemoryMELVAVEL142RII460(byte[] memoryData)
            : this(memoryData, false)
        {
        }

        /// <summary>
        /// Empty or null data takes defaults; otherwise memoryData must be no longer than M_VEE,
        /// and every byte after it stays zero, so a 100-byte array fills indices 0 to 99 only.
        /// </summary>
        public UserMemoryMELVAVEL142RII460(byte[] memoryData, bool supportingAddtionalSpeeds)
        {
            MotorProductType = ProductTypes.MELVAVEL142RII460;
            MemoryMapType = Constants.MOTOR_TYPE_MEMORY_MAP_TYPE;
            SpeedTapDefinition = MemoryMapHelper.LoadSpeedTapDefinition();

            Map = MemoryMapHelper.GetUserMemoryMap();

            SecondaryUserMemory = new SecondaryUserMemoryOutdoor460(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Block);

            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                Array.Clear(M_VEE, 0, M_VEE.Length);

                for (int i = 0; i < memoryData.Length; i++)
                {
                    M_VEE[i] = memoryData[i];
                }
            }

            // Set after the bytes are loaded, so it is applied on top of both defaults and
            // supplied data.
            SupportingAdditionalSpeeds = supportingAddtionalSpeeds;

            ProgramExpectedVoltage = Constants.MOTOR_PROGRAM_EXPECTED_VOLTAGE;

            // Turned on only as the last step, after every other assignment in the constructor.
            GuidAutoUpdateAllowed = true;
        }
    }
}
