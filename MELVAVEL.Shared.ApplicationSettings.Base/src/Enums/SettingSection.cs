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
    CommInterface,

    // Other names callers open the settings at.
    Communication = CommInterface,
    DeviceSettings = CommInterface,
    Statistics = ValuesAndStatistics,
    FormatsAndUnits = ValuesAndStatistics,
    DisplayAndPreferences = ValuesAndStatistics,
    VariableSpeedSettings = ValuesAndStatistics,
    InputModel = ValuesAndStatistics,
    Motor = ValuesAndStatistics,
    TorqueController = ValuesAndStatistics
  }
}
