// BlaKBox factory reset (J37): the EON+ motor program service (129, as the family module calls it on
// BlaKBoxMotorFactoryResetEvent) resets the secondary memory of a motor holding BlaKBox data over the serial box
// stand-in; a second read shows the fields the map lets the customer reset cleared and the others kept. The same
// read (J36) and reset of an Ensite motor (BlaKBox type 4) through the Ensite family's service (134).
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Shared.Communication.SerialBox.Interfaces;
using Microsoft.Practices.Unity;
using Xunit;

namespace Tools.Tests
{
    internal static class FactoryResetCheck
    {
        /// <summary>
        /// Puts data (no byte zero) in the motor's secondary memory, factory-resets it through the service and reads it
        /// back as the report's toolbar does (connected motor type first): the entries the map lets the customer reset
        /// are cleared, the serial number is kept.
        /// </summary>
        public static void ResetClearsTheResettableFields(IMotorProgramService service, SecondaryUserMemory window)
        {
            var commManager = ToolsHarness.Container.Resolve<ICommManager>();
            var data = Enumerable.Range(0, window.UserMemoryBytesToReadWrite).Select(i => (byte)(i % 251 + 1)).ToArray();
            Assert.True(commManager.OpenCommunication() && commManager.EnsurePasstruAndTestModeActive());
            Assert.True(commManager.WriteSecondaryUserMemory(window.UserMemoryStartingOffsetLow, window.UserMemoryStartingOffsetHigh, window.UserMemoryBytesToReadWrite, data));
            commManager.CloseCommunication();
            BlakBoxHarness.DetermineConnectedMotorType();

            Assert.NotNull(service.BlaKBoxMotorFactoryReset(false));

            BlakBoxHarness.DetermineConnectedMotorType();
            var raw = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models).RawBytes.TrimEnd('|').Split('|').Select(byte.Parse).ToArray();
            var reset = window.EEMap.MemoryMapDefinitions.Entries.Where(e => window.AllowReset(e.Id, false)).ToList();
            Assert.NotEmpty(reset);
            Assert.All(reset, e => Assert.Equal(0, raw[e.Offset_Dec] | raw[e.Offset_Dec + 1]));
            var serial = window.EEMap.MemoryMapDefinitions.Entries.Single(e => e.Parameter == "eeSerNum").Offset_Dec;
            Assert.Equal(data[serial], raw[serial]);
        }
    }

    [Collection("eonplus motor")]
    public class BlakBoxFactoryResetTests
    {
        [Fact]
        public void FactoryReset_ClearsTheResettableFieldsInTheMotor_AndKeepsTheOthers()
        {
            FactoryResetCheck.ResetClearsTheResettableFields(BlakBoxHarness.Service(), new UserMemoryEonPlus(null, SecondaryMemoryReadType.New).SecondaryUserMemory);
        }
    }

    /// <summary>A serial box with an Ensite motor (0x22) that keeps BlaKBox data (BlaKBox type 4).</summary>
    public sealed class EnsiteMotorFixture : BoxMotorFixture
    {
        public EnsiteMotorFixture() : base("--mpt 0x22 --firmware 010203 --blakbox-type 4") { }
    }

    [CollectionDefinition("ensite motor")]
    public class EnsiteMotorCollection : ICollectionFixture<EnsiteMotorFixture>
    {
    }

    [Collection("ensite motor")]
    public class EnsiteBlakBoxTests
    {
        [Fact]
        public void ReadAndFactoryReset_OfAnEnsiteMotor_WorkOnItsSecondaryMemory()
        {
            var service = BlakBoxHarness.EnsiteService();
            Assert.Equal(0x22, BlakBoxHarness.DetermineConnectedMotorType());
            var read = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models);
            Assert.Equal(4, read.BlakBoxType);
            Assert.Equal(0x800, read.RawBytes.Split('|').Length - 1);

            FactoryResetCheck.ResetClearsTheResettableFields(service, new SecondaryUserMemoryEnsite(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Full));
        }
    }
}
