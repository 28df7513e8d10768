/*
 * EnsiteAir cable test (advanced diagnostics / factory programmer) through the EnsiteAir program
 * service against the serial box stand-in on COM7: the service passes the cable only when the box
 * reports every line of both directions (upper four bits of the first status, upper three of the
 * second).
 */
using DorsaTra.Tests.Devices;
using Tests.Shared;
using Xunit;

namespace Families.Tests.Ensite
{
    [Collection("Devices")]
    public class EnsiteAirDeviceTests
    {
        private static bool RunCableTest(string boxArgs)
        {
            using (new DeviceStandIns("--no-aldaza --timeout 60 --box-args \"" + boxArgs + "\""))
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                harness.CommManager.OpenPortName = "COM7";
                return harness.EnsiteAirService.RunCableTest(out _);
            }
        }

        [Fact]
        public void CableTestPassesAGoodCableAndFailsABrokenOne()
        {
            Assert.True(RunCableTest("--opto 7"));
            Assert.False(RunCableTest("--opto 7 --cable-fault"));
        }
    }
}
