/*
 * EON+ family (114, 129, 042): a program made from the EON+ configuration logic is saved into an
 * application file and read back through the EON+ program service with the same settings; the EON+
 * memory refuses an operating mode the motor does not have.
 */
using System.ComponentModel;
using DorsaTra.Common;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Motors.EonPlus.Infrastructure.Models;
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
