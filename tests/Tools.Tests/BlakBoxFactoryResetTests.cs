// BlaKBox factory reset (J37): the EON+ motor program service (129, as the family module calls it on
// BlaKBoxMotorFactoryResetEvent) resets the secondary memory of a motor holding BlaKBox data over the serial box
// stand-in; a second read shows the fields the map lets the customer reset cleared and the others kept.
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    [Collection("eonplus motor")]
    public class BlakBoxFactoryResetTests
    {
        [Fact]
        public void FactoryReset_ClearsTheResettableFieldsInTheMotor_AndKeepsTheOthers()
        {
            var service = BlakBoxHarness.Service();
            var commManager = ToolsHarness.Container.Resolve<ICommManager>();
            // The motor holds BlaKBox data: no byte of its secondary memory is zero.
            var window = new UserMemoryEonPlus(null, SecondaryMemoryReadType.New).SecondaryUserMemory;
            var data = Enumerable.Range(0, window.UserMemoryBytesToReadWrite).Select(i => (byte)(i % 251 + 1)).ToArray();
            Assert.True(commManager.OpenCommunication() && commManager.EnsurePasstruAndTestModeActive());
            Assert.True(commManager.WriteSecondaryUserMemory(window.UserMemoryStartingOffsetLow, window.UserMemoryStartingOffsetHigh, window.UserMemoryBytesToReadWrite, data));
            commManager.CloseCommunication();
            BlakBoxHarness.DetermineConnectedMotorType();

            Assert.NotNull(service.BlaKBoxMotorFactoryReset(false));

            // A second Read from the report, as its toolbar does it (connected motor type first).
            BlakBoxHarness.DetermineConnectedMotorType();
            var raw = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models).RawBytes.TrimEnd('|').Split('|').Select(byte.Parse).ToArray();
            var reset = window.EEMap.MemoryMapDefinitions.Entries.Where(e => window.AllowReset(e.Id, false)).ToList();
            Assert.NotEmpty(reset);
            Assert.All(reset, e => Assert.Equal(0, raw[e.Offset_Dec] | raw[e.Offset_Dec + 1]));
            var serial = window.EEMap.MemoryMapDefinitions.Entries.Single(e => e.Parameter == "eeSerNum").Offset_Dec;
            Assert.Equal(data[serial], raw[serial]);
        }
    }
}
