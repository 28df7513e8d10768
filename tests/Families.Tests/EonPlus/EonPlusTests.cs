/*
 * EON+ family (the DorsaTra.Motors.EonPlus assemblies): a program made from the EON+ configuration logic is saved into an
 * application file and read back through the EON+ program service with the same settings; it is
 * written to the simulated EON+ motor (box simulator, product type 0x20) and read back; a motor is
 * read into a program; a new program is written from its editor (EonPlusMotorProgramViewModel) and
 * read back with its program identifier and the settings set in the editor, and the motor's
 * secondary memory records the write; the EON+ memory refuses an operating mode the motor does not
 * have. The editor's configuration view model, as the motor program module builds it, gets a new
 * program's defaults (torque units in torque regulation, airflow units in airflow regulation), and a
 * program saved with changed settings (airflow regulation among them) is reopened with them, its
 * feedback constant and high-limit rate in the reopened memory.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
using DorsaTra.Motors.EonPlus.Presentation.ViewModels;
using DorsaTra.Tests.Devices;
using Xunit;

namespace Families.Tests.EonPlus
{
    [Collection("Devices")]
    public class EonPlusTests
    {
        [Fact]
        public void ProgramFromConfigurationIsSavedAndReadBackWithTheSameSettings()
        {
            var harness = new EonPlusHarness();
            var program = (EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            Assert.Equal(RegulationMode.Torque, program.RegulationMode);
            program.Initialize();
            program.Name = "Blower";
            program.RescueMode = true;
            program.RescueModeSpeed = 900;
            program.HighLimitSpeed = 1200;

            Assert.True(harness.Service.SaveApplication(EonPlusHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));

            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonPlusConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out var application, out var read));
            Assert.Equal((int)ProductTypes.EonPlus, application.MotorProductType);
            Assert.Equal(RegulationMode.Torque, read.RegulationMode);
            Assert.True(read.RescueMode);
            Assert.Equal(900, read.RescueModeSpeed);
            Assert.Equal(1200, read.HighLimitSpeed);
        }

        [Fact]
        public void ProgramIsWrittenToTheMotorAndReadBackWithTheSameSettings()
        {
            var harness = new EonPlusHarness();
            var program = (EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.RescueMode = true;
            program.RescueModeSpeed = 120;
            program.OnDemandInterpolation = true;
            var blank = Path.Combine(harness.ApplicationFolder, "blank.s19");
            // The motor: an EON+ as the configuration's defaults describe it (same voltage and horsepower).
            var motor = ((EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel()).UserMemory;
            motor.RecalculateStoredChecksums();
            motor.SaveToMotorolaHexFile(blank);

            UserMemoryEonPlus memory;
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x20 --image " + blank + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                var written = harness.Service.WriteToMotor(program.UserMemory, null, m => m, program, out var error, out var writeCode,
                    out _, out _, out _, true, false);
                Assert.True(written, writeCode + ": " + error + "; " + string.Join(" | ", harness.Interactivity.Messages));
                harness.WaitForTheCloseAfterWrite();
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonPlus;
                Assert.True(memory != null, "read code " + readCode);
            }

            var read = new EonPlusConfigurationModel(memory);
            Assert.Equal(RegulationMode.Torque, read.RegulationMode);
            Assert.True(read.RescueMode);
            Assert.Equal(120, read.RescueModeSpeed);
            Assert.True(read.OnDemandInterpolation);
        }

        [Fact]
        public void NewProgramIsWrittenFromTheEditorAndReadBack()
        {
            var harness = new EonPlusHarness();
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView and InitializeProgramViewModel.
            var motorType = new MotorType { TypeIdentifier = (int)DorsaTra.Motors.EonPlus.Infrastructure.Constants.MotorTypeIdentifier, Title = "EON+" };
            var program = new EonPlusConfigurationModel();
            var model = new MotorProgramModel { ProgramConfiguration = program, Application = new ApplicationDataModel(motorType) };
            program.Initialize();
            var editor = new EonPlusMotorProgramViewModel(model, motorType);
            // The variable-speed maximum set in the editor's configuration; the motor holds another.
            ConfigurationAsTheModuleBuildsIt(harness, program, false).MaximumDemand = 84;
            program.RescueMode = true;
            program.RescueModeSpeed = 130;
            var blank = Path.Combine(harness.ApplicationFolder, "blank-new.s19");
            var motor = new EonPlusConfigurationModel().UserMemory;
            motor.PwmDemand(PWMDemandLevel.Max, 68);
            motor.RecalculateStoredChecksums();
            motor.SaveToMotorolaHexFile(blank);

            UserMemoryEonPlus memory;
            var secondary = new UserMemoryEonPlus(SecondaryMemoryReadType.Motor).SecondaryUserMemory;
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x20 --image " + blank + "\""))
            {
                harness.WriteFromEditor(editor);
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonPlus;
                Assert.True(memory != null, "read code " + readCode + "; " + string.Join(" | ", harness.Interactivity.Messages));
                Assert.True(harness.CommManager.OpenCommunication() && harness.CommManager.EnsurePasstruAndTestModeActive());
                Assert.True(harness.CommManager.ReadSecondaryUserMemory(secondary.UserMemoryStartingOffsetLow, secondary.UserMemoryStartingOffsetHigh,
                    secondary.UserMemoryBytesToReadWrite, out var bytes));
                secondary.UpdateEE(bytes);
            }

            Assert.Equal(program.UserMemory.GUID_EE, memory.GUID_EE);
            Assert.Equal(130, new EonPlusConfigurationModel(memory).RescueModeSpeed);
            Assert.NotEqual(68, program.VariableSpeedMaxDemand);
            Assert.Equal(program.VariableSpeedMaxDemand, new EonPlusConfigurationModel(memory).VariableSpeedMaxDemand);
            // Last programmed by the programming tool (3), as WriteToMotor marks the secondary memory it writes.
            Assert.Equal(3, secondary.LastProgrammedBy);
        }

        [Fact]
        public void MotorIsReadIntoAProgram()
        {
            var harness = new EonPlusHarness();
            var motor = new EonPlusConfigurationModel();
            motor.RescueMode = true;
            motor.RescueModeSpeed = 150;
            motor.OnDemandInterpolation = true;
            motor.RegulationMode = RegulationMode.Speed;
            var image = Path.Combine(harness.ApplicationFolder, "motor.s19");
            motor.UserMemory.SaveToMotorolaHexFile(image);

            UserMemoryEonPlus memory;
            using (new DeviceStandIns("--no-aldaza --box-args \"--mpt 0x20 --image " + image + "\""))
            {
                harness.CommManager.OpenPortName = "COM7";
                memory = harness.Service.ReadFromMotor(out var readCode) as UserMemoryEonPlus;
                Assert.True(memory != null, "read code " + readCode + "; " + string.Join(" | ", harness.Interactivity.Messages));
            }

            var read = new EonPlusConfigurationModel(memory);
            Assert.True(read.RescueMode);
            Assert.Equal(150, read.RescueModeSpeed);
            Assert.True(read.OnDemandInterpolation);
            Assert.Equal(RegulationMode.Speed, read.RegulationMode);
        }

        /// <summary>The configuration view model as MotorProgramModuleBase.InitializeProgramViewModel creates it.</summary>
        private static EonPlusConfigurationViewModel ConfigurationAsTheModuleBuildsIt(EonPlusHarness harness, EonPlusConfigurationModel program, bool isEditMode) =>
            (EonPlusConfigurationViewModel)Activator.CreateInstance(typeof(EonPlusConfigurationViewModel), program, harness.ConfigurationLogic, isEditMode, false);

        [Fact]
        public void NewProgramGetsItsDefaultConfiguration()
        {
            var harness = new EonPlusHarness();
            // MotorProgramModuleBase.OpenNewMotorProgramConfigurationView
            var program = new EonPlusConfigurationModel();
            program.Initialize();

            var editor = ConfigurationAsTheModuleBuildsIt(harness, program, false);

            Assert.Equal("None", editor.SelectedHiLimitRate.Description);
            Assert.Null(program.HighLimitRate);
            // The 1/2 hp motor's full airflow (2500) in the torque regulation's percent of its full torque (42).
            Assert.Equal(5952, editor.MaximumAirFlow);
            program.Kp = 40;
            Assert.Equal(40, program.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp));

            // Torque regulation (the selected mode) has torque units; the airflow mode, airflow units.
            Assert.Equal(RegulationMode.Torque, program.RegulationMode);
            Assert.Equal("% of Full Torque", editor.DemandUnitDescription);
            // Choosing the torque regulation again keeps the output blink multiplier (English units in the model).
            editor.OutputBlinks = 100;
            var blinks = program.AuxOutBlink;
            editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(m => m.Text == "Torque");
            Assert.Equal(blinks, program.AuxOutBlink, 0);
            editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(m => m.Text == "Airflow");
            Assert.Equal(RegulationMode.Cfm, program.RegulationMode);
            Assert.Equal("% of Motor Max Airflow", editor.DemandUnitDescription);
        }

        [Fact]
        public void SavedProgramIsReopenedWithItsChangedConfiguration()
        {
            var harness = new EonPlusHarness();
            var program = new EonPlusConfigurationModel();
            program.Initialize();
            var editor = ConfigurationAsTheModuleBuildsIt(harness, program, false);
            program.Name = "Blower";
            editor.SelectedRegulationMode = editor.MetadataConfigurations.RegulationModes.Single(m => m.Text == "Airflow");
            var rate = editor.HiLimitRates.Last(r => r.Value.HasValue);
            editor.SelectedHiLimitRate = rate;
            editor.HighLimitSpeed = 1100;
            program.Kp = 40;

            // The save (ConfigurationViewModelBase.Save, then MotorProgramViewModel.OnSave's service calls).
            editor.Save.Execute(null);
            Assert.True(harness.Service.SaveApplication(EonPlusHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));
            // MotorProgramModuleBase.OpenExistingMotorProgramConfigurationView
            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonPlusConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out _, out var saved));
            Assert.True(saved.Validate());
            saved.InitializeUserMemory();

            var reopened = ConfigurationAsTheModuleBuildsIt(harness, saved, true);

            Assert.Equal(rate.Value, reopened.SelectedHiLimitRate.Value);
            Assert.Equal(1100, reopened.HighLimitSpeed);
            Assert.Equal("Airflow", reopened.SelectedRegulationMode.Text);
            Assert.Equal(40, saved.Kp);
        }

        [Fact]
        public void SavedProgramIsReopenedWithItsFeedbackConstantAndHighLimitRateInMemory()
        {
            var harness = new EonPlusHarness();
            var program = (EonPlusConfigurationModel)harness.ConfigurationLogic.GetMetaDataAsConfigurationModel();
            program.Initialize();
            program.Name = "Blower";
            program.Kp = 40;
            var rate = double.Parse(program.HiLimitRates[3]);
            program.HighLimitRate = rate;

            Assert.True(harness.Service.SaveApplication(EonPlusHarness.NewApplication("Furnace")));
            Assert.True(harness.Service.AddProgramData(program, "Furnace"));
            Assert.True(harness.Service.GetProgramWithApplicationData<ApplicationDataModel, EonPlusConfigurationModel>(
                harness.FileOf("Furnace"), "Blower", out _, out var saved));
            saved.InitializeUserMemory();

            Assert.Equal(40, saved.UserMemory.FeedbackConstant(FeedbackConstantLetter.Kp));
            // The memory as a motor read gives it back: the rate, not the memory's slope.
            Assert.Equal(rate, new EonPlusConfigurationModel(saved.UserMemory).HighLimitRate);
        }

        [Fact]
        public void MemoryRefusesAnOperatingModeTheMotorDoesNotHave()
        {
            new EonPlusHarness();
            var memory = new DorsaTra.Motors.EonPlus.Infrastructure.Models.MotorMemory.UserMemoryEonPlus();

            memory.OpMode = OperatingMode.AutoswitchPWMDSI;
            Assert.Equal(OperatingMode.AutoswitchPWMDSI, memory.OpMode);
            memory.OpMode = OperatingMode.PWM;
            Assert.Equal(OperatingMode.PWM, memory.OpMode);

            Assert.Throws<InvalidEnumArgumentException>(() => memory.OpMode = OperatingMode.DiscreteSpeeds);
            Assert.Equal(OperatingMode.PWM, memory.OpMode);
        }
    }
}
