/*
 * Lists how often uploaded files are synchronised; stored in the settings as its number.
 */
namespace DorsaTra.Shared.ApplicationSettings.Enums
{
    public enum SynchronizationFrequencies
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2
    }
}
