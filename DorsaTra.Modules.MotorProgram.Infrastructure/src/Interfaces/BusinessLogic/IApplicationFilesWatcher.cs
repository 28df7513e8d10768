/*
 * Watches a directory for files that match a filter; Restart takes a new path and filter.
 */
namespace DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic
{
    public interface IApplicationFilesWatcher
    {
        void Start(string directoryPath, string filter);
        void Stop();
        void Restart(string directoryPath, string filter);
    }
}
