/*
 * Asks for the settings view to open, optionally at a given section.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    using MELVAVEL.Shared.ApplicationSettings.Base.Enums;

    public class OpenSettingsViewEventArgs : CommunicationEventArgsBase
    {
        #region Constructors

        /// <summary>
        /// Leaves SettingSection at default(SettingSection), which is the zero value of that enum.
        /// </summary>
        public OpenSettingsViewEventArgs()
        {
        }

        public OpenSettingsViewEventArgs(SettingSection settingSection)
        {
            SettingSection = settingSection;
        }

        #endregion

        #region Properties

        public SettingSection SettingSection { get; set; }

        #endregion
    }
}
