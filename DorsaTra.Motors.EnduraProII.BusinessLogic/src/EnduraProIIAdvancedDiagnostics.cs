/*
 * Runs this motor's cable and opto-coupler checks through the comm manager passed to each call,
 * overriding the Ensite diagnostics. Each test sends one command and fails at once unless the
 * result is SerialBoxCommandSent. It then requires every bit of a fixed mask to be set in both
 * decoded winding values. MotorType reports the ENDURA_PRO_II product type name.
 */
using DorsaTra.Common;
using DorsaTra.Motors.EnduraProII.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Utilities.Logging.Interfaces;

namespace DorsaTra.Motors.EnduraProII.BusinessLogic
{
    public class EnduraProIIAdvancedDiagnostics : Ensite.BusinessLogic.EnsiteAdvancedDiagnostics
    {
        public EnduraProIIAdvancedDiagnostics(UserMemoryEnduraProII userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        public override string MotorType => ProductTypes.ENDURA_PRO_II.ToString();

        public override bool RunCableTest(ICommManager commManager)
        {
            //--------------------------------
            var result = commManager.RunCableTestBothDirections(out var decodedMainWinding,
                out var decodedAuxWinding);

            // Any other result code means the decoded values cannot be relied on, so the test
            // fails before either winding is inspected.
            if (result != CommManagerCode.SerialBoxCommandSent)
                return false;

            //--------------------------------
            // Main winding
            if ((decodedMainWinding & 0xF0) != 0xF0) // Not all signals pass trough
                return false;
            //--------------------------------
            // Aux winding
            if ((decodedAuxWinding & 0xE0) != 0xE0) // Not all signals pass trough
                return false;
            //--------------------------------
            return true;
        }

        /// <summary>
        /// Both windings must show all three low bits; for example, a main value of 0x5 masks to
        /// 0x5, not 0x7, and fails the test.
        /// </summary>
        public override bool RunOptoTest(ICommManager commManager)
        {
            //--------------------------------
            var result = commManager.RunOptoTest(out var decodedMainWinding, out var decodedAuxWinding, false);
            if (result != CommManagerCode.SerialBoxCommandSent)
                return false;

            //--------------------------------
            // Main winding
            if ((decodedMainWinding & 0x7) != 0x7) // Not all signals pass trough
                return false;
            //--------------------------------
            // Aux winding
            if ((decodedAuxWinding & 0x7) != 0x7) // Not all signals pass trough
                return false;
            //--------------------------------
            return true;
        }
    }
}
