/*
 * Holds the serialization tag, the app-setting key names for the default start percentage, end
 * percentage and slew time, and the module name used in logging.
 */
namespace DorsaTra.Modules.TorqueController.Presentation
{
    internal static class Constants
    {
        public const string TORQUE_CONTROLLER_SERIALIZATION_TAG = "TorqueController";


        public const string PercentageStartDefaultValueAppSettingKeyName = "PercentageStartDefaultValue";
        public const string PercentageEndDefaultValueAppSettingKeyName = "PercentageEndDefaultValue";
        public const string TimeSlewDefaultValueAppSettingKeyName = "TimeSlewDefaultValue";

        public const string LOGGING_MODULE_NAME = "Torque Controller";
    }
}
