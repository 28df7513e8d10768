/*
 * Carries look-and-feel settings: logo and splash image strings, the preferred theme, whether the
 * theme has unsaved changes, and whether to highlight the write button.
 */
namespace DorsaTra.Shared.ModulesCommunication.Events.Args
{
    public class LookAndFeelChangedEventArgs : CommunicationEventArgsBase
    {
        #region Properties

        public string LogoImage { get; set; }

        public string SplashScreenImage { get; set; }

        public bool ThemeIsDirty { get; set; }

        public string PreferredTheme { get; set; }

        public bool HighlightWriteButton { get; set; }
        #endregion
    }
}
