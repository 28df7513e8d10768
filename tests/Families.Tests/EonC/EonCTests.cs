/*
 * EonC family (046, 048, 113): a program made from the EonC configuration logic is written to the
 * simulated EonC motor (box simulator, product type 40) and read back with the same settings; a
 * motor is read into a program; the EonC memory refuses a feedback constant outside 0-255.
 */
using System;
using System.IO;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonC.Infrastructure.Models;
using DorsaTra.Motors.EonC.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using Xunit;

namespace Families.Tests.EonC
{
    [Collection("Devices")]
    public class EonCTests
    {
        private const string Box = "--no-aldaza --box-args \"--mpt 40 --image {0}\"";

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBackWithTheSameSettings()
        {
            var harness = new EonCHarness();
            var program = (EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            Assert.Equal(RegulationMode.Torque, program.RegMode);
            program.Initialize();
            program.Kp = 40;
            program.Ki = 12;
            program.OnDemandInterpolation = true;
            // The motor: an EonC as the configuration's defaults describe it.
            var blank = Path.Combine(harness.ApplicationFolder, "blank.s19");
            var motor = ((EonCConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel()).UserMemory;
            motor.RecalculateStoredChecksums();
            motor.SaveToMotorolaHexFile(blank);

            UserMemoryEonC memory;
            using (new DeviceStandIns(string.Format(Box, blank)))
            {
                harness.CommManager.OpenPortName = "COM7";
                var written = harness.Service.WriteToMotor(program.UserMemory, null, m => m, program, out var error, out var writeCode,
                    out _, out _, out _, true, false);
                Assert.True(written, writeCode + ": " + error + "; " + string.Join(" | ", harness.Interactivity.Messages));
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonC;
                Assert.True(memory != null, "read code " + readCode);
            }

            var read = new EonCConfigurationModel(memory);
            Assert.Equal(RegulationMode.Torque, read.RegMode);
            Assert.Equal(40, read.Kp);
            Assert.Equal(12, read.Ki);
            Assert.True(read.OnDemandInterpolation);
        }

        [Fact]
        public void MotorIsReadIntoAProgram()
        {
            var harness = new EonCHarness();
            var motor = new EonCConfigurationModel();
            motor.UserMemory.RegMode = RegulationMode.Speed;
            motor.Kp = 33;
            var image = Path.Combine(harness.ApplicationFolder, "motor.s19");
            motor.UserMemory.SaveToMotorolaHexFile(image);

            UserMemoryEonC memory;
            using (new DeviceStandIns(string.Format(Box, image)))
            {
                harness.CommManager.OpenPortName = "COM7";
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonC;
                Assert.True(memory != null, "read code " + readCode + "; " + string.Join(" | ", harness.Interactivity.Messages));
            }

            var read = new EonCConfigurationModel(memory);
            Assert.Equal(RegulationMode.Speed, read.RegMode);
            Assert.Equal(33, read.Kp);
        }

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
