// BlaKBox factory reset: the EON+ motor program service (as the family module calls it on
// BlaKBoxMotorFactoryResetEvent) resets the secondary memory of a motor holding BlaKBox data over the serial box
// stand-in; a second read shows the fields the map lets the customer reset cleared and the others kept. The same
// read and reset of an Ensite motor (BlaKBox type 4) through the Ensite family's service; an Ensite read
// gives the values its secondary memory holds.
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Helpers;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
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
            var data = Enumerable.Range(0, window.UserMemoryBytesToReadWrite).Select(i => (byte)(i % 251 + 1)).ToArray();
            BlakBoxHarness.WriteSecondaryMemory(window, data);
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

        [Fact]
        public void Read_OfAnEnsiteMotor_GivesTheSeededNfcReadsOfALaterMonthAndTheSeeded24BitCounter()
        {
            var service = BlakBoxHarness.EnsiteService(internalUse: true);
            var window = new SecondaryUserMemoryEnsite(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Full);
            int Offset(string parameter) => window.EEMap.OffsetOfParameter(parameter);
            // The motor's secondary memory: a pattern without zeros, with a last-data-point slot and a bin pointer the memory takes.
            var data = Enumerable.Range(0, window.UserMemoryBytesToReadWrite).Select(i => (byte)(i % 251 + 1)).ToArray();
            data[Offset("eeLast_indx")] = 1;
            data[Offset("eeBinPointer")] = 5;
            BlakBoxHarness.WriteSecondaryMemory(window, data);
            BlakBoxHarness.DetermineConnectedMotorType();

            var groups = Assert.Single(service.ReadBlaKBoxMotorDiagnostic().Models).DiagnosticsInfo;

            var nfcReads = (object[])groups.Single(g => g.GroupName == "NFC Reads by Month").Rows.Single().Data.Value;
            Assert.Equal((uint)data[Offset("eeNFCreads_11")], nfcReads[11]);
            var goodStarts = ((object[])groups.Single(g => g.GroupName == "Totals").Rows.Single(r => r.Header == "Good Starts").Data.Value)[0];
            Assert.Equal(((data[Offset("eeRun_cycles_H")] << 16) + (data[Offset("eeRun_cycles_M")] << 8) + data[Offset("eeRun_cycles_L")]).ToString(), goodStarts);
        }
    }
}
