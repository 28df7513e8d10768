/*
 * Runs one motor memory output strategy behind a shared guard. Run resolves the shared variables
 * and logger from the service locator. If the connected motor reports IsBusy, it logs a tracking
 * error and returns without calling the strategy's Output.
 */
using MELVAVEL.Shared.ApplicationSettings.Base;
using DorsaTra.Common;
using DorsaTra.Utilities.Logging;
using DorsaTra.Utilities.Logging.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace DorsaTra.Modules.MiscModules.Presentation.OutputMemory
{
    internal class OutputMemoryContext
    {
        /// <summary>
        /// The _strategy
        /// </summary>
        private readonly IOutputMotorMemory _strategy;

        public OutputMemoryContext(IOutputMotorMemory strategy)
        {
            _strategy = strategy;
        }

        public void Run()
        {
            var sharedVariables = ServiceLocator.Current.GetInstance<ISharedVariablesService>();
            var logger = ServiceLocator.Current.GetInstance<IAppLogger>();

            // Stops a new output from starting while another exchange with the motor is running;
            // the user gets only the log entry, not a dialog.
            if (sharedVariables.ConnectedMotor.IsBusy)
            {
                logger.Log(LogTypes.Tracking, LogLevels.Error, "Output Motor Memory",
                    "The motor data cannot be obtained while there is an ongoing communication with the motor.", null,
                    string.Empty);
                return;
            }

            _strategy.Output();
        }
    }
}
