/*
 * EnsiteAir cable test (advanced diagnostics / factory programmer) through the EnsiteAir program
 * service against the serial box stand-in on COM7: the service passes the cable only when the box
 * reports every line of both directions (upper four bits of the first status, upper three of the
 * second). A new EnsiteAir program, opened in its editor as the module opens it, is written from
 * the editor to the simulated EnsiteAir motor (product type 41) and read back.
 */
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Interfaces.BusinessLogic;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.Ensite.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.Infrastructure.Models;
using DorsaTra.Motors.EnsiteAir.ViewModels;
using DorsaTra.Tests.Devices;
using DorsaTra.Utilities.Logging.Interfaces;
using MELVAVEL.Shared.ApplicationSettings.Base;
using Tests.Shared;
using Xunit;

namespace Families.Tests.Ensite
{
    [Collection("Devices")]
    public class EnsiteAirDeviceTests
    {
        private static bool RunCableTest(string boxArgs)
        {
            using (new DeviceStandIns("--no-aldaza --timeout 60 --box-args \"" + boxArgs + "\""))
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                harness.CommManager.OpenPortName = "COM7";
                return harness.EnsiteAirService.RunCableTest(out _);
            }
        }

        [Fact]
        public void CableTestPassesAGoodCableAndFailsABrokenOne()
        {
            Assert.True(RunCableTest("--opto 7"));
            Assert.False(RunCableTest("--opto 7 --cable-fault"));
        }

        [Fact]
        public void NewProgramIsWrittenFromTheEditorAndReadBack()
        {
            using (var harness = new EnsiteHarness(new TestLicense()))
            {
                // EnsiteFamilyMotorProgramModuleBase.OpenNewProgram and EnsiteAirMotorProgramModule.NewProgramViewModel.
                var motorType = new MotorType { TypeIdentifier = (int)ProductTypes.EnsiteAir, Title = "Ensite Air" };
                var program = new EnsiteAirConfigurationModel(MaxDiscreteSpeeds.FiveSpeeds);
                var model = new MotorProgramModel { ProgramConfiguration = program, Application = new ApplicationDataModel(motorType) };
                program.Initialize();
                var editor = new EnsiteAirMotorProgramViewModel(model, harness.Resolve<IConfigurationBusinessLogic>(ProductTypes.EnsiteAir.ToString()),
                    harness.Interactivity, harness.Resolve<ISharedVariablesService>(), harness.Resolve<IAppLogger>(), motorType);
                program.Taps[0].Demand = 700;

                using (new DeviceStandIns(harness.BoxArgs(new EnsiteAirConfigurationModel().UserMemory, ProductTypes.EnsiteAir)))
                {
                    harness.WriteFromEditor(editor);
                    var memory = harness.EnsiteAirService.ReadFromMotor(out var readCode);
                    Assert.Equal(MotorReadCode.Success, readCode);
                    var read = (EnsiteAirConfigurationModel)harness.EnsiteAirService.InitializeConfigurationModel(memory);
                    Assert.Equal(700, read.Taps[0].Demand, 1);
                    Assert.Equal(program.UserMemory.GUID_EE, read.Guid);
                }
            }
        }
    }
}
