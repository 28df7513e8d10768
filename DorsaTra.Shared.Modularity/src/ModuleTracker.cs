/*
 * Writes each module's progress (downloading, loaded, constructed, initialized) to the
 * application log under LogTypes.ModuleEvents.
 */
using DorsaTra.Shared.Modularity.Interfaces;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Shared.Modularity
{
    /// <summary>
    /// Keeps no state of its own: every Record method formats one message and hands it to the
    /// logger at Debug level, so the calls may come in any order and repeat.
    /// </summary>
    public class ModuleTracker : IModuleTracker
    {
        private const string LOGGING_MODULE_NAME = "Modularity";

        private readonly IAppLogger _logger;

        /// <summary>
        /// The logger is stored unchecked, so a null one fails only at the first Record call.
        /// </summary>
        public ModuleTracker(IAppLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Both counts are printed as given, e.g. "downloading: 512 of 2048 bytes"; no percentage
        /// is computed and a zero total is not treated specially.
        /// </summary>
        public void RecordModuleDownloading(string moduleName, long bytesReceived, long totalBytesToReceive)
        {
            _logger.Debug(LogTypes.ModuleEvents, LOGGING_MODULE_NAME,
                $"Module {moduleName} downloading: {bytesReceived} of {totalBytesToReceive} bytes");
        }

        public void RecordModuleLoaded(string moduleName)
        {
            _logger.Debug(LogTypes.ModuleEvents, LOGGING_MODULE_NAME, $"Module {moduleName} loaded");
        }

        public void RecordModuleConstructed(string moduleName)
        {
            _logger.Debug(LogTypes.ModuleEvents, LOGGING_MODULE_NAME, $"Module {moduleName} constructed");
        }

        public void RecordModuleInitialized(string moduleName)
        {
            _logger.Debug(LogTypes.ModuleEvents, LOGGING_MODULE_NAME, $"Module {moduleName} initialized");
        }
    }
}
