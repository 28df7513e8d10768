/*
 * MELVAVEL142R family (the DorsaTra.Motors._142R assemblies): a program made from the 142R configuration is written to the
 * simulated 142R motor (product type 10) through the 142R program service and read back from the
 * motor with the same settings; a new program saved from the editor is opened again with them; an
 * output left empty leaves the output state in memory as it was.
 */
using System.IO;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
using DorsaTra.Motors._142R.Infrastructure;
using DorsaTra.Motors._142R.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using Families.Tests.Eon;
using Xunit;

namespace Families.Tests.MELVAVEL142R
{
    [Collection("Devices")]
    public class MELVAVEL142RTests
    {
        [Fact]
        public void SavedProgramIsReopenedWithItsSettings()
        {
            var harness = new EonHarness();
            var program = new MELVAVEL142RConfigurationModel();
            program.Initialize();
            program.SpeedRange = "High";

            var saved = harness.SaveAndReopen<MELVAVEL142RConfigurationModel>(harness.Service142R, new ConfigurationViewModelBase(program, null, false, false), 10);

            Assert.Equal(0x20, saved.UserMemory.GetByteValueAt("_nvMFlg1") & 0x20);   // speed range High
        }

        [Fact]
        public void OutputLeftEmptyKeepsTheOutputStateInMemory()
        {
            var harness = new EonHarness();
            var program = new MELVAVEL142RConfigurationModel((UserMemory142R)harness.Service142R.CreateUserMemory());
            var outputState = program.UserMemory.OutputState;

            // As a copy from a model whose output was never assigned sets it.
            program.SerializedOutput = null;

            Assert.Null(program.SerializedOutput);
            Assert.Equal(outputState, program.UserMemory.OutputState);
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            var harness = new EonHarness();
            var program = new MELVAVEL142RConfigurationModel((UserMemory142R)harness.Service142R.CreateUserMemory())
            {
                Name = "Exhaust", SpeedRange = "High", SerializedInput = "P5"
            };

            // The motor's first memory: a blank 142R program as the project's own code writes it,
            // with the motor's product type (10) in _nvMPT as the factory leaves it.
            var blank = harness.Service142R.CreateUserMemory();
            blank.UpdateByteValueAt("_nvMPT", 10);
            blank.RecalculateStoredChecksums();
            var image = Path.Combine(harness.ApplicationFolder, "142r.s19");
            blank.SaveToMotorolaHexFile(image);

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x0A --image " + image + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                // As the connected-motors panel leaves it before a write (connection test).
                harness.CommManager.OpenCommunication();
                var written = harness.Service142R.WriteToMotor(program.UserMemory, null, memory => memory, program,
                    out var errorMessage, out var writeCode, out _, out _, out _);
                Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                harness.WaitForTheCloseAfterWrite();
                var read = harness.Service142R.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(DorsaTra.Common.MotorReadCode.Success, readCode);
                Assert.Equal(0x20, read.GetByteValueAt("_nvMFlg1") & 0x20);   // speed range High
                Assert.Equal(0x80, read.GetByteValueAt("_nvFlg1") & 0x80);    // control input 5 V
                Assert.Equal(program.UserMemory.GUID_EE, read.GUID_EE);
            }
        }
    }
}
