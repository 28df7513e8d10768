/*
 * Holds the branding images and the preferred theme name, kept in Settings.Default, plus the fixed
 * placeholder images beside the program that stand in when no image is chosen. The setters change
 * memory only and do not save.
 */
namespace DorsaTra.Shared.ApplicationSettings.Models
{
    #region Using Statements
    using System.IO;
    using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
    using Properties;
    #endregion

    public class LookAndFeel : ILookAndFeel
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the company logo shown on the home screen.
        /// </summary>
        public string LogoImagePath
        {
            get { return Settings.Default.LogoImagePath; }
            set { Settings.Default.LogoImagePath = value; }
        }

        /// <summary>
        /// Gets or sets the image shown on the splash screen.
        /// </summary>
        public string SplashScreenImagePath
        {
            get { return Settings.Default.SplashScreenImagePath; }
            set { Settings.Default.SplashScreenImagePath = value; }
        }

        /// <summary>
        /// Gets the placeholder logo, relative to the program folder.
        /// </summary>
        public string DefaultLogoImagePath => Path.Combine("Images", "EmptyLogo.PNG");

        /// <summary>
        /// Gets the placeholder splash image, relative to the program folder.
        /// </summary>
        public string DefaultSplashScreenImagePath => Path.Combine("Images", "EmptyIcon.PNG");

        /// <summary>
        /// Gets or sets the name of the theme the application uses.
        /// </summary>
        public string PreferredTheme
        {
            get { return Settings.Default.PreferredTheme; }
            set { Settings.Default.PreferredTheme = value; }
        }
        #endregion
    }
}
