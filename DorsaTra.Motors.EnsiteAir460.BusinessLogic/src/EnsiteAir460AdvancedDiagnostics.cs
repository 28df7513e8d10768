/*
 * Advanced diagnostics of the EnsiteAir460 motor: the shared diagnostics on its user memory,
 * reporting the EnsiteAir460 motor type.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.EnsiteAir460.BusinessLogic
{
    public class EnsiteAir460AdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        public EnsiteAir460AdvancedDiagnostics(UserMemoryEnsiteAir460 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        public override string MotorType
        {
            get { return ProductTypes.EnsiteAir460.ToString(); }
        }
    }
}
