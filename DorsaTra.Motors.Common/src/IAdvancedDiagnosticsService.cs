/*
 * Declares a service that returns advanced diagnostics for a product type, a user memory layout
 * and a communication manager.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.Common
{
    public interface IAdvancedDiagnosticsService
    {
        IAdvancedDiagnostics Get(ProductTypes mpt, UserMemory userMemory, ICommManager commManager);
        /// <summary>
        /// This overload hands the user memory back through out instead of taking it in.
        /// </summary>
        IAdvancedDiagnostics Get(ProductTypes mpt, out UserMemory userMemory, ICommManager commManager);
    }
}
