/*
 * Compile-time settings for the PWM module, kept apart from the localized strings in Resource.
 */
namespace DorsaTra.Modules.PWM.Resources
{
    public static class Constants
    {
        /// <summary>
        /// Same text as the default Resource.MODULE_NAME string, but it never changes with the
        /// culture.
        /// </summary>
        public const string MODULE_NAME = "PWM Module";
        public const int PWM_NAVIGATION_MENU_ITEM_ORDER_INDEX = 5;
        public const string PWM_SERIALIZATION_TAG = "PWM";
        public const int START_PWM_TESTING_THREAD_SLEEP = 300;
    }
}
