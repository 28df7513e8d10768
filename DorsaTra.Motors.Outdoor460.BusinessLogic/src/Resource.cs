/*
 * Texts of the Outdoor460 business logic (the log source name its services and MELVAVEL142RII460MotorProgramService log under) and
 * the help pages of the Outdoor460 development unit (the dev unit's page of the help file).
 */
namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public static class Resource
    {
        public const string LOGGING_MODULE_NAME = "Outdoor460 Motor Program";

        public static string DevUnitMainHelpPageUrl => DorsaTra.Common.CommonResource.DevUnitMainHelpPageUrl;

        public static string DevUnitPerformanceHelpPageUrl => DorsaTra.Common.CommonResource.DevUnitMainHelpPageUrl;
    }
}
