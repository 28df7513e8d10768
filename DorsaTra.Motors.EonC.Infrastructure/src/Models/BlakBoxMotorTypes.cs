/*
 * Motor type identifiers as the EonC module and its cross-programming converter name them (the
 * product type numbers of DorsaTra.Common.ProductTypes).
 */
using DorsaTra.Common;

namespace DorsaTra.Motors.EonC.Infrastructure.Models
{
    public enum BlakBoxMotorTypes
    {
        MELVAVEL_6 = ProductTypes.MELVAVEL_1_0,
        EonC = ProductTypes.EonC
    }
}
