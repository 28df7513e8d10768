/*
 * Eon family (the DorsaTra.Motors.Eon assemblies): a program made from the Eon configuration is written to the simulated
 * Eon motor (product type 0) through the Eon program service and read back with the same settings;
 * the simulated Eon motor's memory is read into a new program; a new Eon program is written from its
 * editor and read back with its program identifier; a new program saved from the editor is opened
 * again with its settings, its image keeping the map's demands; the configuration refuses a test
 * mode the motor does not have.
 */
using System;
using System.IO;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.ViewModels;
using DorsaTra.Modules.MotorProgram.ViewModels.Base;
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
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            var harness = new EonHarness();
            var program = NewProgram(harness);
            Assert.Equal(TestMode.RampUp, program.UserMemory.TestMode);

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x00 --image " + MotorImage(harness, "None") + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                harness.CommManager.OpenCommunication();
                var written = harness.Service.WriteToMotor(program.UserMemory, null, memory => memory, program,
                    out var errorMessage, out var writeCode, out _, out _, out _);
                Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                harness.WaitForTheCloseAfterWrite();
                var read = (UserMemoryEon)harness.Service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                Assert.Equal(TestMode.RampUp, read.TestMode);
            }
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
        public void NewProgramIsWrittenFromTheEditorAndReadBack()
        {
            var harness = new EonHarness();
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView and InitializeProgramViewModel.
            var motorType = new MotorType { TypeIdentifier = 0, Title = "Eon" };
            var program = new EonConfigurationModel();
            var model = new MotorProgramModel { ProgramConfiguration = program, Application = new ApplicationDataModel(motorType) };
            program.Initialize();
            var editor = new MotorProgramViewModel(model, motorType);
            program.TestMode = "RampDown";

            using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x00 --image " + MotorImage(harness, "None") + "\""))
            {
                harness.WriteFromEditor(editor);
                var read = (UserMemoryEon)harness.Service.ReadFromMotor(out var readCode);

                Assert.Equal(MotorReadCode.Success, readCode);
                Assert.Equal(TestMode.RampDown, read.TestMode);
                Assert.Equal(program.UserMemory.GUID_EE, read.GUID_EE);
            }
        }

        [Fact]
        public void SavedProgramIsReopenedWithItsSettings()
        {
            var harness = new EonHarness();
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView: no demands or profiles in the program.
            var program = new EonConfigurationModel();
            program.Initialize();
            program.TestMode = "RampDown";

            var saved = harness.SaveAndReopen<EonConfigurationModel>(harness.Service, new ConfigurationViewModelBase(program, null, false, false), 0);

            Assert.Equal(TestMode.RampDown, saved.UserMemory.TestMode);
            Assert.Equal(program.UserMemory.Demand(MotorTap.A, DemandMode.Max), saved.UserMemory.Demand(MotorTap.A, DemandMode.Max));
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
