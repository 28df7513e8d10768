// Module-wide texts of the application list (log module name, help page, corrupted-file warning) used by DorsaTra.Modules.ApplicationList and its Presentation.
// Written like a Visual Studio resource designer class: each property reads the string of the same
// name from the embedded DorsaTra.Modules.ApplicationList.Resources.Resource.resources.
namespace DorsaTra.Modules.ApplicationList.Resources
{
    public class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.ApplicationList.Resources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string ApplicationListHelpPageUrl
        {
            get { return ResourceManager.GetString("ApplicationListHelpPageUrl", Culture); }
        }

        public static string LOGGING_MODULE_NAME
        {
            get { return ResourceManager.GetString("LOGGING_MODULE_NAME", Culture); }
        }

        public static string Msg_CorruptedApplicationFile
        {
            get { return ResourceManager.GetString("Msg_CorruptedApplicationFile", Culture); }
        }
    }
}
