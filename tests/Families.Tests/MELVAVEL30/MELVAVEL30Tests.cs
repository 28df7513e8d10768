/*
 * MELVAVEL30 family (the DorsaTra.Motors.MELVAVEL30 assemblies): its advanced diagnostics pass the cable test only when the
 * serial box reports the motor's answer bit, and fail it on a broken cable (simulated serial box).
 */
using DorsaTra.Motors.MELVAVEL30.BusinessLogic;
using DorsaTra.Motors.MELVAVEL30.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using Families.Tests.Eon;
using Xunit;

namespace Families.Tests.MELVAVEL30
{
    [Collection("Devices")]
    public class MELVAVEL30Tests
    {
        private static bool CableTest(string boxArgs)
        {
            var harness = new EonHarness();
            using (new DeviceStandIns("--no-aldaza --timeout 60 --box-args \"" + boxArgs + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                var diagnostics = new MELVAVEL30AdvancedDiagnostics(new UserMemoryMELVAVEL30(), harness.CommManager);
                return diagnostics.RunCableTest(harness.CommManager);
            }
        }

        [Fact]
        public void AdvancedDiagnosticsCableTestNeedsTheMotorsAnswerBit()
        {
            Assert.True(CableTest(""));
            Assert.False(CableTest("--cable-fault"));
        }
    }
}
