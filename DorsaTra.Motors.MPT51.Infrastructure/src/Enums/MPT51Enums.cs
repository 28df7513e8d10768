/*
 * Codes the MPT51 diagnostics read from memory: the programmer codes of eeProgBy that carry a
 * toolbox version (the same codes 3, 4 and 5 the EonC diagnostics accept, see
 * DorsaTra.Common.MotorProgrammedBy) and the operating-mode bits of _nvFlg1/eeFlg1 (PWM bit 0,
 * discrete bit 1, as UserMemory's mode properties use them).
 */
namespace DorsaTra.Motors.MPT51.Infrastructure.Enums
{
    public enum ProgByValues
    {
        DesignTestVehicle = 0x03,
        MAFProgTool_NA = 0x04,
        MBFeBus_NA = 0x05,
        MBFeBus = 0x05,
    }

    public enum Flg1
    {
        PWM_Mode_Enable_Mask = 0x01,
        Discrete_Mode_Enable_Mask = 0x02,
    }
}

namespace DorsaTra.Motors.MPT51.Infrastructure.Enums
{
    /// <summary>
    /// eeFeatureSet3 bits the MPT51 write checks test (0x02 customer letters must match, 0x04 the
    /// motor allows Endura emulation), the same masks the MPT51MotorProgramService NFC write uses.
    /// </summary>
    public enum FeatureSetBit3 : byte
    {
        RestrictCustomer = 0x02,
        EnduraDisabled = 0x04,
    }
}
