/*
 * Outdoor460 family (the DorsaTra.Motors.Outdoor460 assemblies): a program made from the Outdoor460 configuration is
 * written to the simulated Outdoor460 motor through the family's program service and read back with
 * the same settings; a motor's memory is read into a new program; the configuration logic refuses
 * the variable speed modes and extended delays the licence does not grant; the editor's configuration
 * view model, as the program editor builds it for a new program, sets the model's regulation mode and
 * shows the demand unit of the torque and speed regulation modes and takes a rescue demand in each;
 * a turn-on point saved under a decimal point opens under a decimal comma; the editor bound to a
 * program read from the motor takes that program's memory; a tap's rotation direction reads apart from
 * its off delay; a rescue demand typed in open-loop regulation is stored as the airflow it shows.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.Infrastructure.Models;
using DorsaTra.Motors.Outdoor460.ViewModels;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Tests.Shared;
using Xunit;

namespace Families.Tests.Outdoor460
{
    [Collection("Devices")]
    public class Outdoor460Tests
    {
        private static Outdoor460ConfigurationModel NewProgram(Outdoor460Harness harness, double demand)
        {
            var program = new Outdoor460ConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
            program.Name = "Condenser";
            program.HP = HorsePower.OneHalf;
            program.AddTap().Demand = demand;
            return program;
        }

        /// <summary>The simulated motor's first memory, as the project's own code writes it (Motorola S-records).</summary>
        private static string MotorImage(Outdoor460Harness harness, double demand)
        {
            var image = NewProgram(harness, demand).UserMemory;
            image.RecalculateStoredChecksums();
            var file = Path.Combine(harness.ApplicationFolder, "outdoor460.s19");
            image.SaveToMotorolaHexFile(file);
            return file;
        }

        private static string BoxArgs(string image) =>
            "--no-aldaza --timeout 120 --box-args \"--mpt 0x32 --map-type 11 --image " + image + "\"";

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            var program = NewProgram(harness, 600);

            using (new DeviceStandIns(BoxArgs(MotorImage(harness, 100))))
            {
                harness.CommManager.OpenPortName = "COM7";
                harness.CommManager.OpenCommunication();
                var written = harness.Service.WriteToMotor(program.UserMemory, null, memory => memory, program,
                    out var errorMessage, out var writeCode, out _, out _, out _);
                Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                harness.WaitForTheCloseAfterWrite();
                var memory = harness.Service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                var read = (Outdoor460ConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
                Assert.Equal(HorsePower.OneHalf, read.HP);
                Assert.Equal(program.Taps.First().Demand, read.Taps.First().Demand, 1);
            }
        }

        [Fact]
        public void MotorIsReadIntoANewProgram()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            var expected = NewProgram(harness, 300).Taps.First().Demand;

            using (new DeviceStandIns(BoxArgs(MotorImage(harness, 300))))
            {
                harness.CommManager.OpenPortName = "COM7";
                var memory = harness.Service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                var program = (Outdoor460ConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
                Assert.Equal(MaxDiscreteSpeeds.FiveSpeeds, program.MaxDiscreteSpeedsSupported);
                Assert.Equal(expected, program.Taps.First().Demand, 1);
            }
        }

        [Fact]
        public void ConfigurationLogicRefusesTheModesAndDelaysTheLicenceDoesNotGrant()
        {
            var harness = new Outdoor460Harness(new TestLicense(false, "VariableSpeed", "ExtendedOffDelays"));

            var trimmed = (Outdoor460MetadataConfiguration)harness.ConfigurationLogic.GetMetadataConfiguration();

            Assert.Equal(new[] { "Discrete Speeds" }, trimmed.Modes.Select(m => m.Text));
            Assert.Equal(new[] { "0", "30", "60" }, trimmed.OffDelaysList.Select(d => d.Text));
            Assert.Equal(2, trimmed.LowSpeedLimits.Count);
        }

        [Fact]
        public void EditorShowsTheDemandUnitOfTheSelectedRegulationMode()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView, then Outdoor460MotorProgramViewModel's constructor.
            var program = new Outdoor460ConfigurationModel();
            program.Initialize();
            var editor = new Outdoor460ConfigurationViewModel(harness.ConfigurationLogic, program, harness.Interactivity,
                harness.Resolve<ICommunicationService>(), harness.Resolve<IApplicationSettingsServiceBase>(), harness.Resolve<ILicenseProvider>());

            Assert.Equal("Torque", editor.SelectedRegulationMode.Value);
            Assert.Equal(RegulationMode.Torque, editor.Model.RegMode);
            Assert.Equal("% of Full Torque", editor.DemandUnitDescription);
            editor.RescueModeDemand = 50;
            Assert.Equal(128, program.UserMemory.RescueModeDemand);

            editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(mode => mode.Value == "Speed");
            Assert.Equal(RegulationMode.Speed, editor.Model.RegMode);
            Assert.Equal("Speed (RPM)", editor.DemandUnitDescription);
            Assert.Equal("Speed (RPM)", editor.VerticalAxisLabel);
            // 600 rpm at the map's speed exponent (8) and the default speed factor (44).
            editor.RescueModeDemand = 600;
            Assert.Equal(103, program.UserMemory.RescueModeDemand);
        }

        [Fact]
        public void TapRotationDirectionIsReadApartFromAnOddOffDelay()
        {
            var memory = NewProgram(new Outdoor460Harness(new TestLicense()), 600).UserMemory;
            memory.OffDelay(MotorTap.T1, 3);
            memory.Rotation(MotorTap.T1, RotationDirection.CW);

            Assert.Equal(0, memory.TapRotationDirection(MotorTap.T1));
        }

        [Fact]
        public void RescueDemandInOpenLoopIsStoredAsTheAirflowItShows()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            var program = new Outdoor460ConfigurationModel();
            program.Initialize();
            var editor = new Outdoor460ConfigurationViewModel(harness.ConfigurationLogic, program, harness.Interactivity,
                harness.Resolve<ICommunicationService>(), harness.Resolve<IApplicationSettingsServiceBase>(), harness.Resolve<ILicenseProvider>());
            program.RegMode = RegulationMode.OpenLoop;
            program.UserMemory.AirflowDemandMax = 510;

            // 204 of the 510 airflow maximum, in the airflow percent the getter shows: 102 of 255.
            editor.RescueModeDemand = 204 * 100 / program.UserMemory.GetFullOutputTorque();
            Assert.Equal(102, program.UserMemory.RescueModeDemand);
        }

        [Fact]
        public void TurnOnPointSavedWithADecimalPointOpensUnderADecimalComma()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                var program = NewProgram(harness, 600);
                program.VariableSpeedOn = 12.7;
                Assert.True(harness.Service.SaveApplication(new ApplicationDataModel(new MotorType { TypeIdentifier = (int)ProductTypes.Outdoor }) { Name = "Furnace" }));
                Assert.True(harness.Service.AddProgramData(program, "Furnace"));

                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, Outdoor460ConfigurationModel>(
                    harness.FileOf("Furnace"), "Condenser", out _, out var saved));
                saved.InitializeUserMemory();
                Assert.Equal(13, saved.UserMemory.PwmTurnOnPoint);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EditorBoundToAnotherProgramTakesThatProgramsMemory()
        {
            var harness = new Outdoor460Harness(new TestLicense());
            var program = new Outdoor460ConfigurationModel();
            program.Initialize();
            var editor = new Outdoor460ConfigurationViewModel(harness.ConfigurationLogic, program, harness.Interactivity,
                harness.Resolve<ICommunicationService>(), harness.Resolve<IApplicationSettingsServiceBase>(), harness.Resolve<ILicenseProvider>());
            // A program read from the motor, bound into the open editor (Outdoor460MotorProgramModule, overwrite).
            var read = new Outdoor460ConfigurationModel();
            read.Initialize();
            read.UserMemory.FeedbackCoeffP = 77;

            editor.BindModel(read);

            Assert.Equal(77, editor.FeedbackCoefficientP);
            Assert.Equal(77, program.UserMemory.FeedbackCoeffP);
        }
    }
}
