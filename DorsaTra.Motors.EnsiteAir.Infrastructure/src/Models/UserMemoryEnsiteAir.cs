/*
 * User memory image of the EnsiteAir motor: the Ensite memory layout (same user, secondary and
 * speed-tap maps) under the EnsiteAir product type.
 */
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.EnsiteAir.Infrastructure.Models
{
    public class UserMemoryEnsiteAir : UserMemoryEnsite
    {
        public UserMemoryEnsiteAir() : this(null)
        {
        }

        public UserMemoryEnsiteAir(byte[] memoryData) : this(memoryData, false)
        {
        }

        public UserMemoryEnsiteAir(byte[] memoryData, bool supportingAdditionalSpeeds)
            : base(memoryData, supportingAdditionalSpeeds)
        {
            MotorProductType = ProductTypes.EnsiteAir;
        }
    }
}
