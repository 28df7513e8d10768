namespace DorsaTra.Modules.MotorProgram.Infrastructure.Enums
{
    public enum BlakBoxType
    {
        Type0 = 0,
        Type1 = 1,
        Type4 = 4,
        Type6 = 6,
        // Names the EonPlus and EonC constants use.
        BlackBox10 = 10,
        EonC = 40,
        // 142RR BlaKBox layout (DorsaTra.Motors._142RR.Constants.BLAK_BOX_TYPE = 4).
        VariableSpeed = Type4
    }
}
