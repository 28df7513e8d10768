/*
 * Advanced diagnostics of the EnduraProII460 motor: the EnsiteAir460 diagnostics over an
 * EnduraProII460 memory image (AdvancedDiagnosticsService picks it by product type).
 */
using DorsaTra.Motors.EnsiteAir460.BusinessLogic;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.EnduraProII460.BusinessLogic
{
    public class EnduraProII460AdvancedDiagnostics : EnsiteAir460AdvancedDiagnostics
    {
        public EnduraProII460AdvancedDiagnostics(UserMemoryEnduraProII460 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }
    }
}
