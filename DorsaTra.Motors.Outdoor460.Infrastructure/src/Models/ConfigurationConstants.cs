namespace DorsaTra.Motors.Outdoor460.Infrastructure.Models
{
    /// <summary>
    ///     Configuration constants used to deserialize the meta data with the diferent motors OutDoor 460
    /// </summary>
    internal class ConfigurationConstants
    {
        /// <summary>
        ///     Imported from endura element constant xml
        /// </summary>
        public const string SERIALIZATION_IMPORTED_FROM_ENDURA = "importedFromEndura";

        /// <summary>
        ///     'levels used to select the desired speed taps from Low Speed to High' metadata xml element constant
        /// </summary>
        public const string SERIALIZATION_LOW_SPEED_LIMIT_ELEMENT = "lsFlag";

        /// <summary>
        ///     Taps metadata xml element constant
        /// </summary>
        public const string SERIALIZATON_TAPS_ELEMENT = "Taps";

        /// <summary>
        ///     Tap element type constant
        /// </summary>
        public const string SERIALIZATON_TAP_ELEMENT = "Tap";

        /// <summary>
        ///     EnduraEmulation metadata xml element constant
        /// </summary>
        public const string SERIALIZATON_ENDURA_EMULATION_ELEMENT = "enduraEmulation";

        /// <summary>
        ///     Metadata xml element constant: cA maximum number of speed tap entries
        /// </summary>
        public const string SERIALIZATON_MAX_DISCRETE_SPEEDS_ELEMENT = "maxSTATSpds";
        
        /// <summary>
        ///     Metadata xml element constant: PWM motor off at zero DC
        /// </summary>
        public const string SERIALIZATON_PWM_DC_OFF_ELEMENT = "PWMDCOff";
    }
}
