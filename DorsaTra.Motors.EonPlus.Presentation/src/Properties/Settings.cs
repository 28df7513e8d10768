/*
 * Application settings of the EON+ presentation part: the schema version written into new EON+
 * application files.
 */
namespace DorsaTra.Motors.EonPlus.Presentation.Properties
{
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("30")]
        public string EONPLUS_SHEMA_VERSION => (string)this["EONPLUS_SHEMA_VERSION"];
    }
}
