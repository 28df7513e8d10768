/*
 * Holds four on/off preferences: reopening tabs, restoring panel positions, checking for updates
 * automatically and connecting automatically on startup. Each is a plain notifying property, with
 * no validation and no link to the others.
 */
using DorsaTra.Shared.MVVM.ViewModels;

namespace DorsaTra.ViewModels.SettingViewModelUserControls
{
    /// <summary>
    /// None of these setters touches IsDirty, so changing only these options does not raise that
    /// flag.
    /// </summary>
    public class MiscellaneousViewModel : ViewModelBase
    {
        private bool rememberOpenTabs;
        public bool RememberOpenTabs
        {
            get
            {
                return this.rememberOpenTabs;
            }

            set
            {
                this.SetProperty(ref this.rememberOpenTabs, value);
            }
        }

        private bool rememberPanelPositions;
        public bool RememberPanelPositions
        {
            get
            {
                return this.rememberPanelPositions;
            }

            set
            {
                this.SetProperty(ref this.rememberPanelPositions, value);
            }
        }

        private bool checkUpdatesAutomatically;
        public bool CheckUpdatesAutomatically
        {
            get
            {
                return this.checkUpdatesAutomatically;
            }

            set
            {
                this.SetProperty(ref this.checkUpdatesAutomatically, value);
            }
        }

        private bool autoConnectOnStartup;
        public bool AutoConnectOnStartup
        {
            get
            {
                return this.autoConnectOnStartup;
            }
            set
            {
                this.SetProperty(ref this.autoConnectOnStartup, value);
            }
        }
    }
}
