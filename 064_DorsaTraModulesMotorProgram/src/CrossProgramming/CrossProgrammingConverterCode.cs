/*
 * Result codes of a program conversion: not required, success, general failure, or overrides not
 * allowed.
 */
namespace DorsaTra.Modules.MotorProgram.CrossProgramming
{
    public enum CrossProgrammingConverterCode
    {
        XProgrammingConversionNotRequired,
        XProgrammingConversionSuccess,
        XProgrammingConversionGeneralFailure,
        XProgrammingConversionOverridesNotAllowed,
        XProgrammingConversionXProgrammingNotAllowedWithInfo,
        // Names the EnduraPro converter (043) returns.
        Success = XProgrammingConversionSuccess,
        None = XProgrammingConversionNotRequired,
        Unable = XProgrammingConversionGeneralFailure,
        Skipped = XProgrammingConversionOverridesNotAllowed,
    }
}
