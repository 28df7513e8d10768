/*
 * Holds the splash screen image path passed to the constructor; the public setter lets it be
 * changed later.
 */
using System.Diagnostics.CodeAnalysis;
using DorsaTra.Shared.MVVM.ViewModels;

namespace MELVAVEL.Shared.Shell.ViewModels
{
  public class SplashViewModelBase : ViewModelBase
  {
    public SplashViewModelBase(string splashScreenImagePath)
    {
      SplashScreenImage = splashScreenImagePath;
    }

    public string SplashScreenImage { get; set; }
  }
}
