/*
 * Lists how uploaded files are synchronised; stored in the settings as its number.
 */
namespace DorsaTra.Shared.ApplicationSettings.Enums
{
    public enum SynchronizationModes
    {
        Automatic = 0,
        Manual = 1
    }
}
