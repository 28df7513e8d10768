/*
 * Ensite Air version of the shared Ensite advanced diagnostics. It reports its own motor type and
 * judges the cable and opto tests from the two status bytes the comm manager returns.
 */
using DorsaTra.Common;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;

namespace DorsaTra.Motors.EnsiteAir.BusinessLogic
{
    public class EnsiteAirAdvancedDiagnostics : DorsaTra.Motors.Ensite.BusinessLogic.EnsiteAdvancedDiagnostics
    {
        public EnsiteAirAdvancedDiagnostics(UserMemoryEnsiteAir userMemory, ICommManager commManager)
            : base(userMemory, commManager)
        {
        }

        public override string MotorType
        {
            get { return ProductTypes.EnsiteAir.ToString(); }
        }

        public override bool RunCableTest(ICommManager commManager)
        {
            byte receivedStatusTxd1, receivedStatusTxd2;
            // A comm result other than OK fails the test before either status byte is looked at.
            if (commManager.RunCableTestBothDirections(out receivedStatusTxd1, out receivedStatusTxd2) != CommManagerCode.OK)
            {
                return false;
            }
            // All four upper bits of the first byte and the upper three bits of the second must be
            // set, whatever the low bits hold. For example, 0xF3 with 0xE1 passes, while 0xF3 with
            // 0xC0 fails.
            return (receivedStatusTxd1 & 0xF0) == 0xF0 && (receivedStatusTxd2 & 0xE0) == 0xE0;
        }

        public override bool RunOptoTest(ICommManager commManager)
        {
            byte receivedStatusTxd1, receivedStatusTxd2;
            if (commManager.RunOptoTest(out receivedStatusTxd1, out receivedStatusTxd2, false) != CommManagerCode.OK)
            {
                return false;
            }
            // Only the low three bits of each byte matter here. For example, 0x07 with 0xF7
            // passes, while 0x07 with 0x05 fails.
            return (receivedStatusTxd1 & 0x07) == 0x07 && (receivedStatusTxd2 & 0x07) == 0x07;
        }
    }
}
