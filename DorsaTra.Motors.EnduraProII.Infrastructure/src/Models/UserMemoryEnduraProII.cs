/*
 * User memory image of the EnduraProII motor: the Ensite memory layout (same user, secondary and
 * speed-tap maps) under the EnduraProII product type.
 */
using DorsaTra.Common;
using DorsaTra.Motors.Ensite.Infrastructure.Models;

namespace DorsaTra.Motors.EnduraProII.Infrastructure.Models
{
    public class UserMemoryEnduraProII : UserMemoryEnsite
    {
        public UserMemoryEnduraProII() : this(null)
        {
        }

        public UserMemoryEnduraProII(byte[] memoryData) : this(memoryData, false)
        {
        }

        public UserMemoryEnduraProII(byte[] memoryData, bool supportingAdditionalSpeeds)
            : base(memoryData, supportingAdditionalSpeeds)
        {
            MotorProductType = ProductTypes.EnduraProII;
        }
    }
}
