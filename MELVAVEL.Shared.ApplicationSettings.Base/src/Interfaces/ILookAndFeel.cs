/*
 * Declares the branding images and the theme name, with user-set logo and splash paths alongside
 * fixed default paths.
 */
using System.Security.Policy;

namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  public interface ILookAndFeel
  {
    /// <summary>
    /// Gets or sets the file path to the company logo used on the home screen
    /// </summary>
    string LogoImagePath { get; set; }

    /// <summary>
    /// Gets or sets the file path to the splash screen image used on the splash screen
    /// </summary>
    string SplashScreenImagePath { get; set; }

      /// <summary>
      /// Read-only counterparts to the settable logo and splash paths, so callers cannot change
      /// them.
      /// </summary>
      string DefaultLogoImagePath { get; }

      string DefaultSplashScreenImagePath { get; }

    /// <summary>
    /// Determines the theme (in terms of colors and fonts) that the application should use
    /// </summary>
    string PreferredTheme { get; set; }
  }
}
