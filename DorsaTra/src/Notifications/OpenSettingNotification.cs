/*
 * Notification that names which SettingSection to open, adding only that property to
 * OpenSettingNotificationBase.
 */
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.Shell.Notifications;

namespace DorsaTra.Notifications
{
    internal class OpenSettingNotification : OpenSettingNotificationBase
    {

        #region Properties

        public SettingSection SettingSection { get; set; }

        #endregion

    }
}
