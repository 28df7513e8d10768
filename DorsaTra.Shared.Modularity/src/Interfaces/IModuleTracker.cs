/*
 * Records each module's progress by name: bytes downloaded out of a total, plus loaded,
 * constructed and initialized events.
 */
namespace DorsaTra.Shared.Modularity.Interfaces
{
    public interface IModuleTracker
    {
        void RecordModuleDownloading(string moduleName, long bytesReceived, long totalBytesToReceive);

        void RecordModuleLoaded(string moduleName);

        void RecordModuleConstructed(string moduleName);

        void RecordModuleInitialized(string moduleName);
    }
}
