/*
 * Texts of the EnsiteAir460 screens (resource base name DorsaTra.Motors.EnsiteAir460.Resources,
 * from Resources.resx beside this file), as the EnsiteAir460 view models and the EnduraProII460
 * module read them.
 */
namespace DorsaTra.Motors.EnsiteAir460
{
    /// <summary>
    /// Typed accessor over the resource file. The internal constructor keeps code outside this
    /// assembly from creating instances; all members are static.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on first access and then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's name in this assembly.
                    // Otherwise every GetString call below throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Motors.EnsiteAir460.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// When Culture is null, ResourceManager looks strings up in the current UI culture.
        /// Setting it forces one culture for every property below.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks its string up again on every read, so a change to Culture takes
        /// effect on the next read. A key missing from the resources returns null.
        /// </summary>
        public static string ConfigurationExpanderHeader => ResourceManager.GetString("ConfigurationExpanderHeader", Culture);

        public static string MotorTypeTitle1 => ResourceManager.GetString("MotorTypeTitle1", Culture);

        public static string OffDelayAxisTitle => ResourceManager.GetString("OffDelayAxisTitle", Culture);

        public static string LOGGING_MODULE_NAME => ResourceManager.GetString("LOGGING_MODULE_NAME", Culture);

        public static string Msg_InvalidProgramXml => ResourceManager.GetString("Msg_InvalidProgramXml", Culture);

        public static string Msg_UnableToReadApplicationData => ResourceManager.GetString("Msg_UnableToReadApplicationData", Culture);

        public static string Msg_SaveApplicationDoseNotMatchLicense => ResourceManager.GetString("Msg_SaveApplicationDoseNotMatchLicense", Culture);

        public static string Msg_ConfirmOverrideToDifferenMaxDiscreteSpdsApp => ResourceManager.GetString("Msg_ConfirmOverrideToDifferenMaxDiscreteSpdsApp", Culture);

        public static string Msg_DevUnitAndAnalyzerCouldNotStartTest => ResourceManager.GetString("Msg_DevUnitAndAnalyzerCouldNotStartTest", Culture);

        public static string Msg_DevUnitAndAnalyzerPowerIsOff => ResourceManager.GetString("Msg_DevUnitAndAnalyzerPowerIsOff", Culture);

        public static string Msg_DevUnitAndAnalyzerPowerIsOn => ResourceManager.GetString("Msg_DevUnitAndAnalyzerPowerIsOn", Culture);
    }
}
