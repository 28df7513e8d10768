/*
 * Texts of the Outdoor460 business logic (the log source name its services and 050 log under).
 */
namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public static class Resource
    {
        public const string LOGGING_MODULE_NAME = "Outdoor460 Motor Program";
    }
}
