/*
 * Eon family (068, 108, 055): a program made from the Eon configuration is saved through the Eon
 * program service and read back with the same settings; the simulated Eon motor's memory is read into
 * a new program; the configuration refuses a test mode the motor does not have. (The write round trip
 * is carried by the 142R family: CommMotor identifies a motor of product type 0 by its control
 * revision, and no revision maps to Eon, so the service refuses to write a "different motor type".)
 */
using System;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Eon.Infrastructure.Models;
using DorsaTra.Motors.Eon.Infrastructure.Models.MotorMemory;
using DorsaTra.Tests.Devices;
using Xunit;

namespace Families.Tests.Eon
{
    [Collection("Devices")]
    public class EonTests
    {
        private static EonConfigurationModel NewProgram(EonHarness harness)
        {
            var program = new EonConfigurationModel((UserMemoryEon)harness.Service.CreateUserMemory());
            program.Name = "Blower";
            program.TestMode = "RampUp";
            program.T1RotationOfDirection = "CCW";
            return program;
        }

        /// <summary>The simulated motor's first memory, as the project's own code writes it (Motorola S-records).</summary>
        private static string MotorImage(EonHarness harness, string testMode)
        {
            var image = harness.Service.CreateUserMemory();
            new EonConfigurationModel((UserMemoryEon)image) { TestMode = testMode, T1RotationOfDirection = "CCW" };
            image.RecalculateStoredChecksums();
            var file = Path.Combine(harness.ApplicationFolder, "eon.s19");
            image.SaveToMotorolaHexFile(file);
            return file;
        }

        [Fact]
        public void ProgramFromConfigurationIsSavedAndReadBackWithTheSameSettings()
        {
            var harness = new EonHarness();
            var program = NewProgram(harness);
            Assert.Equal(TestMode.RampUp, program.UserMemory.TestMode);

            Assert.True(harness.Service.SaveApplication(EonHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));

            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out var application, out var read));
            Assert.Equal((int)ProductTypes.Eon2, application.MotorProductType);
            Assert.Equal("RampUp", read.TestMode);
            Assert.Equal("CCW", read.T1RotationOfDirection);
        }

        [Fact]
        public void MotorIsReadIntoANewProgram()
        {
            var harness = new EonHarness();

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x00 --image " + MotorImage(harness, "RampDown") + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                var memory = harness.Service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                var program = new EonConfigurationModel((UserMemoryEon)memory);
                Assert.Equal(TestMode.RampDown, program.UserMemory.TestMode);
                Assert.Equal(RotationDirection.CCW, program.UserMemory.Rotation);
            }
        }

        [Fact]
        public void ConfigurationRefusesATestModeTheMotorDoesNotHave()
        {
            var harness = new EonHarness();
            var program = NewProgram(harness);

            program.TestMode = "Sideways";

            Assert.Equal(TestMode.RampUp, program.UserMemory.TestMode);
        }
    }
}
