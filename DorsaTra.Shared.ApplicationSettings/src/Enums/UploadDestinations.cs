/*
 * Lists the file service an application is uploaded to; stored in the settings as its number.
 */
namespace DorsaTra.Shared.ApplicationSettings.Enums
{
    public enum UploadDestinations
    {
        Production = 0,
        Development = 1
    }
}
