/*
 * Ensite family (the DorsaTra.Motors.Ensite and EnsiteBase assemblies): a program made from the Ensite configuration is
 * written to the simulated Ensite motor (product type 34) through the family's program service and
 * read back with the same settings; a motor's memory is read into a new program; the configuration
 * logic refuses the settings the licence does not grant; a saved program is loaded into the
 * analyzer with its own taps and demands. The maps and metadata are the shipped files. Also the
 * EnsiteAir development-unit descriptor, and the Ensite development unit's analysis of the program
 * it runs.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.Ensite.BusinessLogic;
using DorsaTra.Motors.Ensite.Models.DevUnit;
using DorsaTra.Motors.Ensite.ViewModels.DevUnit;
using DorsaTra.Shared.DevelopmentUnitDescriptor;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Tests.Shared;
using Xunit;

namespace Families.Tests.Ensite
{
    [Collection("Devices")]
    public class EnsiteTests
    {
        /// <summary>A five-speed program with the choices the configuration preselects, as a new program starts.</summary>
        private static EnsiteConfigurationModel NewProgram(EnsiteHarness harness, double demand)
        {
            // First(v => v.Selected) throws InvalidOperationException if the metadata preselects
            // no voltage, horsepower or input type, so the shipped metadata must mark one of each.
            var choices = (EnsiteMetadataConfiguration)harness.ConfigurationLogic.GetMetadataConfiguration();
            var program = new EnsiteConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
            program.Initialize();
            program.Name = "Air handler";
            program.Voltage = choices.Voltages.First(v => v.Selected).Value;
            // The selected choice's Value must spell an enum member exactly, or Enum.Parse throws
            // ArgumentException.
            program.HP = (HorsePower)Enum.Parse(typeof(HorsePower), choices.Horsepowers.First(h => h.Selected).Value);
            program.InputType = (ControlVoltage)Enum.Parse(typeof(ControlVoltage), choices.InputTypes.First(i => i.Selected).Value);
            // Taps[0] is tap 1 and Taps[2] is tap 3, as the analyzer test reads them back with
            // Demand(MotorTap.Tap1) and OffDelay(MotorTap.Tap3).
            program.Taps[0].Demand = demand;
            program.Taps[2].OffDelay = 3;
            return program;
        }

        /// <summary>The simulated motor's first memory, as the project's own code writes it (Motorola S-records).</summary>
        private static string MotorImage(EnsiteHarness harness, double demand)
        {
            var image = NewProgram(harness, demand).UserMemory;
            // Stored checksums are recalculated after the program's settings are in the memory, so
            // the image the simulator loads has checksums that match its content.
            image.RecalculateStoredChecksums();
            // The file name is fixed, so each call in a test overwrites the previous image in the
            // harness's application folder.
            var file = Path.Combine(harness.ApplicationFolder, "ensite.s19");
            image.SaveToMotorolaHexFile(file);
            return file;
        }

        /// <summary>
        /// 0x22 is 34, the Ensite product type, so the simulator answers as that motor with the
        /// given image as its memory.
        /// </summary>
        private static string BoxArgs(string image) => "--no-aldaza --timeout 120 --box-args \"--mpt 0x22 --map-type 5 --image-base 0 --image " + image + "\"";

        [Fact]
        public void DevUnitOnATap_AnalysesWhatTheProgramSetsForIt()
        {
            // The motor image holds demand 100, but the development unit analyses the program in
            // its shared model, which is built here with demand 1024.
            using (var harness = new EnsiteHarness(new TestLicense()))
            using (new DeviceStandIns(BoxArgs(MotorImage(harness, 100))))
            {
                harness.CommManager.OpenPortName = "COM7";
                var shared = harness.Resolve<ISharedVariablesService>();
                // The connected motor's type is set by hand, so the development unit treats the
                // motor as an Ensite without reading it first.
                shared.ConnectedMotor.MotorTypeIdentifier = (int)ProductTypes.Ensite;
                var analyses = new System.Collections.Generic.List<string>();
                // Analyses are collected in publication order, so analyses[0] is the first one
                // after power-on and Last() is the one after power-off.
                harness.Resolve<ICommunicationService>().SubscribeToEvent<PerformProgramAnalysisEvent, PerformProgramAnalysisEventArgs>(a => analyses.Add(a.ProgramAnalysis));
                var unit = new DevUnitContentViewModel(harness.Resolve<IAppLogger>(), harness.Resolve<ICommunicationService>(), harness.ConfigurationLogic,
                    null, harness.Interactivity, harness.CommManager, shared, harness.Resolve<IApplicationSettingsServiceBase>(), new DevUnitBusinessLogic(),
                    null, null, null, harness.EnsiteService, new DevelopmentUnitAndAnalyzerSharedModel { ProgramConfigurationModel = NewProgram(harness, 1024) });

                // Tap 1 is checked before power-on, so the analysis names Tap1 as its source.
                unit.IsTap1Checked = true;
                unit.PowerOnCommand.Execute();
                unit.PowerOffCommand.Execute();

                // Tap 1's demand (1024 of 2047) in oz-ft of the full torque of the program's horsepower.
                Assert.Contains("Source Tap: Tap1", analyses[0]);
                // 1024 of 2047 is about 0.5002 of full torque, and 20.01 oz-ft then implies a full
                // torque of about 40 oz-ft for the preselected horsepower.
                Assert.Contains("Target Demand: 20.01 oz-ft", analyses[0]);
                Assert.Equal("Power is OFF", analyses.Last());
            }
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                // Demand 600 differs from the 100 in the motor's image, so reading 600 back shows
                // that the write took effect.
                var program = NewProgram(harness, 600);
                using (new DeviceStandIns(BoxArgs(MotorImage(harness, 100))))
                {
                    harness.CommManager.OpenPortName = "COM7";
                    harness.CommManager.OpenCommunication();
                    // The identity function passes the memory through unchanged, and the three
                    // discarded out values are not checked here.
                    var written = harness.EnsiteService.WriteToMotor(program.UserMemory, null, memory => memory, program,
                        out var errorMessage, out var writeCode, out _, out _, out _);
                    Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                    // The read waits until communication has closed after the write, so it starts
                    // a fresh session with the motor.
                    harness.WaitForTheCloseAfterWrite();
                    var memory = harness.EnsiteService.ReadFromMotor(out var readCode);
                    Assert.Equal(MotorReadCode.Success, readCode);
                    var read = (EnsiteConfigurationModel)harness.EnsiteService.InitializeConfigurationModel(memory);
                    // The last argument is a precision of one decimal place, so a demand that
                    // comes back stored as 600.04 still passes.
                    Assert.Equal(600, read.Taps[0].Demand, 1);
                    Assert.Equal(3, read.Taps[2].OffDelay);
                    // The read model's Guid matching the written memory's GUID_EE shows that the
                    // motor now holds this program, not the image's.
                    Assert.Equal(program.UserMemory.GUID_EE, read.Guid);
                }
            }
        }

        /// <summary>
        /// The motor is read without any write, so demand 300 can only come from the image.
        /// </summary>
        [Fact]
        public void MotorIsReadIntoANewProgram()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            using (new DeviceStandIns(BoxArgs(MotorImage(harness, 300))))
            {
                harness.CommManager.OpenPortName = "COM7";
                var memory = harness.EnsiteService.ReadFromMotor(out var readCode);

                Assert.Equal(MotorReadCode.Success, readCode);
                var program = (EnsiteConfigurationModel)harness.EnsiteService.InitializeConfigurationModel(memory);
                Assert.Equal(MaxDiscreteSpeeds.FiveSpeeds, program.MaxDiscreteSpeedsSupported);
                Assert.Equal(5, program.Taps.Count);
                Assert.Equal(300, program.Taps[0].Demand, 1);
            }
        }

        [Fact]
        public void SavedProgramIsLoadedIntoTheAnalyzerWithItsOwnTapsAndDemands()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                // The application is saved first, so AddProgramData can find it by the name
                // "Furnace".
                Assert.True(harness.EnsiteService.SaveApplication(new ApplicationDataModel(new MotorType { TypeIdentifier = (int)ProductTypes.Ensite }) { Name = "Furnace" }));
                Assert.True(harness.EnsiteService.AddProgramData(NewProgram(harness, 1024), "Furnace"));
                var summary = new EnsitProgramSummaryViewModel(harness.ConfigurationLogic, harness.Resolve<IApplicationSettingsServiceBase>(),
                    harness.EnsiteService, new DevelopmentUnitAndAnalyzerSharedModel());

                // The program is looked up by the application name and by the "Air handler" name
                // that NewProgram sets.
                var program = (EnsiteConfigurationModel)summary.LoadProgramInformation("Furnace", "Air handler");

                Assert.Equal(5, program.Taps.Count);
                // Demand is read raw from the user memory, so it is 1024 as NewProgram set it.
                Assert.Equal(1024, program.UserMemory.Demand(MotorTap.Tap1));
                Assert.Equal(3, program.UserMemory.OffDelay(MotorTap.Tap3));
            }
        }

        [Fact]
        public void ConfigurationLogicRefusesTheSettingsTheLicenceDoesNotGrant()
        {
            // The harness is disposed before the choices are checked; the metadata object it
            // returned is still used afterwards.
            EnsiteMetadataConfiguration Choices(TestLicense license)
            {
                using (var harness = new EnsiteHarness(license))
                    return (EnsiteMetadataConfiguration)harness.ConfigurationLogic.GetMetadataConfiguration();
            }

            // The assertions show that with false and these feature names, only 230V, uncontrolled
            // off-delays, discrete speeds, no 1 HP (1800 RPM) and a 300 RPM low limit remain.
            var trimmed = Choices(new TestLicense(false, "115V", "ExtendedOffDelays", "VariableSpeed", "HighSpeed", "LowerSpeed"));
            Assert.Equal(new[] { "230V" }, trimmed.Voltages.Select(v => v.Text));
            Assert.DoesNotContain(trimmed.OffDelaysList, d => d.Controlled);
            Assert.Equal(new[] { "Discrete Speeds" }, trimmed.ConfigModes.Select(m => m.Text));
            Assert.DoesNotContain(trimmed.Horsepowers, h => h.Text == "1 HP (1800 RPM)");
            Assert.Equal(new[] { "300 RPM" }, trimmed.LowSpeedLimits.Select(l => l.Text));

            // With the same names and true, the assertions show both voltages and controlled
            // off-delays come back.
            var internalUse = Choices(new TestLicense(true, "115V", "ExtendedOffDelays", "VariableSpeed", "HighSpeed", "LowerSpeed"));
            Assert.Equal(2, internalUse.Voltages.Count);
            Assert.Contains(internalUse.OffDelaysList, d => d.Controlled);
        }

        [Fact]
        public void EnsiteAirDevUnitDoesNotReportTap4WhenTap5LightsItsLine()
        {
            // The descriptor is built directly, with no harness. DecodeReceivedSignals takes the
            // received line bits and then the on-state of taps 1 to 5 in order, as the calls below
            // use it.
            var descriptor = new DorsaTra.Motors.EnsiteAir.BusinessLogic.DevUnitBusinessLogic();

            // Tap 5 on: its lines (0x880000) include tap 4's (0x080000).
            Assert.Equal(TapSignalStatus.NONE, descriptor.DecodeReceivedSignals(0x880000, false, false, false, false, true));
            // Tap 5 off: both lines lit read as two idle taps that are live.
            Assert.Equal(TapSignalStatus.T5Detected | TapSignalStatus.T4Detected, descriptor.DecodeReceivedSignals(0x880000, false, false, false, false, false));
            // Tap 1 on without its line is a failure.
            Assert.Equal(TapSignalStatus.T1Failed, descriptor.DecodeReceivedSignals(0, true, false, false, false, false));
        }
    }
}
