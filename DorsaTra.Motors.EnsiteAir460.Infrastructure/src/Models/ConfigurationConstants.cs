/*
 * Collects the serialization element names for taps, the import and emulation flags, the low speed
 * limit flag and the maximum discrete speeds, so reading and writing share one spelling.
 */
using DorsaTra.Common;

namespace DorsaTra.Motors.EnsiteAir460.Infrastructure.Models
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
