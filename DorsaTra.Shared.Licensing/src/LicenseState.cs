/*
 * The outcome of loading the licence file. FileNotFound is the default, the state of a provider
 * given no licence path. FileIsFound is set before the file is read and stays when the file is
 * absent or cannot be read; only FileIsValid and UsingNag (expired, with uses left) let the
 * program start.
 */
namespace DorsaTra.Shared.Licensing
{
    public enum LicenseState
    {
        FileNotFound = 0,
        FileIsFound,
        FileIncorrect,
        FileExpired,
        FileMaxTriesExceeded,
        UsingNag,
        FileIsValid
    }
}
