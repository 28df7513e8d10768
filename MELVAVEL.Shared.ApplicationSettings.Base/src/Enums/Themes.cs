/*
 * Lists the color themes; each description holds the name shown to users.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  using System.ComponentModel;

  public enum Themes
  {
    [Description("Blue")]
    Windows8Touch,
    [Description("Light Blue")]
    Office2013
  }
}
