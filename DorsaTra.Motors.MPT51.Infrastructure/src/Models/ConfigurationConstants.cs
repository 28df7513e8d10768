/*
 * Groups the key strings as constants so all code using these keys shares one spelling.
 */
namespace DorsaTra.Motors.MPT51.Infrastructure.Models
{
    /// <summary>
    /// With no access modifier the class is internal, so only code in its own assembly can use
    /// these constants.
    /// </summary>
    class ConfigurationConstants
    {
        public const string SERIALIZATION_IMPORTED_FROM_ENDURA = "importedFromEndura";
        public const string SERIALIZATION_LOW_SPEED_LIMIT_ELEMENT = "lsFlag";
        public const string SERIALIZATON_TAPS_ELEMENT = "Taps";
        public const string SERIALIZATON_TAP_ELEMENT = "Tap";
        public const string SERIALIZATON_ENDURA_EMULATION_ELEMENT = "enduraEmulation";
        public const string SERIALIZATON_MAX_DISCRETE_SPEEDS_ELEMENT = "maxSTATSpds";
        public const string SERIALIZATON_PWM_DC_OFF_ELEMENT = "PWMDCOff";
    }
}
