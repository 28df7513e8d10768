// Help page address of the analyzer pane, named by its caller (AnalyzerViewModel.HelpCommandExecute:
// Resource.DevUnitAnalysisHelpPageUrl, namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer). Written like a
// resource designer class: the property reads the string of its name from DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Resource.resources.
namespace DorsaTra.Modules.DevelopmentUnitAndAnalyzer
{
    public class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("DorsaTra.Modules.DevelopmentUnitAndAnalyzer.Resource", typeof(Resource).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string DevUnitAnalysisHelpPageUrl => ResourceManager.GetString("DevUnitAnalysisHelpPageUrl", Culture);
    }
}
