// Resource designer class for DorsaTra.Modules.AdvancedDiagnostics.Presentation.Resources (strings its callers read; texts written from their use).
namespace DorsaTra.Modules.AdvancedDiagnostics.Presentation
{
    /// <summary>
    /// Its cached manager stays null until ResourceManager is first read.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Built lazily on first read from the resource base name and this assembly; two threads
        /// reading at once may each build one, and the last one stored is kept.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.AdvancedDiagnostics.Presentation.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Null means lookups use the current UI culture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Looked up again on every read, in Culture.
        /// </summary>
        public static string LOGGING_MODULE_NAME => ResourceManager.GetString("LOGGING_MODULE_NAME", Culture);
    }
}
