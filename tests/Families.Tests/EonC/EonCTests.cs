/*
 * EonC family (the DorsaTra.Motors.EonC assemblies, EonCProgramModule in DorsaTra.Motors): a program made from the EonC configuration logic is written to the
 * simulated EonC motor (box simulator, product type 40) and read back with the same settings (an
 * EonC write goes into the sEE NFC area, as the shipped vEE-to-sEE map names it, and the motor takes
 * it from there); the same over NFC, through the Aldaza handheld stand-in (COM8) to the motor's tag;
 * a motor is read into a program, and from the Aldaza panel (its tag footer names an EonC); the
 * EonC memory refuses a feedback constant outside 0-255.
 */
using System;
using System.IO;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Helpers;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using Xunit;

namespace Families.Tests.EonC
{
    [Collection("Devices")]
    public class EonCTests
    {
        private const string Box = "--no-aldaza --box-args \"--mpt 40 --image {0} --secondary {1}\"";

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBackWithTheSameSettings()
        {
            var harness = new EonCHarness();
            var program = (EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            Assert.Equal(RegulationMode.Torque, program.RegMode);
            program.Initialize();
            program.Kp = 40;
            program.Ki = 12;
            // The motor: an EonC as the configuration's defaults describe it.
            var blank = Image();
            var motor = ((EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel()).UserMemory;
            motor.RecalculateStoredChecksums();
            motor.SaveToMotorolaHexFile(blank);

            var nfc = Secondary();
            using (new DeviceStandIns(string.Format(Box, blank, Secondary(harness))))
            {
                harness.CommManager.OpenPortName = "COM7";
                var written = harness.Service.WriteToMotor(program.UserMemory, null, m => m, program, out var error, out var writeCode,
                    out _, out _, out _, true, false);
                Assert.True(written, writeCode + ": " + error + "; " + string.Join(" | ", harness.Interactivity.Messages));
                // The NFC area as the EonC service reads it.
                var area = new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.UserArea);
                harness.CommManager.OpenCommunication();
                Assert.True(harness.CommManager.EnsurePasstruAndTestModeActive());
                Assert.True(harness.CommManager.ReadSecondaryUserMemory(area.UserMemoryStartingOffsetLow, area.UserMemoryStartingOffsetHigh,
                    area.UserMemoryBytesToReadWrite, out var bytes));
                nfc.UpdateEE(bytes, (area.UserMemoryStartingOffsetHigh << 8) + area.UserMemoryStartingOffsetLow, area.UserMemoryBytesToReadWrite);
            }

            Assert.Equal(40, nfc.ByteValueAt("eeFbkKp"));
            Assert.Equal(12, nfc.ByteValueAt("eeFbkKi"));
            Assert.Equal(program.UserMemory.GetByteValueAt("_nvFlg1"), nfc.ByteValueAt("eeFlg1"));
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenOverNfcAndReadBackWithTheSameSettings()
        {
            var harness = new EonCHarness();
            var program = (EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.Initialize();
            program.RegMode = RegulationMode.Speed;
            program.Kp = 40;
            program.Ki = 12;
            // The motor's tag: an EonC's sEE (the map gives its product type) with valid checksums.
            var motor = Secondary();
            motor.RecalculateStoredChecksums();
            var tag = Path.ChangeExtension(Image(), ".bin");
            File.WriteAllBytes(tag, motor.SEE);

            var read = harness.WriteOverNfcAndReadBack(harness.Service, program, tag);

            var back = new EonCConfigurationModel((UserMemoryEonC)read);
            Assert.Equal(RegulationMode.Speed, back.RegMode);
            Assert.Equal(40, back.Kp);
            Assert.Equal(12, back.Ki);
        }

        [Fact]
        public void MotorIsReadIntoAProgram()
        {
            var harness = new EonCHarness();
            var motor = new EonCConfigurationModel();
            motor.UserMemory.RegMode = RegulationMode.Speed;
            motor.Kp = 33;
            motor.UserMemory.RecalculateStoredChecksums();
            var image = Image();
            motor.UserMemory.SaveToMotorolaHexFile(image);

            UserMemoryEonC memory;
            // An EonC keeps its program in the sEE NFC area too; a read takes it from there.
            using (new DeviceStandIns(string.Format(Box, image, Secondary(harness, nfcArea =>
            {
                nfcArea.ByteValueAt("eeFlg1", motor.UserMemory.GetByteValueAt("_nvFlg1"));
                nfcArea.ByteValueAt("eeFbkKp", 33);
            }))))
            {
                harness.CommManager.OpenPortName = "COM7";
                harness.WaitForTheCloseAfterWrite();
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonC;
                Assert.True(memory != null, "read code " + readCode + "; " + string.Join(" | ", harness.Interactivity.Messages));
            }

            var read = new EonCConfigurationModel(memory);
            Assert.Equal(RegulationMode.Speed, read.RegMode);
            Assert.Equal(33, read.Kp);
        }

        [Fact]
        public void MotorIsReadFromTheAldazaPanelByItsTagFooter()
        {
            var harness = new EonCHarness();
            var tag = Secondary();
            tag.ByteValueAt("eeFbkKp", 33);
            tag.RecalculateStoredChecksums();

            var memory = harness.ReadFromTheAldazaPanel(harness.Service, tag.SEE, 0x28);

            Assert.True(memory != null, string.Join(" | ", harness.Interactivity.Messages));
            Assert.Equal(33, new EonCConfigurationModel((UserMemoryEonC)memory).Kp);
        }

        /// <summary>The motor's sEE (BlaKBox) memory with valid checksums, as an image file.</summary>
        private static string Secondary(EonCHarness harness, Action<SecondaryUserMemoryEonC> program = null)
        {
            var file = Image();
            var memory = Secondary();
            program?.Invoke(memory);
            memory.RecalculateStoredChecksums();
            memory.SaveToMotorolaHexFile(file);
            return file;
        }

        // Short paths: the simulator's command line has a length limit.
        private static string Image() => Path.Combine(Path.GetTempPath(), "eonc" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".s19");

        private static SecondaryUserMemoryEonC Secondary() =>
            new SecondaryUserMemoryEonC(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.Full);

        [Fact]
        public void FeedbackConstantOutsideAByteIsRefused()
        {
            new EonCHarness();
            var program = new EonCConfigurationModel();

            Assert.Throws<ArgumentException>(() => program.Kp = 300);
            Assert.Equal(0, program.UserMemory.GetFeedbackConstant(FeedbackConstantLetter.Kp));
        }
    }
}
