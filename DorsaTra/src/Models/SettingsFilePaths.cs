/*
 * Names each configurable settings file path; members are enum keys, not the paths themselves.
 */
namespace DorsaTra.Models
{
    /// <summary>
    /// Enumeration that holds all file path constants
    /// </summary>
    public enum SettingsFilePaths
    {   
        FilePath,
        RecoveryFile,
        LabelData,
        BlakBoxData,
        LicensePath,
        DistributorApplicationPath,
        AFSessionsFilePath
    }
}
