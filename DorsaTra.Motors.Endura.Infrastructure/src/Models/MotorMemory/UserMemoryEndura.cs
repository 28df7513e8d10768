/*
 * Represents the main chip's user memory for this motor type. It is built on a clone of the main
 * map and paired with secondary memory built on a clone of the secondary map. With no bytes it
 * fills defaults; checks and recalculation cover all three checksum sections.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Endura.Infrastructure.Helpers;
using DorsaTra.Motors.Endura.Infrastructure.Models;
using System;

namespace DorsaTra.Motors.Endura.Infrastructure.Models.MotorMemory
{
    public class UserMemoryEndura : UserMemoryX13
    {
        public UserMemoryEndura()
            : this(null)
        {
        }

        public UserMemoryEndura(byte[] memoryData)
        {
            MotorProductType = ProductTypes.Endura;
            Map = Helpers.MemoryMapHelper.GetUserMemoryMap();
            MemoryMapType = Map.MemoryMapDefinitions.MetaData.MemoryMapType;
            SecondaryUserMemory = new SecondaryUserMemoryEndura(Helpers.MemoryMapHelper.GetSecondaryMemoryMap());

            if (memoryData == null || memoryData.Length == 0)
            {
                InitDefaults();
            }
            else
            {
                Array.Clear(M_VEE, 0, M_VEE.Length);
                // The clear leaves any tail zero when the input is shorter than M_VEE. Array.Copy
                // throws if the input is longer.
                Array.Copy(memoryData, M_VEE, memoryData.Length);
            }
        }

        public override bool Checksums_OK()
        {
            return Checksum0_OK() && Checksum1_OK() && Checksum2_OK();
        }

        public override void RecalculateStoredChecksums()
        {
            StoredChecksum0 = CalculatedChecksum0();
            StoredChecksum1 = CalculatedChecksum1();
            StoredChecksum2 = CalculatedChecksum2();
        }
    }
}
