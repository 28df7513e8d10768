/*
 * Lists the start-up stages that ModuleBase registers callbacks for, and the states a module's
 * download and load can be in.
 */
namespace DorsaTra.Shared.Modularity
{
    public enum ModuleInitializationStage
    {
        PreInitialization,
        Initialization,
        PostInitialization,
        StartUp
    }

    public enum ModuleInitializationStatus
    {
        NotStarted,
        Downloading,
        Downloaded,
        Constructed,
        Initialized
    }
}
