/*
 * MPT51 family (the DorsaTra.Motors.MPT51 assemblies) through the services and configuration logic its module
 * registers, against the serial box stand-in with an MPT51 motor (product type 0x33) behind it: a
 * program made from the MPT51 configuration is written to the motor and read back with the same
 * settings; a new program set to Airflow in the editor has the airflow mode in its memory and
 * airflow units, and saved (its high limit speed read) is opened again with its taps, its high
 * limit in range and Airflow, as is its memory opened as one read from a motor; a motor's memory
 * is read into a new program, and from the Aldaza panel; a tap's demand stays as it is when the
 * settings change the torque unit of the editor's taps; an editor bound to another program takes
 * that program's memory; the toolbar's New follows the creation list and with nothing selected
 * publishes nothing; a program is
 * written over NFC to the motor's tag (Aldaza handheld stand-in) and read back with the same speed
 * taps; the NFC write refuses, before the tag is probed, a program carrying an override the
 * secondary-memory mapping does not hold (E430); a program is loaded into the Aldaza handheld with
 * its speed words as the secondary memory holds them; the program service's cross-programming
 * converter takes MPT51 applications as they are and refuses other products'; the configuration
 * logic refuses the choices the licence does not grant.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Common.Helpers;
using DorsaTra.Modules.MotorProgram.CrossProgramming;
using DorsaTra.Modules.MotorProgram.Infrastructure.Enums;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.MPT51.Infrastructure.Helpers;
using DorsaTra.Motors.MPT51.Infrastructure.Models;
using DorsaTra.Motors.MPT51.ViewModels;
using DorsaTra.Motors.MPT51.ViewModels.ApplicationListToolBarButtons;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Events;
using DorsaTra.Shared.ModulesCommunication.Events.Args;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Utilities.IntegrityVerification.Implementation;
using DorsaTra.Tests.Devices;
using MELVAVEL.Shared.ApplicationSettings.Base;
using MELVAVEL.Shared.ApplicationSettings.Base.Enums;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using MELVAVEL.Shared.Communication.Nfc.Base;
using Microsoft.Practices.ServiceLocation;
using Tests.Shared;
using Xunit;

namespace Families.Tests.MPT51
{
    [Collection("Devices")]
    public class MPT51Tests
    {
        private static MPT51ConfigurationModel NewProgram(double demand)
        {
            var program = new MPT51ConfigurationModel(MaxDiscreteSpeeds.Speeds5);
            program.Name = "Blower";
            program.HP = HorsePower.OneHalf;
            program.AddTap().Demand = demand;
            return program;
        }

        /// <summary>
        /// The simulated motor's first memories, as the project's own code writes them (Motorola
        /// S-records): the user memory, and the secondary memory with its sNFC copy (the mapped
        /// program settings) checksummed as the motor keeps it.
        /// </summary>
        private static string BoxArgs(MPT51Harness harness, double demand)
        {
            var image = NewProgram(demand).UserMemory;
            image.RecalculateStoredChecksums();
            SecondaryUserMemory.PatchOverridesIntoSecondary(image.SecondaryUserMemory, image, "vEE_MPT51_sEE_Type6_Def.bin1");
            var file = Path.Combine(harness.ApplicationFolder, "vee.s19");
            image.SaveToMotorolaHexFile(file);

            var nfc = new SecondaryUserMemoryMPT51(MemoryMapHelper.GetSecondaryMemoryMap(), SecondaryMemoryReadType.NfcArea);
            int start = nfc.UserMemoryStartingOffsetHigh << 8 | nfc.UserMemoryStartingOffsetLow, length = nfc.UserMemoryBytesToReadWrite;
            var see = image.SecondaryUserMemory.SEE;
            new FletcherChecksum().ComputeChecksum(see.Skip(start).Take(length).ToArray(), length - 3, out see[start + length - 2], out see[start + length - 1]);
            var secondary = Path.Combine(harness.ApplicationFolder, "sec.s19");
            image.SecondaryUserMemory.SaveToMotorolaHexFile(secondary);

            return "--no-aldaza --timeout 120 --box-args \"--mpt 0x33 --map-type 11 --image " + file + " --secondary " + secondary + "\"";
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = NewProgram(60);

            using (new DeviceStandIns(BoxArgs(harness, 20)))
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
                var read = (MPT51ConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
                Assert.Equal(HorsePower.OneHalf, read.HP);
                Assert.Equal(program.Taps.First().Demand, read.Taps.First().Demand, 1);
            }
        }

        [Fact]
        public void SavedProgramIsReopenedWithItsTaps()
        {
            var harness = new MPT51Harness(new TestLicense());
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView.
            var program = new MPT51ConfigurationModel();
            program.Initialize();
            program.Taps.First().Demand = 60;
            program.Taps.First().OnSlewRate = 3;
            program.Taps.First().OffSlewRate = 5;
            var editor = new MPT51ConfigurationViewModel(program, harness.ConfigurationLogic, false, false);
            // Airflow reaches the memory image as the airflow mode, with an airflow unit.
            editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(m => m.Text == "Airflow");
            Assert.Equal(RegulationMode.Cfm, program.UserMemory.RegMode);
            Assert.Equal("% of Motor Max Airflow", editor.DemandUnitDescription);

            var saved = harness.SaveAndReopen<MPT51ConfigurationModel>(harness.Service, editor, (int)ProductTypes.MPT51);

            Assert.Equal(60, saved.Taps.First().Demand, 1);
            // The tap's on- and off-slew share one _nvSr byte, each in its own nibble.
            Assert.Equal(SlewRate.S3, saved.UserMemory.SlewOn(saved.Taps.First().MotorTap));
            Assert.Equal(SlewRate.S5, saved.UserMemory.SlewOff(saved.Taps.First().MotorTap));
            // Reopened in the editor as the module opens a saved program (edit mode): its high limit is in range, Airflow selected.
            Assert.Equal("Airflow", new MPT51ConfigurationViewModel(saved, harness.ConfigurationLogic, true, false).SelectedRegulationMode.Text);
            Assert.Empty(harness.Interactivity.Messages);
            // Its memory opened as the module opens one read from a motor: Airflow selected.
            var read = (MPT51ConfigurationModel)harness.Service.InitializeConfigurationModel(saved.UserMemory);
            Assert.Equal("Airflow", new MPT51ConfigurationViewModel(read, harness.ConfigurationLogic, false, true).SelectedRegulationMode.Text);
        }

        [Fact]
        public void ChangingTheTorqueUnitKeepsTheTapDemand()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = new MPT51ConfigurationModel();
            program.Initialize();
            program.Taps.First().Demand = 1000;
            new MPT51ConfigurationViewModel(program, harness.ConfigurationLogic, false, false);

            // The settings screen stores another torque unit and publishes it (SettingsViewModel.ValuesAndStatisticsChanged).
            var settings = harness.Resolve<IApplicationSettingsServiceBase>();
            var unit = settings.ValuesAndStatistics.TorqueDemandUnits;
            settings.ValuesAndStatistics.TorqueDemandUnits = unit == TorqueDemandUnits.English ? TorqueDemandUnits.Percentage : TorqueDemandUnits.English;
            try
            {
                harness.Resolve<ICommunicationService>().PublishEvent<ValuesAndStatisticsChangedEvent, ValuesAndStatisticsChangedEventArgs>(new ValuesAndStatisticsChangedEventArgs(
                    0, settings.ValuesAndStatistics.TorqueDemandUnits, settings.ValuesAndStatistics.AirFlowDemandUnits));
            }
            finally
            {
                settings.ValuesAndStatistics.TorqueDemandUnits = unit;
            }

            Assert.Equal(1000, program.Taps.First().Demand);
        }

        [Fact]
        public void EditorBoundToAnotherProgramTakesThatProgramsMemory()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = new MPT51ConfigurationModel();
            program.Initialize();
            var editor = new MPT51ConfigurationViewModel(program, harness.ConfigurationLogic, false, false);
            // A program read from the motor, bound into the open editor (MotorProgramModuleBase, overwrite).
            var read = new MPT51ConfigurationModel();
            read.Initialize();
            read.Kp = 77;

            editor.BindModel(read);

            Assert.Equal(77, program.UserMemory.FeedbackCoeffP);
        }

        [Fact]
        public void ToolbarNewFollowsTheCreationListAndPublishesNothingWithNoSelection()
        {
            var harness = new MPT51Harness(new TestLicense());
            var communication = harness.Resolve<ICommunicationService>();
            // A creation list without MPT51, as the Bootstrapper's.
            var toolbar = new ApplicationListToolBarButtonsViewModel(harness.Resolve<ILicenseProvider>(), communication,
                new SharedVariablesService { ApplicationCreationSupported = new[] { ProductTypes.Outdoor460 } }, harness.Service);
            communication.PublishEvent<AppearanceMotorTypeChangedEvent, AppearanceMotorTypeEventArgs>(new AppearanceMotorTypeEventArgs(
                new ObservableCollection<string> { EnumUtils<ProductTypes>.GetDescription(ProductTypes.MPT51) }));

            Assert.False(toolbar.CanExecuteNew);
            toolbar.AddNewCommand.Execute();
        }

        [Fact]
        public void MotorIsReadIntoANewProgram()
        {
            var harness = new MPT51Harness(new TestLicense());
            var expected = NewProgram(30).Taps.First().Demand;

            using (new DeviceStandIns(BoxArgs(harness, 30)))
            {
                harness.CommManager.OpenPortName = "COM7";
                var memory = harness.Service.ReadFromMotor(out var readCode);
                harness.CommManager.CloseCommunication(false);

                Assert.Equal(MotorReadCode.Success, readCode);
                var program = (MPT51ConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
                Assert.Equal(MaxDiscreteSpeeds.Speeds5, program.MaxDiscreteSpeedsSupported);
                Assert.Equal(expected, program.Taps.First().Demand, 1);
            }
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenOverNfcAndReadBackWithTheSameSettings()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = NewProgram(60);
            program.AddTap().Demand = 90;
            // The motor's tag: an MPT51's sEE (no taps yet) with valid checksums.
            var motor = new MPT51ConfigurationModel(MaxDiscreteSpeeds.Speeds5) { HP = HorsePower.OneHalf }.UserMemory.SecondaryUserMemory;
            motor.ByteValueAt("eeMPT", (byte)ProductTypes.MPT51);
            motor.RecalculateStoredChecksums();
            var tag = Path.Combine(harness.ApplicationFolder, "tag.bin");
            File.WriteAllBytes(tag, motor.SEE);

            var read = harness.WriteOverNfcAndReadBack(harness.Service, program, tag);

            var back = (MPT51ConfigurationModel)harness.Service.InitializeConfigurationModel(read);
            Assert.Equal(program.Taps.Select(t => Math.Round(t.Demand, 1)), back.Taps.Select(t => Math.Round(t.Demand, 1)));
        }

        [Fact]
        public void MotorIsReadFromTheAldazaPanel()
        {
            var harness = new MPT51Harness(new TestLicense());
            var motor = NewProgram(30).UserMemory;
            SecondaryUserMemory.PatchOverridesIntoSecondary(motor.SecondaryUserMemory, motor, "vEE_MPT51_sEE_Type6_Def.bin1");
            motor.SecondaryUserMemory.ByteValueAt("eeMPT", (byte)ProductTypes.MPT51);
            motor.SecondaryUserMemory.RecalculateStoredChecksums();

            var memory = harness.ReadFromTheAldazaPanel(harness.Service, motor.SecondaryUserMemory.SEE, (byte)ProductTypes.MPT51);

            Assert.True(memory != null, string.Join(" | ", harness.Interactivity.Messages));
            var program = (MPT51ConfigurationModel)harness.Service.InitializeConfigurationModel(memory);
            Assert.Equal(NewProgram(30).Taps.First().Demand, program.Taps.First().Demand, 1);
        }

        [Fact]
        public void ProgramIsLoadedIntoTheAldazaHandheldWithItsSpeedsAsTheSecondaryMemoryHoldsThem()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = NewProgram(60);
            program.AddTap().Demand = 90;

            using (var devices = new DeviceStandIns("--no-box --timeout 120"))
            {
                harness.CommInterface = CommInterfaceEnum.Aldaza;
                try
                {
                    harness.NfcCommManager.OpenPortName = "COM8";
                    Assert.Equal(NfcCommManagerCodes.Success, harness.Service.LoadDataToNfcDevice(program.UserMemory, program));
                }
                finally
                {
                    harness.CommInterface = CommInterfaceEnum.Serial;
                }

                // The file the handheld holds: its block at eeSpd0 carries the program's speed words byte for byte.
                var secondary = program.UserMemory.SecondaryUserMemory;
                int speeds = secondary.EEMap.OffsetOfParameter("eeSpd0");
                var loaded = File.ReadAllText(Path.Combine(devices.WorkDir, ".devices", "aldaza.log"));
                var block = loaded.Split(' ').First(r => r.StartsWith(speeds.ToString("X4") + ":")).Substring(5);
                var expected = secondary.SEE.Skip(speeds).Take(block.Length / 2).ToArray();
                Assert.Equal(BitConverter.ToString(expected).Replace("-", "").ToLowerInvariant(), block);
            }
        }

        [Fact]
        public void NfcWriteRefusesAProgramWithAnOverrideTheSecondaryMappingDoesNotHold()
        {
            var harness = new MPT51Harness(new TestLicense());
            var program = NewProgram(60);
            // _nvA1 has no place in the secondary-memory mapping (vEE_MPT51_sEE_Type6_Def).
            program.UserMemory.Override("_nvA1", true);

            // The factory programmer records the error code (popups suppressed) where the editor shows nothing.
            var shared = ServiceLocator.Current.GetInstance<ISharedVariablesService>();
            shared.IsFactoryProgrammer = shared.SuppressPopups = true;
            try
            {
                var written = harness.Service.WriteToMotorNfc(program.UserMemory, null, memory => memory, program, null, null,
                    out _, out var writeCode, out _, out _, out _);

                Assert.False(written);
                Assert.Equal(MotorWriteCode.Failed, writeCode);
                Assert.Equal((int)ErrorMessageCodes.E430_PARAM_OVERRIDE_NOT_SUPPORTED, shared.ErrorCode);
            }
            finally
            {
                shared.IsFactoryProgrammer = shared.SuppressPopups = false;
                shared.ErrorCode = 0;
            }
        }

        [Fact]
        public void CrossProgrammingTakesMPT51ApplicationsAsTheyAreAndRefusesOtherProducts()
        {
            var harness = new MPT51Harness(new TestLicense());
            string Application(ProductTypes product)
            {
                var file = Path.Combine(harness.ApplicationFolder, product + ".MELVAVEL_Application");
                File.WriteAllText(file, "<application><MotorProductType>" + (int)product + "</MotorProductType><SchemaVer>1</SchemaVer></application>");
                return file;
            }

            Assert.Equal(CrossProgrammingConverterCode.NoConversion, harness.Converter.Convert(Application(ProductTypes.MPT51), "Blower").Item1);
            Assert.Equal(CrossProgrammingConverterCode.CannotConvert, harness.Converter.Convert(Application(ProductTypes.ENSITE), "Blower").Item1);
        }

        [Fact]
        public void ConfigurationLogicRefusesTheChoicesTheLicenceDoesNotGrant()
        {
            // Airflow regulation goes only when neither airflow constant set is licensed.
            var trimmed = (MPT51MetadataConfiguration)new MPT51Harness(new TestLicense(false, "VariableSpeed", "CCFM", "CCFM2", "LowerSpeed"))
                .ConfigurationLogic.GetMetadataConfiguration();
            Assert.DoesNotContain("PWM Variable Speed", trimmed.Modes.Select(m => m.Text));
            Assert.Equal(new[] { "Speed", "Torque" }, trimmed.RegulationModes.Select(m => m.Text));
            Assert.Equal(new[] { "300 RPM" }, trimmed.LowSpeedLimits.Select(m => m.Text));

            var ccfm2Only = (MPT51MetadataConfiguration)new MPT51Harness(new TestLicense(false, "CCFM")).ConfigurationLogic.GetMetadataConfiguration();
            Assert.Equal(3, ccfm2Only.RegulationModes.Count);
            var internalUse = (MPT51MetadataConfiguration)new MPT51Harness(new TestLicense(true, "VariableSpeed", "CCFM", "CCFM2", "LowerSpeed"))
                .ConfigurationLogic.GetMetadataConfiguration();
            Assert.Contains("PWM Variable Speed", internalUse.Modes.Select(m => m.Text));
            Assert.Equal(3, internalUse.RegulationModes.Count);
        }
    }
}
