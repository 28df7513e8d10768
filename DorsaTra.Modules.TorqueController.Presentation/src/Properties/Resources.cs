// Resource designer class for DorsaTra.Modules.TorqueController.Presentation.Properties.Resources (strings its callers read; texts written from their use).
namespace DorsaTra.Modules.TorqueController.Presentation.Properties
{
    internal class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read, and is then kept for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Builds the manager lazily from the fixed base name and the assembly that contains this
        /// class, so the strings come from that assembly's resources.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.TorqueController.Presentation.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Applies to every property below; null means the current UI culture is used.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property reads through ResourceManager with Culture on each access, so changing
        /// Culture changes the text returned next.
        /// </summary>
        public static string TorqueControllerHeader => ResourceManager.GetString("TorqueControllerHeader", Culture);
        public static string LOGGING_MODULE_NAME => ResourceManager.GetString("LOGGING_MODULE_NAME", Culture);
        public static string TorquePercentageMaxMinValuesWarningMessage => ResourceManager.GetString("TorquePercentageMaxMinValuesWarningMessage", Culture);
        /// <summary>
        /// Like the other strings, this returns null when the key is absent from the resources.
        /// </summary>
        public static string TimeSlewZeroValueWarningMessage => ResourceManager.GetString("TimeSlewZeroValueWarningMessage", Culture);
        public static string TestFailureErrorMessage => ResourceManager.GetString("TestFailureErrorMessage", Culture);
    }
}
