/*
 * Advanced diagnostics of the Ensite motor: the shared diagnostics on the Ensite user memory,
 * reporting the Ensite motor type. EnsiteAir and EnduraProII derive from it with their own motor
 * type and cable/opto test masks.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.Ensite.BusinessLogic
{
    public class EnsiteAdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        public EnsiteAdvancedDiagnostics(UserMemoryEnsite userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        public override string MotorType
        {
            get { return ProductTypes.Ensite.ToString(); }
        }
    }
}
