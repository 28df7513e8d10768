/*
 * Holds the fixed names used in serialized configuration: the Endura import and emulation markers,
 * the low speed limit flag, the tap list and its items, and the maximum discrete speed count.
 */
namespace DorsaTra.Motors.Ensite.Infrastructure.Models
{
    public static class ConfigurationConstants
    {
        public const string SERIALIZATION_IMPORTED_FROM_ENDURA = "importedFromEndura";
        public const string SERIALIZATION_LOW_SPEED_LIMIT_ELEMENT = "lsFlag";
        public const string SERIALIZATON_TAPS_ELEMENT = "Taps";
        public const string SERIALIZATON_TAP_ELEMENT = "Tap";
        public const string SERIALIZATON_ENDURA_EMULATION_ELEMENT = "enduraEmulation";
        public const string SERIALIZATON_MAX_DISCRETE_SPEEDS_ELEMENT = "maxSTATSpds";
    }
}
