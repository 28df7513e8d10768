// Help page addresses of the shared panes (connected motors, serial log, output), named by their callers
// (the connected-motors view models' Shared.MVVM.Resources.Resource.ConnectedMotorsTestHelpPageUrl, SerialLogViewModel, OutputViewModel). Written like a resource
// designer class: each property reads the string of its name from DorsaTra.Shared.MVVM.Resources.Resource.resources.
namespace DorsaTra.Shared.MVVM.Resources
{
    public class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Shared.MVVM.Resources.Resource", typeof(Resource).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string ConnectedMotorsTestHelpPageUrl => ResourceManager.GetString("ConnectedMotorsTestHelpPageUrl", Culture);

        public static string SerialLogHelpPageUrl => ResourceManager.GetString("SerialLogHelpPageUrl", Culture);

        public static string OutputHelpPageUrl => ResourceManager.GetString("OutputHelpPageUrl", Culture);

        public static string TorqueSimpleModeHelpPageUrl => ResourceManager.GetString("TorqueSimpleModeHelpPageUrl", Culture);

        public static string TorqueAdvancedModeHelpPageUrl => ResourceManager.GetString("TorqueAdvancedModeHelpPageUrl", Culture);
    }
}
