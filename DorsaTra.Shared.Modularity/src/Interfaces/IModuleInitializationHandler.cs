/*
 * Contract for registering per-stage start-up callbacks, flagging modules as loaded by name, and
 * signalling completion through a settable action.
 */
using System;

namespace DorsaTra.Shared.Modularity.Interfaces
{
    public interface IModuleInitializationHandler
    {
        void FlagModuleAsLoaded(string moduleName);

        void Initialize();
        Action InitializationCompleted { get; set; }
        void RegisterForStage(Action action, ModuleInitializationStage stage);
    }
}
