/*
 * The MPT51 product type as the MPT51 configuration logic passes it to the licence checks.
 */
using DorsaTra.Common;

namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    public static class MPT51Constants
    {
        public const int MPT51ProductType = (int)ProductTypes.MPT51;
    }
}
