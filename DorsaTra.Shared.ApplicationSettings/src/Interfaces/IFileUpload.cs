/*
 * Declares the file upload preferences: the distributor applications folder and where, how and how
 * often applications are uploaded and synchronised.
 */
namespace DorsaTra.Shared.ApplicationSettings.Interfaces
{
    using Enums;

    public interface IFileUpload
    {
        string DistributorApplicationFilePath { get; set; }

        UploadDestinations UploadDestination { get; set; }

        SynchronizationModes SynchronizationMode { get; set; }

        SynchronizationFrequencies SynchronizationFrequency { get; set; }
    }
}
