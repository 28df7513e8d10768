/*
 * MELVAVEL142RR family (the DorsaTra.Motors._142RR assemblies; screens DorsaTra.Motors.142RR.Presentation): a program made from the 142RR
 * configuration is written to the simulated 142RR motor (product type 42) through the family's
 * program service and read back with the same settings; a motor's memory is read into a new
 * program with the motor's taps, its editor in the motor's regulation mode; the configuration logic refuses the
 * variable-speed modes the licence does not grant; a new program's configuration view model, as the
 * motor program module builds it, gets its demands, and with speed selected puts speed into the
 * memory image, also once the program is saved and reopened; with inverted PWM the editor takes a
 * new turn-on point.
 * The maps and metadata are the shipped files.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Infrastructure.Models;
using DorsaTra.Motors._142RR.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors._142RR.Presentation.ViewModels;
using DorsaTra.Tests.Devices;
using Tests.Shared;
using Xunit;

namespace Families.Tests.MELVAVEL142RR
{
    [Collection("Devices")]
    public class MELVAVEL142RRTests
    {
        /// <summary>A new program with the choices the configuration preselects.</summary>
        private static MELVAVEL142RRConfigurationModel NewProgram(MELVAVEL142RRHarness harness)
        {
            var program = (MELVAVEL142RRConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.Initialize();
            program.Name = "Condenser fan";
            return program;
        }

        /// <summary>The simulated motor's first memory, as the project's own code writes it (Motorola S-records).</summary>
        private static string MotorImage(MELVAVEL142RRHarness harness, UserMemory142RR memory)
        {
            memory.RecalculateStoredChecksums();
            var file = Path.Combine(harness.ApplicationFolder, "142rr.s19");
            memory.SaveToMotorolaHexFile(file);
            return file;
        }

        private static string BoxArgs(string image) => "--no-aldaza --timeout 120 --box-args \"--mpt 0x2A --map-type 5 --image " + image + "\"";

        /// <summary>The configuration view model as MotorProgramModuleBase.InitializeProgramViewModel creates it.</summary>
        private static MELVAVEL142RRConfigurationViewModel Editor(MELVAVEL142RRHarness harness, MELVAVEL142RRConfigurationModel program, bool loadFromMotor) =>
            (MELVAVEL142RRConfigurationViewModel)Activator.CreateInstance(typeof(MELVAVEL142RRConfigurationViewModel), program, harness.ConfigurationLogic, false, loadFromMotor);

        [Fact]
        public void NewProgramGetsItsConfiguration()
        {
            using (var harness = new MELVAVEL142RRHarness(new TestLicense()))
            {
                // MotorProgramModuleBase: OpenNewMotorProgramConfigurationView, then InitializeProgramViewModel.
                var program = new MELVAVEL142RRConfigurationModel();
                program.Initialize();
                var editor = Editor(harness, program, false);

                // The full output torque in percent of itself.
                Assert.Equal(100, editor.DemandMaximumValue, 3);

                // Speed selected: the memory image to be written is in speed, also once saved and reopened.
                editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(mode => mode.Text == "Speed");
                Assert.Equal(RegulationMode.Speed, program.UserMemory.RegMode);
                Assert.Equal(RegulationMode.Speed, harness.SaveAndReopen<MELVAVEL142RRConfigurationModel>(harness.Service, editor, 42).UserMemory.RegMode);
            }
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            using (var harness = new MELVAVEL142RRHarness(new TestLicense()))
            {
                var program = NewProgram(harness);
                Assert.Equal(OperatingMode.Discrete, program.OpMode);
                program.OutputState = OutputMode.Post;
                program.Kp = 12;
                program.OnDemandInterpolation = true;

                using (new DeviceStandIns(BoxArgs(MotorImage(harness, NewProgram(harness).UserMemory))))
                {
                    harness.CommManager.OpenPortName = "COM7";
                    harness.CommManager.OpenCommunication();
                    var written = harness.Service.WriteToMotor(program.UserMemory, null, memory => memory, program,
                        out var errorMessage, out var writeCode, out _, out _, out _);
                    Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                    harness.WaitForTheCloseAfterWrite();
                    var read = (MELVAVEL142RRConfigurationModel)harness.Service.InitializeConfigurationModel(harness.Service.ReadFromMotor(out var readCode));
                    Assert.Equal(MotorReadCode.Success, readCode);
                    Assert.Equal(OperatingMode.Discrete, read.UserMemory.OpMode);
                    Assert.Equal(OutputMode.Post, read.UserMemory.OutputState);
                    Assert.Equal(12, read.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp));
                    Assert.True(read.UserMemory.OnDemandInterpolation);
                    Assert.Equal(program.UserMemory.GUID_EE, read.Guid);
                }
            }
        }

        [Fact]
        public void MotorIsReadIntoANewProgram()
        {
            using (var harness = new MELVAVEL142RRHarness(new TestLicense()))
            {
                var motor = NewProgram(harness).UserMemory;
                motor.OpMode = OperatingMode.PWM;
                motor.Demand(MotorTap.LowSpeed, 300);
                motor.RegMode = RegulationMode.Speed;
                using (new DeviceStandIns(BoxArgs(MotorImage(harness, motor))))
                {
                    harness.CommManager.OpenPortName = "COM7";
                    var memory = harness.Service.ReadFromMotor(out var readCode);

                    Assert.Equal(MotorReadCode.Success, readCode);
                    var program = (MELVAVEL142RRConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
                    Assert.Equal(OperatingMode.PWM, program.OpMode);
                    Assert.Equal(300, program.UserMemory.Demand(MotorTap.Tap3));
                    // The program's taps are the motor's.
                    Assert.Equal(300, program.Taps[2].Demand);
                    // The editor (MotorProgramModuleBase's, loading from the motor) shows the motor's speed regulation.
                    var editor = Editor(harness, program, true);
                    Assert.Equal("Speed", editor.SelectedRegulationMode.Text);
                    Assert.Equal("Speed (RPM)", editor.DemandUnitDescription);
                }
            }
        }

        [Fact]
        public void InvertedPwmTurnOnPointIsChangedInTheEditor()
        {
            using (var harness = new MELVAVEL142RRHarness(new TestLicense()))
            {
                var program = new MELVAVEL142RRConfigurationModel();
                program.Initialize();
                program.VariableSpeedMaxDemand = 200;
                program.UserMemory.InvertedPWM = true;
                var editor = Editor(harness, program, false);
                Assert.True(editor.InvertedPWM);

                editor.OnDutyCycle = 70;

                Assert.Empty(harness.Interactivity.Messages);
                Assert.Equal(70, editor.OnDutyCycle, 0);
            }
        }

        [Fact]
        public void ConfigurationLogicRefusesTheVariableSpeedModesTheLicenceDoesNotGrant()
        {
            _142RRMetadataConfiguration Choices(TestLicense license)
            {
                using (var harness = new MELVAVEL142RRHarness(license))
                    return (_142RRMetadataConfiguration)harness.ConfigurationLogic.GetMetadataConfiguration();
            }

            Assert.Equal(new[] { "Discrete Speeds" }, Choices(new TestLicense(false, "VariableSpeed")).Modes.Select(m => m.Text));
            Assert.Equal(3, Choices(new TestLicense(true, "VariableSpeed")).Modes.Count);
        }
    }
}
