/*
 * Advanced diagnostics of the Outdoor460 motor: the shared diagnostics on the Outdoor460 user
 * memory, reporting the Outdoor460 motor type. MELVAVEL142RII460 derives from it.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.Outdoor460.BusinessLogic
{
    public class Outdoor460AdvancedDiagnostics : AdvancedDiagnosticsBase
    {
        public Outdoor460AdvancedDiagnostics(UserMemoryOutdoor460 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        protected UserMemoryOutdoor460 UserMem => UserMemory as UserMemoryOutdoor460;

        public override string MotorType
        {
            get { return ProductTypes.Outdoor.ToString(); }
        }
    }
}
