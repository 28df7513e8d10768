/*
 * User memory image of the EnduraProII460 motor: the EnsiteAir460 memory layout (same user,
 * secondary and speed-tap maps, as the EnduraProII460 module's memory output uses) under the
 * EnduraProII460 product type.
 */
using DorsaTra.Common;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;

namespace DorsaTra.Motors.EnduraProII460.Infrastructure.Models
{
    public class UserMemoryEnduraProII460 : UserMemoryEnsiteAir460
    {
        public UserMemoryEnduraProII460() : this(null)
        {
        }

        public UserMemoryEnduraProII460(byte[] memoryData) : this(memoryData, false)
        {
        }

        public UserMemoryEnduraProII460(byte[] memoryData, bool supportingAdditionalSpeeds)
            : base(memoryData, supportingAdditionalSpeeds)
        {
            MotorProductType = ProductTypes.EnduraProII460;
        }
    }
}
