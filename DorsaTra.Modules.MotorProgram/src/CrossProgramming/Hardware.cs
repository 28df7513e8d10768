/*
 * Motor platform (MPT) codes the cross-programming rescaling rules name. The values are the
 * product-type codes of the same platforms (ProductTypes: X13 = 7, ENDURA = 22, ENDURA_PRO = 26),
 * as the converters pass product types as sourceMPT/targetMPT.
 */
using DorsaTra.Common;

namespace DorsaTra.Modules.MotorProgram.CrossProgramming
{
    public enum Hardware
    {
        MELVAVEL_8040GM500_20 = ProductTypes.X13,
        MELVAVEL_8040GM400_20 = ProductTypes.ENDURA,
        MELVAVEL_8141GM75_20 = ProductTypes.ENDURA_PRO,
    }
}
