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
        // Names the Ensite converter (086) returns.
        ProgramAlreadyInMptFormat = XProgrammingConversionNotRequired,
        ProgramConvertedSuccessfully = XProgrammingConversionSuccess,
        CannotConvert = XProgrammingConversionGeneralFailure,
        UnsupportedOverrides = XProgrammingConversionOverridesNotAllowed,
        // Names the EnsiteAir converter (031) returns.
        NotRequired = XProgrammingConversionNotRequired,
        Unsupported = XProgrammingConversionGeneralFailure,
        OverridesNotAllowed = XProgrammingConversionOverridesNotAllowed,
        // Name the MPT51 service (016) checks.
        NoConversion = XProgrammingConversionNotRequired,
        // Names the EnduraProII460 converter (013) returns.
        FileIssues = XProgrammingConversionGeneralFailure,
        NoRunFileIssue = XProgrammingConversionXProgrammingNotAllowedWithInfo,
        OverrideIssue = XProgrammingConversionOverridesNotAllowed,
        // Names the MELVAVEL142RII460 converter (020) returns.
        NotNecessary = XProgrammingConversionNotRequired,
        Fail = XProgrammingConversionGeneralFailure,
        CannotOverride = XProgrammingConversionOverridesNotAllowed,
    }
}
