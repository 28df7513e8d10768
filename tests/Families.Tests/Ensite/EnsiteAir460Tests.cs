/*
 * EnsiteAir460 (the DorsaTra.Motors.EnsiteAir460 assemblies): a program made from the EnsiteAir460 configuration is
 * written to the simulated EnsiteAir460 motor (product type 49, the vEE_MPT50 maps) through the
 * family's program service and read back with the same settings; the editor's configuration view
 * model, as the program editor builds it for a new program, takes an On duty cycle with inverted PWM.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir460.ViewModels;
using DorsaTra.Shared.Licensing.Interfaces;
using DorsaTra.Shared.ModulesCommunication.Interfaces;
using DorsaTra.Tests.Devices;
using MELVAVEL.Shared.ApplicationSettings.Base.Interfaces;
using Tests.Shared;
using Xunit;

namespace Families.Tests.Ensite
{
    [Collection("Devices")]
    public class EnsiteAir460Tests
    {
        private static EnsiteAir460ConfigurationModel NewProgram(EnsiteHarness harness, double demand)
        {
            var choices = (EnsiteAir460MetadataConfiguration)harness.EnsiteAir460ConfigurationLogic.GetMetadataConfiguration();
            var program = new EnsiteAir460ConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
            program.Initialize();
            program.Name = "Rooftop";
            program.Voltage = choices.Voltages.First(v => v.Selected).Value;
            program.HP = (HorsePower)Enum.Parse(typeof(HorsePower), choices.Horsepowers.First(h => h.Selected).Value);
            program.Taps[0].Demand = demand;
            return program;
        }

        [Fact]
        public void ProgramFromConfigurationIsWrittenToTheMotorAndReadBack()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                var program = NewProgram(harness, 700);
                // The motor: the product type (49) in _nvMPT as the factory leaves it.
                var motor = NewProgram(harness, 100).UserMemory;
                motor.UpdateByteValueAt("_nvMPT", (byte)ProductTypes.EnsiteAir460);
                motor.RecalculateStoredChecksums();
                var image = Path.Combine(harness.ApplicationFolder, "ensiteair460.s19");
                motor.SaveToMotorolaHexFile(image);

                using (new DeviceStandIns("--no-aldaza --timeout 120 --box-args \"--mpt 0x31 --map-type 11 --image " + image + "\""))
                {
                    harness.CommManager.OpenPortName = "COM7";
                    harness.CommManager.OpenCommunication();
                    var written = harness.EnsiteAir460Service.WriteToMotor(program.UserMemory, null, memory => memory, program,
                        out var errorMessage, out var writeCode, out _, out _, out _);
                    Assert.True(written, errorMessage + " " + writeCode + " " + string.Join(" | ", harness.Interactivity.Messages));

                    harness.WaitForTheCloseAfterWrite();
                    var memory = harness.EnsiteAir460Service.ReadFromMotor(out var readCode);
                    Assert.Equal(MotorReadCode.Success, readCode);
                    var read = (EnsiteAir460ConfigurationModel)harness.EnsiteAir460Service.InitializeConfigurationModel(memory);
                    Assert.Equal(700, read.Taps[0].Demand, 1);
                    Assert.Equal(program.UserMemory.GUID_EE, read.Guid);
                }
            }
        }

        [Fact]
        public void EditorTakesAnOnDutyCycleWithInvertedPwm()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                // EnsiteFamilyMotorProgramModuleBase.OpenNewProgram, then EnsiteAir460MotorProgramViewModel's constructor.
                var program = new EnsiteAir460ConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
                program.Initialize();
                var editor = new EnsiteAir460ConfigurationViewModel(harness.EnsiteAir460ConfigurationLogic, program, harness.Resolve<ICommunicationService>(),
                    harness.Interactivity, harness.Resolve<IApplicationSettingsServiceBase>(), harness.Resolve<ILicenseProvider>());

                // Inversion is the order of the stored minimum and maximum demands.
                program.VariableSpeedMaxDemand = 255;
                editor.InvertedPWM = true;
                editor.OnDutyCycle = 60;

                // 60 % inverted is 40 % of 255.
                Assert.Equal(102, program.VariableSpeedOn);
            }
        }
    }
}
