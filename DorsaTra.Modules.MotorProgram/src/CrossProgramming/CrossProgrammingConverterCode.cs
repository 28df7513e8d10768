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
        // Names the EnduraPro converter returns.
        Success = XProgrammingConversionSuccess,
        None = XProgrammingConversionNotRequired,
        Unable = XProgrammingConversionGeneralFailure,
        Skipped = XProgrammingConversionOverridesNotAllowed,
        // Names the Ensite converter returns.
        ProgramAlreadyInMptFormat = XProgrammingConversionNotRequired,
        ProgramConvertedSuccessfully = XProgrammingConversionSuccess,
        CannotConvert = XProgrammingConversionGeneralFailure,
        UnsupportedOverrides = XProgrammingConversionOverridesNotAllowed,
        // Names the EnsiteAir converter returns.
        NotRequired = XProgrammingConversionNotRequired,
        Unsupported = XProgrammingConversionGeneralFailure,
        OverridesNotAllowed = XProgrammingConversionOverridesNotAllowed,
        // Name the MPT51 service checks.
        NoConversion = XProgrammingConversionNotRequired,
        // Names the EnduraProII460 converter returns.
        FileIssues = XProgrammingConversionGeneralFailure,
        NoRunFileIssue = XProgrammingConversionXProgrammingNotAllowedWithInfo,
        OverrideIssue = XProgrammingConversionOverridesNotAllowed,
        // Names the MELVAVEL142RII460 converter returns.
        NotNecessary = XProgrammingConversionNotRequired,
        Fail = XProgrammingConversionGeneralFailure,
        CannotOverride = XProgrammingConversionOverridesNotAllowed,
    }
}
