/*
 * Supplies the region name string used for the application list toolbar.
 */
namespace DorsaTra.Modules.ApplicationList.Infrastructure
{
    public class Constants
    {
        public static string APPLICATION_LIST_TOOLBAR_REGION = "ApplicationListToolBarRegion";
    }
}
