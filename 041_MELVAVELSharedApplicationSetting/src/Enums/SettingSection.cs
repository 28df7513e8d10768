/*
 * Names the groups that the application settings are organized into, one member per section.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Enums
{
  public enum SettingSection
  {
    FilePaths,
    Printing,
    Synchronization,
    UserProfile,
    ValuesAndStatistics,
    Appearance,
    LookAndFeel,
    LinkMode,
    Miscellaneous,
    CommInterface
  }
}
