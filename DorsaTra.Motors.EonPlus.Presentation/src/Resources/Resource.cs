/*
 * Texts of the EON+ presentation part (namespace DorsaTra.Motors.EonPlus.Resources, as its view
 * models import it): the module name the development-unit view model logs under and the title of
 * the printed EON+ program report.
 */
namespace DorsaTra.Motors.EonPlus.Resources
{
    public static class Resource
    {
        public static string Logging_ModuleName => "EonPlusMotorProgramModule";

        public static string ReportTitle => "EON+ Program Report";
    }
}
