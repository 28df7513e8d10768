// Resource designer class for DorsaTra.Modules.TorqueController.Presentation.ErrorHandling.Properties.Resources (strings its callers read; texts written from their use).
namespace DorsaTra.Modules.TorqueController.Presentation.ErrorHandling.Properties
{
    internal class Resources
    {
        /// <summary>
        /// Holds the manager once it has been created, so each later lookup reuses the same
        /// instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The ?? assignment creates the manager on first read, bound to this base name and to this
        /// class's assembly.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.TorqueController.Presentation.ErrorHandling.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// When left null, GetString looks strings up in the current UI culture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each error text is fetched again on every read; a missing key yields null.
        /// </summary>
        public static string strErr_TorqueTest_NoMotor => ResourceManager.GetString("strErr_TorqueTest_NoMotor", Culture);
        public static string strErr_TorqueTest_EmulRead => ResourceManager.GetString("strErr_TorqueTest_EmulRead", Culture);
        public static string strErr_General_Note2 => ResourceManager.GetString("strErr_General_Note2", Culture);
    }
}
