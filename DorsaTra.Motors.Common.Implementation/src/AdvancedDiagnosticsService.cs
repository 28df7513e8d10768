/*
 * Maps a motor product type to its own advanced-diagnostics class and the matching user-memory
 * class. The first Get overload takes a memory object from the caller and casts it to the model's
 * memory type. The second overload builds a fresh memory object of that type, hands it back
 * through its out parameter, and then calls the first overload. The two switches must list the
 * same product types and pair them with the same memory types, or the second overload's call into
 * the first will fail its cast. The class keeps no state, so calls may come in any order.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EnduraPro.BusinessLogic;
using DorsaTra.Motors.EnduraPro.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.MELVAVEL30.BusinessLogic;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.BusinessLogic;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142R.BusinessLogic;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.BusinessLogic;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.BusinessLogic;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors._142RR.BusinessLogic;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.BusinessLogic;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.BusinessLogic;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Outdoor460.BusinessLogic;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII.BusinessLogic;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using DorsaTra.Motors.EnduraProII460.BusinessLogic;
using DorsaTra.Motors.EnduraProII460.Infrastructure.Models;
using DorsaTra.Motors.MELVAVEL142RII460.BusinessLogic;
using DorsaTra.Motors.MELVAVEL142RII460.Infrastructure.Models;
using DorsaTra.Motors.MPT51.BusinessLogic;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.Common.Implementation
{
    /// <summary>
    /// Holds no fields; each call builds a new diagnostics object, so callers get no shared or
    /// cached instance.
    /// </summary>
    public class AdvancedDiagnosticsService : IAdvancedDiagnosticsService
    {
        /// <summary>
        /// The cast in each case needs userMemory to be of that model's memory type, or a subclass
        /// of it. A mismatched object, such as a UserMemoryEon passed with ProductTypes.MELVAVEL30,
        /// throws InvalidCastException before any diagnostics object is built. A null userMemory
        /// gets through the cast as null.
        /// </summary>
        public IAdvancedDiagnostics Get(ProductTypes mpt, UserMemory userMemory, ICommManager commManager)
        {
            switch (mpt)
            {
                // Sts is handled as an EnduraPro motor: both get EnduraProAdvancedDiagnostics over
                // a UserMemoryEnduraPro.
                case ProductTypes.EnduraPro:
                case ProductTypes.Sts:
                    return new EnduraProAdvancedDiagnostics((UserMemoryEnduraPro)userMemory, commManager);
                case ProductTypes.MELVAVEL30:
                    return new MELVAVEL30AdvancedDiagnostics((UserMemoryMELVAVEL30)userMemory, commManager);
                case ProductTypes.Eon:
                    return new EonAdvancedDiagnostics((UserMemoryEon)userMemory, commManager);
                case ProductTypes.MELVAVEL142R:
                    return new MELVAVEL142RAdvancedDiagnostics((UserMemory142R)userMemory, commManager);
                case ProductTypes.Ensite:
                    return new EnsiteAdvancedDiagnostics((UserMemoryEnsite)userMemory, commManager);
                case ProductTypes.EnsiteAir:
                    return new EnsiteAirAdvancedDiagnostics((UserMemoryEnsiteAir)userMemory, commManager);
                case ProductTypes.EnsiteAir460:
                    return new EnsiteAir460AdvancedDiagnostics((UserMemoryEnsiteAir460)userMemory, commManager);
                case ProductTypes.MELVAVEL142RR:
                    return new MELVAVEL142RRAdvancedDiagnostics((UserMemory142RR)userMemory, commManager);
                case ProductTypes.EonC:
                    return new EonCAdvancedDiagnostics((UserMemoryEonC)userMemory, commManager);
                case ProductTypes.EonPlus:
                    return new EonPlusAdvancedDiagnostics((UserMemoryEonPlus)userMemory, commManager);
                case ProductTypes.Outdoor460:
                    return new Outdoor460AdvancedDiagnostics((UserMemoryOutdoor460)userMemory, commManager);
                case ProductTypes.EnduraProII:
                    return new EnduraProIIAdvancedDiagnostics((UserMemoryEnduraProII)userMemory, commManager);
                case ProductTypes.EnduraProII460:
                    return new EnduraProII460AdvancedDiagnostics((UserMemoryEnduraProII460)userMemory, commManager);
                case ProductTypes.MELVAVEL142RII460:
                    return new MELVAVEL142RII460AdvancedDiagnostics((UserMemoryMELVAVEL142RII460)userMemory, commManager);
                case ProductTypes.MPT51:
                    return new MPT51AdvancedDiagnostics((UserMemoryMPT51)userMemory, commManager);
                // For any unlisted product type, the arguments are ignored and the base class is
                // built with neither a memory object nor a comm manager.
                default:
                    return new AdvancedDiagnosticsBase(null, null);
            }
        }

        /// <summary>
        /// Lets a caller start diagnostics without building the memory object first. The caller
        /// gets back both the component and the memory object that the component was built around,
        /// so it can read or fill that memory later.
        /// </summary>
        public IAdvancedDiagnostics Get(ProductTypes mpt, out UserMemory userMemory, ICommManager commManager)
        {
            // An out parameter must be assigned on every path. Setting it here means the default
            // case returns with userMemory still null.
            userMemory = null;
            switch (mpt)
            {
                case ProductTypes.EnduraPro:
                case ProductTypes.Sts:
                    userMemory = new UserMemoryEnduraPro();
                    // Goes through the first overload so that each model's diagnostics class is
                    // chosen in one place only. The cast there always succeeds on this path,
                    // because the object was just built of the matching type.
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.MELVAVEL30:
                    userMemory = new UserMemoryMELVAVEL30();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.Eon:
                    userMemory = new UserMemoryEon();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.MELVAVEL142R:
                    userMemory = new UserMemory142R();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.Ensite:
                    userMemory = new UserMemoryEnsite();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EnsiteAir:
                    userMemory = new UserMemoryEnsiteAir();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EnsiteAir460:
                    userMemory = new UserMemoryEnsiteAir460();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.MELVAVEL142RR:
                    userMemory = new UserMemory142RR();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EonC:
                    userMemory = new UserMemoryEonC();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EonPlus:
                    // EonPlus is the only model whose memory needs a constructor argument.
                    // BeforeStartUp is passed in every case, so this path always builds that one
                    // configuration.
                    userMemory = new UserMemoryEonPlus(SecondaryMemoryReadType.BeforeStartUp);
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.Outdoor460:
                    userMemory = new UserMemoryOutdoor460();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EnduraProII:
                    userMemory = new UserMemoryEnduraProII();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.EnduraProII460:
                    userMemory = new UserMemoryEnduraProII460();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.MELVAVEL142RII460:
                    userMemory = new UserMemoryMELVAVEL142RII460();
                    return this.Get(mpt, userMemory, commManager);
                case ProductTypes.MPT51:
                    userMemory = new UserMemoryMPT51();
                    return this.Get(mpt, userMemory, commManager);
                // No memory object is made here, so callers must check the out value for null
                // before they use it.
                default:
                    return new AdvancedDiagnosticsBase(null, null);
            }
        }
    }
}
