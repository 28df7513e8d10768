/*
 * Gathers every settings section behind one service, so callers reach file paths, printing,
 * language, units, appearance, connection hardware and updater settings through a single object
 * and save them together with one call. Each section can be replaced whole through its setter,
 * except breadcrumbs, which is read-only.
 */
namespace MELVAVEL.Shared.ApplicationSettings.Base.Interfaces
{
  public interface IApplicationSettingsServiceBase
  {
    /// <summary>
    /// Gets the settings used for the file paths
    /// </summary>
    IFilePaths FilePaths { get; set; }

    /// <summary>
    /// Gets the settings used for printing
    /// </summary>
    IPrinting Printing { get; set; }

    /// <summary>
    /// Gets the settings used for various miscellaneous things
    /// </summary>
    IMiscellaneousSettingsBase MiscellaneousSettings { get; set; }

    /// <summary>
    /// Gets the look and feel settings
    /// </summary>
    ILookAndFeel LookAndFeel { get; set; }

    /// <summary>
    /// Gets the system settings
    /// </summary>
    ISystemSettings SystemSettings { get; set; }

    /// <summary>
    /// Gets the serial logger settings
    /// </summary>
    ISerialLogger SerialLogger { get; set; }

    /// <summary>
    /// Gets the user profile
    /// </summary>
    IUserProfile UserProfile { get; set; }

    /// <summary>
    /// Gets the software updater settings
    /// </summary>
    ISoftwareUpdater SoftwareUpdater { get; set; }

    /// <summary>
    /// Gets the breadcrumbs
    /// </summary>
    IBreadcrumbs Breadcrumbs { get; }

    /// <summary>
    /// Holds the display units for torque, airflow and speed demands and the statistics to monitor.
    /// </summary>
    IValuesAndStatistics ValuesAndStatistics { get; set; }

    IAppearance Appearance { get; set; }

    /// <summary>
    /// Holds the selected connection hardware type.
    /// </summary>
    ICommInterface CommInterface { get; set; }

    void SaveApplicationSettings();
  }
}
