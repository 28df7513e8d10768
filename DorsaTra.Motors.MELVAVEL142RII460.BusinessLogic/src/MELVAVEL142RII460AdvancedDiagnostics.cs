/*
 * Outdoor 460 advanced diagnostics specialised for the MELVAVEL142R II 460 motor: the typed user memory
 * and the communication manager go to the base class, and MotorType reports this product's type
 * name.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic
{
    public class MELVAVEL142RII460AdvancedDiagnostics : Outdoor460AdvancedDiagnostics
    {

        public MELVAVEL142RII460AdvancedDiagnostics(UserMemoryMELVAVEL142RII460 userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {

        }

        /// <summary>
        /// Re-exposes the base UserMemory as the MELVAVEL142RII460 type; the as cast yields null if the
        /// base holds any other memory type.
        /// </summary>
        private new UserMemoryMELVAVEL142RII460 UserMem => UserMemory as UserMemoryMELVAVEL142RII460;

        public override string MotorType
        {
            get
            {
                return ProductTypes.MELVAVEL142R_MELVAVEL2_460.ToString();
            }
        }
    }
}
